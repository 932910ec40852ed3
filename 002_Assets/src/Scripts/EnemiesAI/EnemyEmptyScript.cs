/*
 * Enemy that uses the base enemy behaviour without changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyEmptyScript : EnemyBaseScript
{
    public EnemyEmptyScript()
    {
    }
}
