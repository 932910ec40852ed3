/*
 * Curves that map elapsed time t in [0, d] to a value moving from b to b + c; MovingDoorScript
 * drives its doors with QuartEaseInOut.
 */
using System;

// Robert Penner's easing equations: t = time, b = start value, c = change in value, d = duration
public static class Easing
{
    public static double CubicEaseOut(double t, double b, double c, double d)
    {
        // t becomes t/d - 1, which runs from -1 to 0, so t = 0 gives b and t = d gives b + c.
        return c * ((t = t / d - 1) * t * t + 1) + b;
    }

    public static double ElasticEaseIn(double t, double b, double c, double d)
    {
        // The exact end returns b + c directly, so the curve lands on its target instead of a
        // value from the decaying sine.
        if ((t /= d) == 1)
            return b + c;
        double p = d * .3;
        double s = p / 4;
        return -(c * Math.Pow(2, 10 * (t -= 1)) * Math.Sin((t * d - s) * (2 * Math.PI) / p)) + b;
    }

    public static double ElasticEaseOut(double t, double b, double c, double d)
    {
        if ((t /= d) == 1)
            return b + c;
        double p = d * .3;
        double s = p / 4;
        return c * Math.Pow(2, -10 * t) * Math.Sin((t * d - s) * (2 * Math.PI) / p) + c + b;
    }

    public static double QuartEaseInOut(double t, double b, double c, double d)
    {
        // The first half accelerates: t = d/4 gives t = 0.5, so c/2 * 0.0625 = c/32 is added to b;
        // the second half mirrors it and reaches b + c at t = d.
        if ((t /= d / 2) < 1)
            return c / 2 * t * t * t * t + b;
        return -c / 2 * ((t -= 2) * t * t * t - 2) + b;
    }
}
