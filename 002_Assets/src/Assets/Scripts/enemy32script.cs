/*
 * Blocker enemy whose side parts open when the player is near. Within 5 units, Left and Right move
 * to local x -Out and Out, and Left2 and Right2 follow when assigned. Otherwise all of them move
 * to -In and In. Only x changes, so the local y and z stay as they are.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents a single enemy AI movement type.
/// </summary>
public class enemy32script : EnemyBlockerScript
{
    public GameObject Left;
    public GameObject Left2;
    public GameObject Right;
    public GameObject Right2;
    public float In = 0.24f;
    public float Out = 0.84f;
    /// <summary>
    /// Starts at float.MaxValue so the parts stay closed until a player exists; while no player
    /// instance exists, the last measured distance is kept.
    /// </summary>
    private float distanceToPlayer = float.MaxValue;

    public override void Update()
    {
        base.Update();
        if (PlayerManager.Instance.PlayerInstance)
        {
            this.distanceToPlayer = Vector3.Distance(PlayerManager.Instance.PlayerInstance.transform.position, this.transform.position);
        }
        // With the default values, distance 3 puts Left at x -0.84 and Right at 0.84, and distance
        // 6 puts them at -0.24 and 0.24.
        if (this.distanceToPlayer < 5)
        {
            Vector3 pos = Left.transform.localPosition;
            pos.x = -Out;
            Left.transform.localPosition = pos;

            Vector3 pos2 = Right.transform.localPosition;
            pos2.x = Out;
            Right.transform.localPosition = pos2;

            // Left2 and Right2 may be left unassigned and are then skipped.
            if (Left2)
            {
                pos = Left2.transform.localPosition;
                pos.x = -Out;
                Left2.transform.localPosition = pos;
            }

            if (Right2)
            {
                pos2 = Right2.transform.localPosition;
                pos2.x = Out;
                Right2.transform.localPosition = pos2;
            }
        }
        else
        {
            Vector3 pos = Left.transform.localPosition;
            pos.x = -In;
            Left.transform.localPosition = pos;

            Vector3 pos2 = Right.transform.localPosition;
            pos2.x = In;
            Right.transform.localPosition = pos2;

            if (Left2)
            {
                pos = Left2.transform.localPosition;
                pos.x = -In;
                Left2.transform.localPosition = pos;
            }

            if (Right2)
            {
                pos2 = Right2.transform.localPosition;
                pos2.x = In;
                Right2.transform.localPosition = pos2;
            }
        }
    }
}
