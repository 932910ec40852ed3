/*
 * Support enemy that picks a wounded nearby ally, stays still beside it and heals it through a
 * visible beam. Update runs a search-and-hold cycle on lookCountdown: with no target it searches,
 * and a found target is held for 5 seconds before being dropped. While a target is held,
 * healCountdown triggers Heal and a follow effect, and the beam is stretched to the target.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class EnemyHealerScript : EnemyBaseScript
{
    public GameObject Beam;
    public GameObject HealPrefab;
    float HealDistance = 7f;
    float lookCountdown = -1;
    float healCountdown = -1;

    /// <summary>
    /// Both lists are cleared and refilled on each search instead of being allocated anew.
    /// </summary>
    List<GameObject> nearMe = new List<GameObject>(64);
    List<GameObject> nearMeAndNearPlayer = new List<GameObject>(64);

    public EnemyHealerScript()
    {
    }

    public override void Start()
    {
        base.Start();
        moveManager.HealerOrShield = true;
    }

    public GameObject FindEnemyToHeal()
    {
        var sqrRad = HealDistance * HealDistance;
        nearMe.Clear();
        nearMeAndNearPlayer.Clear();

        for (var i = 0; i < LevelManager.Instance.CurrentStats.CurrentLivingEnemies.Count; i++)
        {
            var go = LevelManager.Instance.CurrentStats.CurrentLivingEnemies[i];

            if (go == this.gameObject || go == null)
            {
                continue;
            }

            // With HealDistance 7 the squared limit is 49, so an enemy 6 units away (36)
            // qualifies.
            var distance = (go.transform.position - this.gameObject.transform.position).sqrMagnitude;
            if (distance <= sqrRad)
            {
                nearMe.Add(go);
            }
        }

        for (var i = 0; i < nearMe.Count; i++)
        {
            if (nearMe[i] != null &&
                PlayerManager.Instance.CurrentEnemies.Contains(nearMe[i]))
            {
                nearMeAndNearPlayer.Add(nearMe[i]);
            }
        }

        // Enemies also engaged with the player are preferred; only when there are none does every
        // nearby enemy become a candidate.
        if (nearMeAndNearPlayer.Count == 0)
        {
            nearMeAndNearPlayer.AddRange(nearMe);
        }

        var lowestHealth = float.MaxValue;
        GameObject ret = null;
        for (var i = 0; i < nearMeAndNearPlayer.Count; i++)
        {
            if (nearMeAndNearPlayer[i] != null)
            {
                var enemyHealth = nearMeAndNearPlayer[i].GetComponent<EnemyHealthScript>();
                // The strict comparison keeps the first of equally hurt enemies; excluded squads
                // are never chosen, so the result is null when nothing qualifies.
                if (enemyHealth && enemyHealth.HealthPercentage() < lowestHealth && HealableSquad(enemyHealth.Squad))
                {
                    lowestHealth = enemyHealth.HealthPercentage();
                    ret = nearMeAndNearPlayer[i];
                }
            }
        }

        return ret;
    }

    bool HealableSquad(EnemySquadType s)
    {
        if (s == EnemySquadType.Healer ||
            s == EnemySquadType.Drone ||
            s == EnemySquadType.Blocker ||
            s == EnemySquadType.Boss)
        {
            return false;
        }
        return true;
    }

    public override void Update()
    {
        base.Update();

        lookCountdown -= Time.deltaTime;

        if (moveManager.targetEnemy && !moveManager.targetEnemy.activeSelf)
        {
            moveManager.targetEnemy = null;
        }

        if (lookCountdown <= 0)
        {
            // If no target is found, lookCountdown stays at or below zero, so the search repeats
            // every frame.
            if (moveManager.targetEnemy == null)
            {
                moveManager.targetEnemy = FindEnemyToHeal();
                if (moveManager.targetEnemy != null)
                {
                    Beam.SetActive(true);
                    lookCountdown = 5;

                    moveManager.StayStill = true;
                    moveManager.movement.SetPlayer(moveManager.targetEnemy);
                }
            }
            else
            {
                moveManager.targetEnemy = null;
                healCountdown = -1f;
                Beam.SetActive(false);
                // After the 5-second hold, adding 0.1 to a value at or below zero means the next
                // search comes within about 0.1 seconds.
                lookCountdown += 0.1f;

                moveManager.StayStill = false;
            }
        }

        if (moveManager.targetEnemy != null)
        {
            healCountdown -= Time.deltaTime;
            if (healCountdown <= 0)
            {
                // Adding 1 keeps a steady rhythm: starting from -1, the first two heals land on
                // consecutive frames and later ones about one second apart.
                healCountdown++;
                var health = moveManager.targetEnemy.GetComponent<EnemyHealthScript>();
                if (health)
                {
                    health.Heal();
                }

                var heal = Instantiate(HealPrefab);
                if (heal)
                {
                    var follow = heal.GetComponent<FollowPlayerScript>();
                    if (follow)
                    {
                        follow.player = moveManager.targetEnemy.transform;
                    }
                }
            }
        }

        if (Beam.activeSelf && moveManager.targetEnemy == null)
        {
            // Setting -1 makes the next frame search for a new target at once.
            lookCountdown = -1;
            moveManager.StayStill = false;
            Beam.SetActive(false);
        }

        if (Beam.activeSelf)
        {
            var localScale = Beam.transform.localScale;
            // The beam's height is the distance divided by YScale, and it is shifted by half that
            // so it reaches out from the healer; with YScale 1, a target 4 units away gives scale
            // 4 and offset 2.
            localScale.y = Vector3.Distance(moveManager.targetEnemy.transform.position,
                                            this.gameObject.transform.position) / YScale;
            Beam.transform.localScale = localScale;
            var localPos = Beam.transform.localPosition;
            localPos.y = localScale.y / 2;
            Beam.transform.localPosition = localPos;

        }

        // GiveLife is true only while no target is held.
        healthScript.GiveLife = moveManager.targetEnemy == null;
    }
}
