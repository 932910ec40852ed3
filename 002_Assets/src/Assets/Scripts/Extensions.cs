using System;
using System.Collections.Generic;

public static class Extensions
{
    // Fisher-Yates with Unity's generator, so a seeded run deals the same cards
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }

    // seconds as "mm:ss", or "h:mm:ss" from an hour on
    public static string ToTimeString(this double seconds)
    {
        int total = (int)seconds;
        int hours = total / 3600;
        if (hours > 0)
            return string.Format("{0}:{1:00}:{2:00}", hours, total / 60 % 60, total % 60);
        return string.Format("{0:00}:{1:00}", total / 60, total % 60);
    }

    public static string ToTimeString(this float seconds)
    {
        return ((double)seconds).ToTimeString();
    }

    public static string ToTimeString(this int seconds)
    {
        return ((double)seconds).ToTimeString();
    }

    // ordinal: no culture lookup, as the scripts compare object names
    public static bool CustomStartsWith(this string s, string value)
    {
        return s.StartsWith(value, StringComparison.Ordinal);
    }

    public static bool CustomEndsWith(this string s, string value)
    {
        return s.EndsWith(value, StringComparison.Ordinal);
    }
}
