public partial class RotateParticles
{
    /// <summary>
    /// Public float fields, zero until set, shared by every part of this partial class.
    /// </summary>
    public float magicParticlesRotation;
    public float mprSpeed;
}
