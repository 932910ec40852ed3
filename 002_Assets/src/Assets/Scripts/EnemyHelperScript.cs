/*
 * Component that holds Inspector-assigned prefab references and has no behavior of its own. The
 * references cover regular enemy types, bosses, boss ammo, explosions and fire debris, pickups and
 * chests, status effect visuals, and nerf and buff objects, all gathered on one object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// List all the enemy prefabs, to make the objects easier to work with.
/// </summary>
public class EnemyHelperScript : MonoBehaviour
{
    public GameObject LightBasic;
    public GameObject MediumBasic;
    public GameObject HeavyBasic;
    public GameObject LightBlackStar;
    public GameObject LightBasicGreen2;
    public GameObject LightBasicOrangeStar;
    public GameObject Grenade;
    public GameObject PurpleSquare;
    public GameObject PurplePlasma;
    public GameObject Lightning;
    public GameObject Ball;
    public GameObject Slug;
    public GameObject Fire;
    public GameObject Fire2;
    public GameObject Landmine;
    public GameObject BlueArrow;
    public GameObject RedCircle;
    public GameObject PurpleBolt;

    /// <summary>
    /// Boss prefabs, kept apart from the regular enemy types above.
    /// </summary>
    public GameObject Boss1;
    public GameObject Boss2;
    public GameObject Boss3;

    /// <summary>
    /// Objects used around enemies: a pointer, the two boss ammo types, explosions in three sizes
    /// and fire debris in several sizes.
    /// </summary>
    public GameObject EnemyPointer;
    public GameObject Boss1MainAmmo;
    public GameObject Boss1SecondaryAmmo;
    public GameObject SmallExplosionPrefab;
    public GameObject MediumExplosionPrefab;
    public GameObject LargeExplosionPrefab;
    public GameObject FireDebris;
    public GameObject SmallFireDebris;
    public GameObject MediumFireDebris;

    public GameObject LifePrefab;
    public GameObject ExplosionPrefab;
    public GameObject HealthImprovementPrefab;

    public GameObject AmmoChestPrefab;
    public GameObject BombChestPrefab;
    public GameObject ScorchPrefab;
    public GameObject DebrisPrefab;
    public GameObject ShellPrefab;

    /// <summary>
    /// Visual effect prefabs named for states such as bubble, burning, stun, champion and elite.
    /// </summary>
    public GameObject BubbleEffectPrefab;
    public GameObject BurningEffectPrefab;
    public GameObject StunEffectPrefab;
    public GameObject ChampionEffectPrefab;
    public GameObject EliteEffectPrefab;

    public GameObject NerfPrefab;
    public GameObject BuffPrefab;
}
