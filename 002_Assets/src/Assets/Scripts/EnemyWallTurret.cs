using UnityEngine;

/// <summary>
/// Represents a single enemy AI movement type.
/// </summary>
public class EnemyWallTurret : EnemyBaseScript
{
    public bool Invert;

    public override void Update()
    {
        base.Update();
    }
}
