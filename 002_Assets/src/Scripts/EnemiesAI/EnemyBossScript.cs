/*
 * Boss that, when a shield object is assigned, alternates between shielded and open phases on its
 * age clock, and may spawn extra enemies each time it fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyBossScript : EnemyBaseScript
{
    public float OnTime = 3f;
    public float OffTime = 4f;
    public GameObject shield;

    public bool CreateEnemies;

    float nextShieldChange = -1;
    bool isShielded = false;

    public EnemyBossScript()
    {
    }

    void Update_Shielding()
    {
        // nextShieldChange starts at -1, so with the defaults the first update shields the boss
        // until age 3. It is then open until 6, shielded until 10, and so on.
        if (realAge >= nextShieldChange)
        {
            isShielded = !isShielded;
            if (isShielded)
            {
                nextFire = 50;
                nextShieldChange += OffTime;
                this.DoesNotTakeDamage = true;
                shield.SetActive(true);
            }
            else
            {
                nextFire = 0;
                nextShieldChange += OnTime;
                this.DoesNotTakeDamage = false;
                shield.SetActive(false);
            }
        }
    }

    protected override void DoFire()
    {
        if (CreateEnemies)
        {
            this.healthScript.CreateOnDeathEnemies();
        }
        base.DoFire();
    }

    public override void Update()
    {
        base.Update();
        if (shield)
        {
            Update_Shielding();
        }
    }
}
