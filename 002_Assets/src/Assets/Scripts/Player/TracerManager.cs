using UnityEngine;

// Holds the tracer prefab the player's ship hands over when it starts.
public static class TracerManager
{
    /// <summary>
    /// Static, so it stays null until assigned and is shared by every reader.
    /// </summary>
    public static GameObject TracerPrefab;
}
