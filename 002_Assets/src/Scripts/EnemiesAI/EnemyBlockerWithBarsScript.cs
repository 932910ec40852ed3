/*
 * Blocker that also opens its side bars when the player comes near. Each frame it spins as the
 * base blocker, measures the distance to the player and then sets only the local x of each bar.
 * Left bars get the negative value and right bars the positive, so they move symmetrically. Left
 * and Right are used unchecked, while Left2 and Right2 are optional.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyBlockerWithBarsScript : EnemyBlockerScript
{

    public GameObject Left;
    public GameObject Left2;
    public GameObject Right;
    public GameObject Right2;
    public float In = 0.24f;
    public float Out = 0.84f;

    /// <summary>
    /// Starts at the maximum so the bars stay retracted until a player exists; if the player
    /// disappears, the last measured distance is kept.
    /// </summary>
    float distanceToPlayer = float.MaxValue;

    public override void Update()
    {
        base.Update();

        if (PlayerManager.Instance.PlayerInstance)
        {
            distanceToPlayer = Vector3.Distance(PlayerManager.Instance.PlayerInstance.transform.position,
                                transform.position);
        }

        // A player 4 units away sets the bars to -0.84 and 0.84; at 6 units they return to -0.24
        // and 0.24.
        if (distanceToPlayer < 5f)
        {
            var lpos = Left.transform.localPosition;
            lpos.x = -Out;
            Left.transform.localPosition = lpos;

            var rpos = Right.transform.localPosition;
            rpos.x = Out;
            Right.transform.localPosition = rpos;

            if (Left2)
            {
                lpos = Left2.transform.localPosition;
                lpos.x = -Out;
                Left2.transform.localPosition = lpos;
            }

            if (Right2)
            {
                rpos = Right2.transform.localPosition;
                rpos.x = Out;
                Right2.transform.localPosition = rpos;
            }
        }
        else
        {
            var lpos = Left.transform.localPosition;
            lpos.x = -In;
            Left.transform.localPosition = lpos;

            var rpos = Right.transform.localPosition;
            rpos.x = In;
            Right.transform.localPosition = rpos;

            if (Left2)
            {
                lpos = Left2.transform.localPosition;
                lpos.x = -In;
                Left2.transform.localPosition = lpos;
            }

            if (Right2)
            {
                rpos = Right2.transform.localPosition;
                rpos.x = In;
                Right2.transform.localPosition = rpos;
            }
        }
    }
}
