using UnityEngine;

/// <summary>
/// Represents enemy AI shooting.
/// </summary>
public class Boss1SecondaryShot : EnemyShotScript
{
}
