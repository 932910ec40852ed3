using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents a single enemy AI movement type.
/// </summary>
public class EnemyPulsarScript : EnemyBaseScript
{
    public GameObject RadiationRing;

    public override void Update()
    {
        base.Update();
        // Hidden only while stunned and shown again in every other frame.
        if (IsStunned)
        {
            RadiationRing.SetActive(false);
        }
        else
        {
            RadiationRing.SetActive(true);
        }
    }
}
