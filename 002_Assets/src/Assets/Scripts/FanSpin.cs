using UnityEngine;

// Spins the fan while On.
public class FanSpin : MonoBehaviour
{
    public bool On;
    /// <summary>
    /// Turns about the world Z axis, scaled by deltaTime so the rate holds at any frame rate.
    /// </summary>
    public float Speed = 360f;  // degrees a second

    public void Update()
    {
        if (On)
            transform.Rotate(0f, 0f, Speed * Time.deltaTime, Space.World);
    }
}
