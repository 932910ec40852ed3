/*
 * Support enemy that links a beam to a nearby ally and keeps a shield object on it. A look timer
 * drives Update. Without a target it searches each frame until one is found, then stands still and
 * holds that target for about ten seconds. When the timer runs out it drops the target and
 * searches again 0.1 seconds later. While linked, the shield is recreated every 2.5 seconds with
 * BeginShield on the target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents a single enemy AI movement type.
/// </summary>
public class EnemyShieldScript : EnemyBaseScript
{
    public GameObject Beam;
    public GameObject ShieldPrefab;
    private GameObject shieldObject = null;
    private float ShieldDistance = 7.0f;
    /// <summary>
    /// Both timers count down by Time.deltaTime from -1, so the first Update searches at once and a
    /// newly chosen target gets its first shield on that same frame.
    /// </summary>
    private float lastLookTime = -1;
    private float lastShieldTime = -1;

    public override void Start()
    {
        base.Start();
        moveManager.HealerOrShield = true;
    }

    /// <summary>
    /// Looks only at other living enemies within ShieldDistance. It prefers those the player
    /// currently counts as enemies and falls back to all of them if there are none. It returns the
    /// one with the lowest HealthPercentage whose squad is Shooter, Drone, Pulsar or Boss, or null.
    /// For example, A (Shooter, 0.8), B (other squad, 0.3) and C (Boss, 0.5) give C. On equal
    /// percentages the earlier enemy wins.
    /// </summary>
    public GameObject FindEnemyToShield()
    {
        List<GameObject> candidates = new List<GameObject>(16);
        List<GameObject> candidatesPlayer = new List<GameObject>(16);
        for (int i = 0; i < LevelManager.Instance.CurrentStats.CurrentLivingEnemies.Count; i++)
        {
            GameObject g = LevelManager.Instance.CurrentStats.CurrentLivingEnemies[i];
            if (g == gameObject)
            {
                continue;
            }
            float distance = Vector3.Distance(g.transform.position, gameObject.transform.position);
            if (distance <= ShieldDistance)
            {
                candidates.Add(g);
            }
        }
        for (int i = 0; i < candidates.Count; i++)
        {
            if (PlayerManager.Instance.CurrentEnemies.Contains(candidates[i]))
            {
                candidatesPlayer.Add(candidates[i]);
            }
        }
        if (candidatesPlayer.Count == 0)
        {
            candidatesPlayer = candidates;
        }
        float lowestHealth = float.MaxValue;
        GameObject targetEnemy = null;
        for (int i = 0; i < candidatesPlayer.Count; i++)
        {
            GameObject g = candidatesPlayer[i];
            EnemyHealthScript healthScript = g.GetComponent<EnemyHealthScript>();
            if (healthScript.HealthPercentage() < lowestHealth && ShieldAbleSquad(healthScript.Squad))
            {
                lowestHealth = healthScript.HealthPercentage();
                targetEnemy = g;
            }
        }
        return targetEnemy;
    }

    private bool ShieldAbleSquad(EnemySquadType s)
    {
        return s == EnemySquadType.Shooter || s == EnemySquadType.Drone || s == EnemySquadType.Pulsar || s == EnemySquadType.Boss;
    }

    /// <summary>
    /// Ends the shield on the current target if it has an EnemyHealthScript, and removes the shield
    /// object.
    /// </summary>
    public override void Destroyed()
    {
        if (moveManager.targetEnemy != null)
        {
            EnemyHealthScript healthScript = moveManager.targetEnemy.GetComponent<EnemyHealthScript>();
            if (healthScript)
            {
                healthScript.EndShield();
            }
        }
        if (shieldObject)
        {
            Destroy(shieldObject);
        }
    }

    public override void Update()
    {
        base.Update();
        lastLookTime -= Time.deltaTime;

        if (moveManager.targetEnemy && !moveManager.targetEnemy.activeSelf)
        {
            moveManager.targetEnemy = null;
        }

        if (lastLookTime <= 0)
        {
            if (moveManager.targetEnemy == null)
            {
                moveManager.targetEnemy = FindEnemyToShield();
                if (moveManager.targetEnemy != null)
                {
                    Beam.SetActive(true);
                    // Adding instead of assigning keeps the overshoot, so the hold lasts ten
                    // seconds minus how far the timer had passed zero.
                    lastLookTime += 10;
                    moveManager.StayStill = true;
                    moveManager.movement.SetPlayer(moveManager.targetEnemy);
                }
            }
            else
            {
                if (shieldObject)
                {
                    Destroy(shieldObject);
                }
                if (moveManager.targetEnemy != null)
                {
                    EnemyHealthScript healthScript = moveManager.targetEnemy.GetComponent<EnemyHealthScript>();
                    if (healthScript)
                    {
                        healthScript.EndShield();
                    }
                }
                moveManager.targetEnemy = null;
                lastShieldTime = -1;
                Beam.SetActive(false);
                // The next search comes after 0.1 seconds; the reset of lastShieldTime to -1 above
                // lets the next target be shielded at once.
                lastLookTime += 0.1f;
                moveManager.StayStill = false;
            }
        }

        if (moveManager.targetEnemy != null)
        {
            lastShieldTime -= Time.deltaTime;
            if (lastShieldTime <= 0)
            {
                // Adding 2.5 keeps a steady cadence, and the old shield is destroyed before the
                // new one spawns, so this enemy tracks at most one.
                lastShieldTime += 2.5f;
                if (shieldObject)
                {
                    Destroy(shieldObject);
                }
                shieldObject = Instantiate(ShieldPrefab);
                if (shieldObject && moveManager.targetEnemy)
                {
                    FollowPlayerScript follow = shieldObject.GetComponent<FollowPlayerScript>();
                    if (follow)
                    {
                        follow.player = moveManager.targetEnemy.transform;
                    }
                    EnemyHealthScript healthScript = moveManager.targetEnemy.GetComponent<EnemyHealthScript>();
                    if (healthScript)
                    {
                        healthScript.BeginShield();
                    }
                }
            }
        }

        // Handles a target cleared above for going inactive: the shield is removed and the look
        // timer set to -1, so a new search runs next frame.
        if (Beam.activeSelf && moveManager.targetEnemy == null)
        {
            if (shieldObject)
            {
                Destroy(shieldObject);
            }
            lastLookTime = -1;
            moveManager.StayStill = false;
            Beam.SetActive(false);
        }

        // Reached only with a target, since the block above turns the beam off when there is none.
        // For example, distance 6 with YScale 2 gives y scale 3 at local y 1.5.
        if (Beam.activeSelf)
        {
            Vector3 scale = Beam.transform.localScale;
            scale.y = Vector3.Distance(moveManager.targetEnemy.transform.position, gameObject.transform.position) / this.YScale;
            Beam.transform.localScale = scale;
            Vector3 pos = Beam.transform.localPosition;
            pos.y = scale.y / 2.0f;
            Beam.transform.localPosition = pos;
        }
    }
}
