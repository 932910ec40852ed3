using Steamworks;
using UnityEngine;

// The game's own layer over Steamworks.NET: starts the SteamManager that StatsManager checks, and stores the stats it sets
public class AHSteamManager
{
    static AHSteamManager instance;

    public static AHSteamManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AHSteamManager();
            }
            return instance;
        }
    }

    public void Initialize()
    {
        if (SteamManager.Initialized)
            return;
        GameObject go = new GameObject("SteamManager");
        Object.DontDestroyOnLoad(go);
        go.AddComponent<SteamManager>();
    }

    public void Save()
    {
        if (SteamManager.Initialized)
            SteamUserStats.StoreStats();
    }

    // debug key: wipes the Steam stats and achievements so they can be earned again
    public void Reset()
    {
        if (SteamManager.Initialized)
            SteamUserStats.ResetAllStats(true);
    }
}
