/*
 * Spins the attached object steadily around the world vertical axis, once per frame.
 */
using System;
using UnityEngine;

[Serializable]
public partial class RotateParticles : MonoBehaviour
{
    public RotateParticles() {
        magicParticlesRotation = 10f;
        mprSpeed = 1.75f;
    }

    public void Start() {
    }

    public void Update() {
        // With the defaults, 1.75 × 10 gives 17.5 degrees per second, independent of frame rate.
        this.transform.Rotate(0, mprSpeed * magicParticlesRotation * Time.deltaTime, 0, Space.World);
    }

    public void Main() {
    }
}
