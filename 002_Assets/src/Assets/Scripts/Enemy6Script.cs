using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents a single enemy AI movement type.
/// </summary>
public class Enemy6Script : EnemyBaseScript
{
}
