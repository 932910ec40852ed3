/*
 * Tracks a smoothed frame rate from real time each frame and draws it in the top-left corner.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    // frames per second, smoothed; effects are cut below 45 (AmmoManager, ParticleCulling)
    public static float FPS = 60f;

    float lastTime;
    GUIStyle style = new GUIStyle();

    public void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    public void Update()
    {
        float now = Time.realtimeSinceStartup;
        float delta = now - lastTime;
        lastTime = now;
        // Each frame moves FPS a tenth of the way toward the instant rate: 30 fps against 60 gives
        // 60 + (30 - 60) * 0.1 = 57. A zero delta is skipped to avoid dividing by zero.
        if (delta > 0f)
            FPS += (1f / delta - FPS) * 0.1f;
    }

    public void OnGUI()
    {
        GUI.Label(new Rect(10, 10, 200, 20), string.Format("{0:0.} fps", FPS), style);
    }
}
