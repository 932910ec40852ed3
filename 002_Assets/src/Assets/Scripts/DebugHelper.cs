using System.Collections.Generic;
using UnityEngine;

public static class DebugHelper
{
    public static bool InfiniteBullets = false;
    public static bool Invulnerable = false;
    public static InputType DefaultInputType = InputType.MouseKeyboardNoAim;
    // above 1 it overrides the lives of a run; a new save has 1
    public static int DefaultLives = 1;
    public static int StartLevel = 0;
    public static List<string> Log = new List<string>();

    public static string SaveFileName
    {
        get { return Application.persistentDataPath + "/PersistentData.dat"; }
    }
}
