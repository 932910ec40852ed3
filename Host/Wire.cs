using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

// What the editor's inspector did: fills a script's serialized fields that only hold art or a plain object with blank placeholders.
// Prefabs and anything a rule depends on are wired by the scene builders themselves.
public static class Wire
{
    const int BlankListSize = 32;

    public static T Fill<T>(T script) where T : Component
    {
        return Fill(script, null);
    }

    // On a prefab (an asset) the blanks are the prefab's own parts, assets too; the fields named in skip stay empty.
    public static T Fill<T>(T script, GameObject prefab, params string[] skip) where T : Component
    {
        for (var type = script.GetType(); type != null && type.Assembly == typeof(MainMenuCameraScript).Assembly; type = type.BaseType)
        {
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsDefined(typeof(HideInInspector)) && !skip.Contains(f.Name))
                {
                    object value = f.GetValue(script);
                    object blank = Blank(f.FieldType, f.Name, value, prefab);
                    if (blank != null)
                    {
                        f.SetValue(script, blank);
                    }
                }
            }
        }
        return script;
    }

    static object Blank(Type type, string name, object value, GameObject prefab)
    {
        if (IsAsset(type) && value as Object == null)
        {
            return Asset(type, name);
        }
        if (type == typeof(GameObject) && value as Object == null)
        {
            return prefab ? Part(prefab, name) : new GameObject(name);
        }
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && value as Object == null)
        {
            if (prefab)
            {
                // the prefab's own component, else a part (a Transform is a part's); a link to another game script is made at run time
                if (type == typeof(Transform))
                {
                    return Part(prefab, name).transform;
                }
                return prefab.GetComponent(type) ?? (type.Assembly == typeof(MainMenuCameraScript).Assembly ? null : Part(prefab, name).AddComponent(type));
            }
            return Fill(UI.Make(type, name));
        }
        Type item = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        if (item != null && IsAsset(item) && (value == null || ((IList)value).Count == 0))
        {
            var blanks = Enumerable.Range(0, BlankListSize).Select(i => Asset(item, name + i)).ToArray();
            var array = Array.CreateInstance(item, blanks.Length);
            Array.Copy(blanks, array, blanks.Length);
            return type.IsArray ? array : Activator.CreateInstance(type, array);
        }
        if (item != null && value == null)
        {
            // an unassigned list or array is an empty one, as Unity deserializes it
            return type.IsArray ? Array.CreateInstance(item, 0) : Activator.CreateInstance(type);
        }
        return null;
    }

    // A part of a prefab: a child asset
    public static GameObject Part(GameObject prefab, string name)
    {
        var part = Engine.CreatePrefab(name);
        part.transform.parent = prefab.transform;
        return part;
    }

    static bool IsAsset(Type type)
    {
        return type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Font);
    }

    static object Asset(Type type, string name)
    {
        var asset = typeof(Texture).IsAssignableFrom(type) ? new Texture2D(32, 32) : (Object)Activator.CreateInstance(type);
        asset.name = name;
        return asset;
    }
}
