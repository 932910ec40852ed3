using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

// A fresh start of the game's own static state (singletons, static flags), as a new run of the program has:
// the first Reset records every static field of Assembly-CSharp after its type initialiser; later ones put those values back.
public static class GameState
{
    static List<(FieldInfo field, object value)> initial;

    public static void Reset()
    {
        if (initial == null)
        {
            initial = new List<(FieldInfo, object)>();
            // Open generic types are skipped because their static fields cannot be read.
            foreach (var type in typeof(MainMenuCameraScript).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                // Running the type initialiser first means the recorded value is the one it sets,
                // not the field's default.
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Constants and readonly fields are not recorded; only fields that can be
                    // assigned back are.
                    if (!f.IsLiteral && !f.IsInitOnly)
                    {
                        initial.Add((f, Copy(f.GetValue(null))));
                    }
                }
            }
            // The first call only records; the state is already as fresh as it gets.
            return;
        }
        foreach (var (field, value) in initial)
        {
            // The list is copied again on every reset, so the list a run fills is never the stored
            // one.
            field.SetValue(null, Copy(value));
        }
    }

    // a list is kept and handed out as a copy: the game's own one fills up during a run
    static object Copy(object value) => value is IList list && !(value is Array) ? Activator.CreateInstance(value.GetType(), list) : value;
}
