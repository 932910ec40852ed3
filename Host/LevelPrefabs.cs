using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The prefab assets the levels instantiate (what the editor's prefabs held): map cells, props, doors, pickups, enemies, shots and ships.
// Each carries the components the code fetches from what is instantiated from it; the values a rule depends on are set here,
// art and parts are left to Wire's blanks. Built once; assets outlive scene loads.
public static class LevelPrefabs
{
    const float Cell = 3.84f;   // a map cell's sprite: 384 px at 100 px a unit (MapGenerator.MapUnitSize is the wall cell's size; AudioManager's
                                // cellLength; the Arena spawns enemies 20 units from the player, which its start cell allows only at this size)
    const int Wall = 10, HideBehindItems = 11, PlayerLayer = 8;   // LayerMask.NameToLayer("Wall") ...

    // Links made at run time, or optional parts whose presence changes a rule: Wire leaves them empty unless wired below
    static readonly string[] RunTime = { "BasePart", "SecondSpritePart", "ThirdSpritePart", "EnemyPrefab", "SpiritPrefab", "Stage3",
        "leftTurret", "rightTurret", "LeftTurrentFireIndicator", "RightTurrentFireIndicator", "turret", "target", "player", "DropPrefab" };

    /// <summary>
    /// Every prefab and part built here. Build passes each one to Wire.Fill once all of them exist.
    /// </summary>
    static readonly List<GameObject> made = new List<GameObject>();
    static LevelCreationHelper helper;
    static List<GameObject> ships;
    static Dictionary<string, List<GameObject>> lists;
    static GameObject wallTurret, missileLauncher, snake;

    /// <summary>
    /// The first access builds everything.
    /// </summary>
    public static List<GameObject> Ships { get { Build(); return ships; } }

    // CreationObject's LevelBase: the creation helper, and on LevelInstantiateScript/ArenaInstantiateScript the enemy lists
    public static void WireLevel(LevelBase level)
    {
        Build();
        level.creationHelper = helper;
        foreach (var pair in lists)
        {
            // Only list fields that this level's type declares under the key's name are set; other
            // keys are passed over.
            var field = level.GetType().GetField(pair.Key);
            if (field != null)
            {
                // Each level gets its own list, so what it does to the list does not reach the
                // shared one.
                field.SetValue(level, pair.Value.ToList());
            }
        }
        if (level is LevelInstantiateScript lis)
        {
            lis.WallTurretEnemy = wallTurret;
            lis.MissileLauncherEnemy = missileLauncher;
            lis.SnakeEnemy = snake;
        }
    }

    static void Build()
    {
        // Unity's bool test is false for a destroyed helper as well as a null one, so in that case
        // everything is built again. made is cleared first, so only the new prefabs get wired.
        if (helper)
        {
            return;
        }
        made.Clear();
        // The helpers come first because Enemies and MakeShips link to them. Props must run before
        // the next line, which copies its ammo chest.
        var enemyHelper = EnemyHelper();
        var playerHelper = PlayerHelper();
        helper = Props();
        playerHelper.GetComponent<PlayerHelperScript>().AmmoChestPrefab = helper.AmmoChestPrefab;   // dropped at the start when the ammo runs out
        Enemies(enemyHelper);
        MakeShips(playerHelper);
        // This runs after every field above is set, and only on the game's own scripts; the names
        // in RunTime are handed over to be left out.
        foreach (var prefab in made)
        {
            foreach (var script in prefab.GetComponents<MonoBehaviour>().Where(s => s.GetType().Assembly == typeof(LevelBase).Assembly))
            {
                Wire.Fill(script, prefab, RunTime);
            }
        }
    }

    // ---- prefab shapes ----

    // A sprite object with the given components; px: the blank sprite's size (what Renderer.bounds and visibility go by)
    static GameObject P(string name, int px, params Type[] components)
    {
        var prefab = Engine.CreatePrefab(name);
        // A square of px pixels. At 100 px a unit, 64 px is 0.64 units.
        var sprite = new Sprite { name = name, textureRect = new Rect(0f, 0f, px, px) };
        prefab.AddComponent<SpriteRenderer>().sprite = sprite;
        foreach (var type in components)
        {
            prefab.AddComponent(type);
        }
        made.Add(prefab);
        return prefab;
    }

    static GameObject Art(string name, params Type[] components) => P(name, 32, components);

    // Something the ships and shots stop at: a box on the Wall layer
    static GameObject Solid(string name, float w, float h, params Type[] components)
    {
        // The sprite matches the larger side: Solid("WallEdge", 3.84, 0.16) gets a 384 px sprite.
        var prefab = P(name, (int)(Math.Max(w, h) * 100), components);
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        prefab.tag = "Wall";
        prefab.layer = Wall;
        return prefab;
    }

    // Something the player walks into: OnTriggerEnter2D
    static GameObject Trigger(string name, float radius, params Type[] components)
    {
        var prefab = P(name, 64, components);
        var collider = prefab.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        collider.isTrigger = true;
        return prefab;
    }

    // A chest or a drop: PickupScript gives what type says
    static GameObject Pickup(string name, PickupType type) => Trigger(name, 0.5f, typeof(PickupScript)).Set<PickupScript>(p => p.Type = type);

    // A moving thing: a body and a solid circle
    static GameObject Body(string name, string tag, float radius, float drag, params Type[] components)
    {
        var prefab = P(name, 64, components);
        prefab.AddComponent<Rigidbody2D>().drag = drag;
        prefab.AddComponent<CircleCollider2D>().radius = radius;
        prefab.tag = tag;
        return prefab;
    }

    // An explosion: a trigger with a kinematic body, so that it meets the props (which have none) as well as the bodies
    static GameObject Blast(string name, float radius)
    {
        var blast = Trigger(name, radius, typeof(ExplosionDamage));
        blast.AddComponent<Rigidbody2D>().isKinematic = true;
        return blast;
    }

    // Crates and barrels: solid, hide enemies' sight, named for the prefix checks ("Cra", "Red", "Gre", "Yel")
    static GameObject Prop(string name, params Type[] components)
    {
        // Every prop also gets _2dxFX_DestroyedFX.
        var prefab = P(name, 64, components.Append(typeof(_2dxFX_DestroyedFX)).ToArray());
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        prefab.layer = HideBehindItems;
        return prefab;
    }

    /// <summary>
    /// Parts go into made too, so their scripts are wired like the prefabs' own.
    /// </summary>
    static GameObject Part(GameObject prefab, string name, params Type[] components)
    {
        var part = Wire.Part(prefab, name);
        part.AddComponent<SpriteRenderer>();
        foreach (var type in components)
        {
            part.AddComponent(type);
        }
        made.Add(part);
        return part;
    }

    /// <summary>
    /// Returns the component, for setting up several of its fields.
    /// </summary>
    static T With<T>(this GameObject prefab, Action<T> wire) where T : Component
    {
        var c = prefab.GetComponent<T>();
        wire(c);
        return c;
    }

    /// <summary>
    /// Returns the object itself, so calls can be chained.
    /// </summary>
    static GameObject Set<T>(this GameObject prefab, Action<T> wire) where T : Component
    {
        prefab.With(wire);
        return prefab;
    }

    // ---- LevelCreationHelper: the map's cells and props ----

    static LevelCreationHelper Props()
    {
        var explosion = Blast("Explosion", 1.5f).Set<ExplosionDamage>(e => e.Damage = 1);
        var debris = Art("Debris", typeof(DebrisMasterScript));
        var scorch = Art("Scorch");
        var fire = Trigger("Fire", 0.4f, typeof(SetFireToAmmo));
        var ammoHelper = AmmoHelper();
        var rate = Trigger("FireRatePickup", 0.5f, typeof(GrabGunImprovementScript));
        var strength = Pickup("AmmoStrengthPickup", PickupType.AmmoStrength);
        var part = Trigger("Part", 0.5f, typeof(CollectPartScript));
        GameObject crate(string name, float health) => Prop(name, typeof(CrateHealth)).Set<CrateHealth>(c =>
        {
            // The crate starts at full health.
            c.health = c.originalHealth = health;
            c.ExplosionPrefab = explosion;
            c.CrateDebrisPrefab = debris;
            c.ScorchPrefab = scorch;
            c.AmmoHelperPrefab = ammoHelper;
        });
        // a door reaches past its cell: a shortcut door stands in a wall cell, and the edges around it stop the ship 2.3 from its centre
        GameObject door(string name, int nextLevel) => Trigger(name, Cell * 0.6f, typeof(DoorUnlockedScript)).Set<DoorUnlockedScript>(d => d.NextLevel = nextLevel);
        var progress = new[] { typeof(ColoredProgressBar) };
        var padOn = Trigger("TransferPadOn", 0.5f, typeof(TransferPad));
        var superPad = Trigger("SuperTransferPad", 0.5f, typeof(TransferPad)).Set<TransferPad>(t => t.isSuperPad = true);
        var brokenPad = Trigger("BrokenTransferPad", 0.5f, typeof(BrokenTransferPadScript));
        // padOn and brokenPad link to each other, so both exist before either link is set.
        brokenPad.With<BrokenTransferPadScript>(b =>
        {
            b.TransferPadOn = padOn;
            b.SuperTransferPadOn = superPad;
            b.progressBar = Part(brokenPad, "progressBar", progress).GetComponent<ColoredProgressBar>();
        });
        padOn.With<TransferPad>(t => { t.BrokenTransferPadOn = brokenPad; t.PartPrefab = part; });
        var doorSwitch = Trigger("DoorSwitch", 0.5f, typeof(DoorSwitchScript));
        doorSwitch.With<DoorSwitchScript>(d =>
        {
            d.UnlockedSwitchPrefab = Art("DoorSwitchUnlocked");
            d.progressBar = Part(doorSwitch, "progressBar", progress).GetComponent<ColoredProgressBar>();
        });
        var holder = Solid("CoreHolder", 0.6f, 0.6f, typeof(CoreMain)).Set<CoreMain>(c => c.ExplosionPrefab = explosion);
        var scrubber = Trigger("FloorHole1D", 0.6f, typeof(RadiationScrubberScript), typeof(SimpleHealth));
        scrubber.With<RadiationScrubberScript>(r => r.fanScript = Part(scrubber, "Fan", typeof(FanSpin)).GetComponent<FanSpin>());
        var tesla = Trigger("TeslaCoil", 2f, typeof(TeslaTop));
        tesla.With<TeslaTop>(t => t.LightningPrefab = Lightning("TeslaLightning", false));
        var edge = Solid("WallEdge", Cell, 0.16f);

        var h = Engine.CreatePrefab("LevelCreationHelper").AddComponent<LevelCreationHelper>();
        made.Add(h.gameObject);
        h.FloorCellPrefab = P("FloorCell", 384, typeof(FloorCellScript), typeof(_2dxFX_ColorChange)).transform;
        h.WallCellPrefab = Solid("WallCell", Cell, Cell, typeof(WallCellScript)).transform;
        h.RedBarrelPrefab = Prop("RedBarrel", typeof(RedBarrelHealth)).Set<RedBarrelHealth>(b =>
        {
            b.PickupPrefab = rate; b.FirePrefab = fire; b.ExplosionPrefab = explosion; b.ScorchPrefab = scorch; b.DebrisPrefab = debris;
        });
        h.YellowBarrelPrefab = Prop("YellowBarrel", typeof(YellowBarrelHealthScript)).Set<YellowBarrelHealthScript>(b =>
        {
            b.PickupPrefab = strength; b.FirePrefab = fire; b.ExplosionPrefab = explosion; b.ScorchPrefab = scorch; b.DebrisPrefab = debris;
        });
        h.GreenBarrelPrefab = Prop("GreenBarrel", typeof(GreenBarrelHealthScript)).Set<GreenBarrelHealthScript>(b =>
        {
            b.AmmoHelperPrefab = ammoHelper; b.FirePrefab = fire; b.ExplosionPrefab = explosion; b.ScorchPrefab = scorch; b.DebrisPrefab = debris;
        });
        h.FanPrefab = Art("Fan", typeof(FanSpin)).Set<FanSpin>(f => f.On = true);
        h.SteamPrefab = Art("Steam");
        h.ElectricalPlasmaPrefab = Art("ElectricalPlasma");
        h.BridgePlasmaPrefab = Art("BridgePlasma");
        h.GreenPlasmaPrefab = Art("GreenPlasma");
        h.CyanPlasmaPrefab = Art("CyanPlasma");
        h.AmmoChestPrefab = Pickup("AmmoChest", PickupType.Ammo);
        h.BombPrefab = Pickup("BombChest", PickupType.Bomb);
        h.HealthPrefab = Pickup("Health", PickupType.Health);
        h.DoorSwitchPrefab = doorSwitch;
        h.DoorLockedPrefab = Solid("DoorLocked", Cell, Cell);
        h.DoorUnlockedPrefab = door("DoorUnlocked", -1);
        h.GreenDoorPrefab = door("GreenDoorUnlocked", 4);
        h.YellowDoorPrefab = door("YellowDoorUnlocked", 7);
        h.PurpleDoorPrefab = door("PurpleDoorUnlocked", 10);
        h.BlackDoorPrefab = door("BlackDoorUnlocked", -1);
        h.CratePrefab = crate("Crate", 1f);
        h.Crate2Prefab = crate("Crate2", 1f);
        h.Crate3Prefab = crate("Crate3", 2f);
        h.Crate4Prefab = crate("Crate4", 2f).Set<CrateHealth>(c => c.DropPrefab = strength);     // tan: a fire strength pickup
        h.Crate5Prefab = crate("Crate5", 2f);
        h.Crate6Prefab = crate("Crate6", 2f);
        h.Crate7Prefab = crate("Crate7", 3f).Set<CrateHealth>(c => c.GiveAmmoDrop = true);     // gray: a fire type pickup
        h.HardenedCratePrefab = crate("CrateHardened", 4f);
        h.HackableCratePrefab = crate("CrateHackable", 2f);
        h.HeavyCratePrefab = crate("CrateHeavy", 6f).Set<CrateHealth>(c => c.DropPrefab = rate);   // blue: a fire rate pickup
        h.WallEdgePrefab = edge;
        h.WallEdgePrefabs = new List<GameObject> { edge, Solid("WallEdge2", Cell, 0.16f) };
        h.CircleWallPrefab = Solid("CircleWall", Cell, Cell);
        // WallLightningScript shocks in its trigger. An electric wall is a wall edge, its trigger a little deeper so that the ship stopped
        // at it is in it. A lightning door lets the ship through; it stands on the first of the two cells of a passage: a cell and a half each way
        GameObject shock(GameObject prefab, float w, float height)
        {
            var trigger = prefab.AddComponent<BoxCollider2D>();
            trigger.size = new Vector2(w, height);
            trigger.isTrigger = true;
            return prefab;
        }
        // The solid edge is 0.16 thick and the trigger 0.3, so the trigger reaches 0.07 beyond
        // each face.
        h.ElectricWallPrefab = shock(Solid("ElectricWall", Cell, 0.16f, typeof(WallLightningScript)), Cell, 0.3f);
        h.DoorWallPrefab = Solid("DoorWall", Cell, 0.16f);
        h.WallInnerCornerPrefab = Solid("WallInnerCorner", 0.16f, 0.16f);
        h.WallOuterCornerPrefab = Solid("WallOuterCorner", 0.16f, 0.16f);
        h.WallSpecialPrefab = Solid("WallSpecial", Cell, Cell);
        h.SwitchPointerPrefab = Art("SwitchPointer", typeof(ExitPointer));
        h.ExitPointerPrefab = Art("ExitPointer", typeof(ExitPointer)).Set<ExitPointer>(e => e.ShowExit = true);
        h.Atom1c = Trigger("Atom1c", 0.4f, typeof(Atom1cScript));
        h.Atom1cHolder = holder;
        // 3 x 3.84 = 11.52 units, which is 1.5 cells each way from the middle of the two-cell
        // passage.
        h.LightningDoorH = shock(P("LightningDoorH", 384, typeof(WallLightningScript)), 3 * Cell, 0.16f);
        h.LightningDoorV = shock(P("LightningDoorV", 384, typeof(WallLightningScript)), 0.16f, 3 * Cell);
        h.ShellPrefab = Art("Shell");   // a spent shell slides away; it stops nothing (no collider)
        h.ShellPrefab.AddComponent<Rigidbody2D>().drag = 2f;
        h.LightSwitchPrefab = Art("LightSwitch");
        h.WallCellOverlay = Art("WallCellOverlay");
        h.Bridge = Art("Bridge");
        h.FlashingLight = Art("FlashingLight");
        h.FloorHole1A = Art("FloorHole1A");
        h.FloorHole1B = Art("FloorHole1B");
        h.FloorHole1C = Art("FloorHole1C");
        h.FloorHole1D = scrubber;
        h.FloorHole1E = Art("FloorHole1E");
        h.FloorHole1F = Art("FloorHole1F");
        h.FloorHole2A = Art("FloorHole2A");
        h.TransferPad = Art("TransferPad");   // used up; UpgradeConsoleScript finds it by name
        h.TransferPadOn = padOn;
        h.BrokenTransferPadOn = brokenPad;
        h.SuperTransferPadOn = superPad;
        h.MagnetPull = Art("MagnetPull");
        h.MagnetPush = Art("MagnetPush");
        h.UpgradeConsole = Solid("UpgradeConsole", Cell, Cell, typeof(UpgradeConsoleScript));
        h.ShipUnlockConsole = Solid("ShipUnlockConsole", Cell, Cell, typeof(ShipUnlockConsole));
        h.Computer = Solid("Computer", Cell, Cell, typeof(BasicComputerScript));
        h.WallGradient = Art("WallGradient");
        h.WallGradientLShape = Art("WallGradientLShape");
        h.WallGradientCorner = Art("WallGradientCorner");
        h.FlameThrower = Art("FlameThrower");
        h.ConsoleA = Solid("ConsoleA", Cell, Cell);
        h.ConsoleB = Solid("ConsoleB", Cell, Cell);
        h.ConsoleC = Solid("ConsoleC", Cell, Cell);
        h.ConsoleD = Solid("ConsoleD", Cell, Cell);
        h.ConsoleSigc = Solid("ConsoleSigc", Cell, Cell, typeof(SigcConsole));
        h.Tube = Solid("Tube", Cell, Cell);
        h.QuadTube = Solid("QuadTube", 2 * Cell, 2 * Cell);
        h.Pipes = Solid("Pipes", Cell, Cell);
        h.TubeTwoCell = Solid("TubeTwoCell", 2 * Cell, Cell);
        h.TallVent = Solid("TallVent", Cell, 2 * Cell);
        h.TubeE = Solid("TubeE", Cell, Cell);
        h.HangerDoor = Solid("HangerDoor", Cell, Cell);
        h.HangerDoor2 = Solid("HangerDoor2", Cell, Cell);
        foreach (var hanger in new[] { h.HangerDoor, h.HangerDoor2 })
        {
            hanger.tag = "HangerWall";
        }
        // 3.84 x 0.4 = 1.536 units.
        h.MenuCell = Trigger("MenuCell", Cell * 0.4f, typeof(MenuCellScript));
        h.Dust = Art("Dust");
        h.WallDoorA = Solid("WallDoorA", Cell, Cell);
        h.WallDoorB = Solid("WallDoorB", Cell, Cell);
        h.WallDoorSwitch = Art("WallDoorSwitch", typeof(WallDoorSwitch));
        h.MovingDoor = Solid("MovingDoor", Cell, Cell, typeof(MovingDoorScript));
        h.TeslaCoil = tesla;
        h.WallPlate = Art("WallPlate", typeof(WallPlateScript));
        h.BrownOverlay = Art("BrownOverlay", typeof(BrownOverlay));
        h.BlackOverlay = Art("BlackOverlay", typeof(BrownOverlay));
        h.RedRound = Art("RedRound");
        // Set at the end because it needs superPad, which is made above.
        h.UpgradeConsole.Set<UpgradeConsoleScript>(u => u.UpgradePad = superPad);
        return h;
    }

    // One ammo pickup per FireType, indexed by (int)FireType
    static GameObject AmmoHelper()
    {
        var prefab = Engine.CreatePrefab("AmmoHelper");
        // Pickups[i] belongs to FireType i, for every value below FireType.Count.
        prefab.AddComponent<AmmoHelper>().Pickups = Enumerable.Range(0, (int)FireType.Count)
            .Select(i => Pickup("Ammo" + (FireType)i, PickupType.AmmoType).Set<PickupScript>(p => p.FireType = (FireType)i)).ToArray();
        made.Add(prefab);
        return prefab;
    }

    // A bolt: the beam and its moving end (a body with LightningEnd)
    static GameObject Lightning(string name, bool player)
    {
        var bolt = Art(name, typeof(LightningBulletScript));
        var end = Part(bolt, "MovingEnd", typeof(LightningEnd), typeof(Rigidbody2D), typeof(CircleCollider2D));
        end.GetComponent<CircleCollider2D>().radius = 0.08f;
        end.tag = "AmmoShot";
        bolt.tag = "AmmoShot";
        bolt.With<LightningBulletScript>(l => { l.MovingEnd = end; l.GiveCredit = player; l.speed = 900f; });
        return bolt;
    }

    // ---- shots, explosions and effects ----

    static GameObject Shot(string name, Type script, float speed)
    {
        var shot = Body(name, "AmmoShot", 0.08f, 0f, script);
        shot.With<CommonShotBase>(s => s.speed = speed);
        return shot;
    }

    static GameObject PlayerHelper()
    {
        var prefab = Engine.CreatePrefab("PlayerHelper");
        var h = prefab.AddComponent<PlayerHelperScript>();
        made.Add(prefab);
        // Each name together with a FireClass must match a PlayerHelperScript field
        // "<class><type>Prefab", for example "HeavyShotgunPrefab". GetField returns null for a
        // missing field, and SetValue then throws.
        string[] types = { "Basic", "Smart", "Shielded", "Grenade", "Plasma", "Fire", "Slug", "Scatter", "Lightning", "Shotgun", "StickyGrenade", "Uranium", "ScatterPellet", "ShotgunPellet" };
        foreach (FireClass fc in new[] { FireClass.Light, FireClass.Medium, FireClass.Heavy })
        {
            foreach (string t in types)
            {
                // "Fire" maps to FireBall; the others parse by name, and an unknown name throws.
                var ft = t == "Fire" ? FireType.FireBall : (FireType)Enum.Parse(typeof(FireType), t);
                string name = fc + t;
                var shot = ft == FireType.Lightning ? Lightning(name, true)
                    : Shot(name, ft == FireType.Smart ? typeof(PlayerSmartBulletScript) : typeof(PlayerShotBase), 900f)
                        .Set<PlayerShotBase>(s => { s.FireType = ft; s.FireClass = fc; s.Damage = 1 + (int)fc; });
                typeof(PlayerHelperScript).GetField(name + "Prefab").SetValue(h, shot);
            }
        }
        h.ImpactParticles = Engine.CreatePrefab("Impact").AddComponent<ParticleSystem>();
        h.scatterExplosion = Art("ScatterExplosion", typeof(ReleaseScatter));
        h.SplashRing = Trigger("SplashRing", 1f, typeof(SplashDamage));
        h.SplashRing.AddComponent<Rigidbody2D>().isKinematic = true;   // as an explosion: it meets the props too (damageWall)
        h.ExplosionPrefab = Blast("PlayerExplosion", 1f).Set<ExplosionDamage>(e => e.Damage = 10);   // a bomb kills a light enemy on level 1 (0.4 x level x 10 >= 4)
        // the alternate fire: a still bomb on a fuse, a proximity bomb that waits for an enemy in its reach, a missile and a bubble that fly
        GameObject alt(GameObject shot, AlternateFireRate type, float lifeTime = 5f) =>
            shot.Set<PlayerAlternateShot>(s => { s.Type = type; s.ExplosionPrefab = h.ExplosionPrefab; s.LifeTime = lifeTime; });
        h.BombPrefab = alt(Art("Bomb", typeof(PlayerAlternateShot)), AlternateFireRate.Bomb, 2f);   // its fuse
        // Its lifetime never runs out; only an enemy in reach sets it off.
        h.ProximityBombPrefab = alt(Trigger("ProximityBomb", 1.5f, typeof(PlayerAlternateShot)), AlternateFireRate.ProximityBomb, float.PositiveInfinity);
        h.MissilePrefab = alt(Shot("Missile", typeof(PlayerAlternateShot), 600f), AlternateFireRate.Missile);
        h.BubblePrefab = alt(Shot("Bubble", typeof(PlayerAlternateShot), 600f), AlternateFireRate.Bubble);
        h.BurningShipPrefab = Art("BurningShip");
        h.CorePrefab = Trigger("Atom1c", 0.4f, typeof(Atom1cScript));
        h.ShieldPrefab = Art("PlayerShield", typeof(CircleCollider2D));
        h.ShieldPrefab.GetComponent<CircleCollider2D>().radius = 0.6f;
        h.ClonePrefab = P("PlayerClone", 64, typeof(CircleCollider2D));   // the decoy enemies find by tag and see on its layer
        h.ClonePrefab.GetComponent<CircleCollider2D>().radius = 0.3f;
        h.ClonePrefab.tag = "PlayerClone";
        h.ClonePrefab.layer = 9;   // LayerMask.NameToLayer("PlayerClone")
        foreach (var award in new[] { "RetcileAward", "AvatarAward", "AmmoAward", "ShipAward", "LevelAward", "UpgradeAward", "RecordAward" })
        {
            typeof(PlayerHelperScript).GetField(award + "Prefab").SetValue(h, Art(award, typeof(AwardPositionScript)));
        }
        return prefab;
    }

    static GameObject EnemyHelper()
    {
        var prefab = Engine.CreatePrefab("EnemyHelper");
        var h = prefab.AddComponent<EnemyHelperScript>();
        made.Add(prefab);
        GameObject shot(string name, EnemyFireType ft, Type script = null) =>
            Shot(name, script ?? typeof(EnemyShotScript), 500f).Set<EnemyShotScript>(s => s.FireType = ft);
        h.LightBasic = shot("LightBasic", EnemyFireType.LightBasic);
        // The medium and heavy basics share LightBasic's FireType.
        h.MediumBasic = shot("MediumBasic", EnemyFireType.LightBasic);
        h.HeavyBasic = shot("HeavyBasic", EnemyFireType.LightBasic);
        h.LightBlackStar = shot("LightBlackStar", EnemyFireType.LightBlackStar);
        h.LightBasicGreen2 = shot("LightBasicGreen2", EnemyFireType.LightBasicGreen);
        h.LightBasicOrangeStar = shot("LightBasicOrangeStar", EnemyFireType.LightBasicOrangeStar);
        h.Grenade = shot("Grenade", EnemyFireType.Grenade);
        h.PurpleSquare = shot("PurpleSquare", EnemyFireType.PurpleSquare);
        h.PurplePlasma = shot("PurplePlasma", EnemyFireType.Plasma);
        h.Lightning = Lightning("EnemyLightning", false);
        h.Ball = shot("Ball", EnemyFireType.Ball, typeof(EnemyBallScript));
        h.Slug = shot("Slug", EnemyFireType.Slug);
        h.Fire = shot("Fire", EnemyFireType.Fire, typeof(EnemyFireBall)).Set<EnemyFireBall>(f => f.FireBall = Trigger("FireBall", 0.4f, typeof(SetFireToAmmo)));
        h.Fire2 = shot("Fire2", EnemyFireType.Fire2, typeof(EnemyFireBall)).Set<EnemyFireBall>(f => f.FireBall = Trigger("FireBall2", 0.4f, typeof(SetFireToAmmo)));
        // A landmine does not move and lasts 30 s.
        h.Landmine = shot("Landmine", EnemyFireType.Landmine).Set<EnemyShotScript>(s => { s.speed = 0f; s.LifeTime = 30f; });
        h.BlueArrow = shot("BlueArrow", EnemyFireType.BlueArrow);
        h.RedCircle = shot("RedCircle", EnemyFireType.RedCircle);
        h.PurpleBolt = shot("PurpleBolt", EnemyFireType.PurpleBolt);
        h.Boss1 = shot("Boss1Shot", EnemyFireType.Boss1);
        h.Boss2 = shot("Boss2Shot", EnemyFireType.Boss2);
        h.Boss3 = shot("Boss3Shot", EnemyFireType.Boss3);
        // the BFL beam down from the stage-1 boss: a still trigger (OnTriggerEnter2D); spent, it goes to AmmoManager's cache of its FireType,
        // the boss's (not LightBasic, which the shooters draw from)
        h.Boss1MainAmmo = P("Boss1MainAmmo", 64, typeof(Boss1MainShot)).Set<EnemyShotScript>(s => s.FireType = EnemyFireType.Boss1);
        var beam = h.Boss1MainAmmo.AddComponent<BoxCollider2D>();
        // The beam is 1 wide and 98 tall, so it reaches far down the map from the boss.
        beam.size = new Vector2(1f, 98f);
        beam.isTrigger = true;
        h.Boss1SecondaryAmmo = shot("Boss1SecondaryAmmo", EnemyFireType.Boss1, typeof(Boss1SecondaryShot));
        h.EnemyPointer = Art("EnemyPointer");
        var debris = Art("EnemyDebris", typeof(DebrisMasterScript));
        var chunk = Body("DebrisChunk", "Untagged", 0.05f, 2f, typeof(DebrisScript));
        // All four chunk slots use the same prefab.
        debris.Set<DebrisMasterScript>(d => d.Prefab1 = d.Prefab2 = d.Prefab3 = d.Prefab4 = chunk);
        h.DebrisPrefab = debris;
        h.SmallExplosionPrefab = Blast("SmallExplosion", 0.5f);
        h.MediumExplosionPrefab = Blast("MediumExplosion", 1f);
        h.LargeExplosionPrefab = Blast("LargeExplosion", 1.5f);
        foreach (var fx in new[] { "BubbleEffectPrefab", "BurningEffectPrefab", "StunEffectPrefab", "ChampionEffectPrefab", "EliteEffectPrefab" })
        {
            // The art is named after the field without "Prefab", for example "StunEffect". A
            // missing field throws.
            typeof(EnemyHelperScript).GetField(fx).SetValue(h, Art(fx.Replace("Prefab", "")));
        }
        h.NerfPrefab = Art("Nerf", typeof(FollowPlayerScript));
        h.BuffPrefab = Art("Buff", typeof(FollowPlayerScript));
        h.LifePrefab = Pickup("Life", PickupType.Life);
        h.HealthImprovementPrefab = Pickup("HealthImprovement", PickupType.Health);   // an anti-radiation drop
        h.AmmoChestPrefab = Pickup("EnemyAmmoChest", PickupType.Ammo);
        h.BombChestPrefab = Pickup("EnemyBombChest", PickupType.Bomb);
        return prefab;
    }

    // ---- enemies ----

    // An enemy: its EnemyBaseScript subclass with the strength LevelManager.SelectEnemiesForRun asks for, EnemyHealthScript in a squad, a body
    static GameObject Enemy(string name, Type script, EnemyStrength strength, EnemySquadType squad, GameObject helper, bool turrets = false, float health = 4f)
    {
        // Enemies have a radius of 0.3, a drag of 1 and the "Enemy" tag.
        var enemy = Body(name, "Enemy", 0.3f, 1f, script, typeof(EnemyHealthScript), typeof(_2dxFX_DestroyedFX));
        enemy.With<EnemyBaseScript>(e =>
        {
            e.Strength = strength;
            e.speed = 0.2f;
            e.EnemyHelperPrefab = helper;
            if (turrets)
            {
                e.leftTurret = Part(enemy, "LeftTurret").GetComponent<SpriteRenderer>();
                e.rightTurret = Part(enemy, "RightTurret").GetComponent<SpriteRenderer>();
            }
        });
        // Health is scaled by strength: 4 x (1 + strength value), so strength value 2 gives 12.
        return Health(enemy, squad, helper, health * (1 + (int)strength));
    }

    // An enemy's EnemyHealthScript: its squad, the helper and its health
    static GameObject Health(GameObject enemy, EnemySquadType squad, GameObject helper, float health) =>
        enemy.Set<EnemyHealthScript>(e => { e.Squad = squad; e.EnemyHelperPrefab = helper; e.health = health; });

    static void Enemies(GameObject h)
    {
        const EnemyStrength L = EnemyStrength.Light, M = EnemyStrength.Medium, H = EnemyStrength.Heavy;
        List<GameObject> many(string name, Type script, EnemySquadType squad, bool turrets, params EnemyStrength[] strengths) =>
            strengths.Select((s, i) => Enemy(name + (i + 1), script, s, squad, h, turrets)).ToList();
        // The phase lists below pick by position, so changing these strength orders changes every
        // phase. Rammers are 4 light, 3 medium, 3 heavy: Take(3) gives three lights, Skip(7) the
        // three heavies. Shooters are 3 light, 2 medium, 2 heavy: Skip(5) gives the two heavies.
        var rammers = many("Rammer", typeof(EnemyRamScript), EnemySquadType.Rammer, false, L, L, L, L, M, M, M, H, H, H);
        var shooters = many("Shooter", typeof(EnemyShooterScript), EnemySquadType.Shooter, true, L, L, L, M, M, H, H);
        var bomber = Enemy("Bomber1", typeof(EnemyBomberScript), M, EnemySquadType.Bomber, h, true);
        bomber.Set<EnemyBomberScript>(b => { b.fireType = EnemyFireType.Landmine; b.AlwaysFacingPlayer = true; b.DropsBombs = true; });
        var pulsers = many("Pulser", typeof(EnemyPulsarScript), EnemySquadType.Pulsar, false, M, H);
        foreach (var pulser in pulsers)
        {
            var ring = Part(pulser, "RadiationRing", typeof(RadiationRingScript), typeof(CircleCollider2D));
            ring.GetComponent<CircleCollider2D>().isTrigger = true;
            pulser.Set<EnemyPulsarScript>(p => p.RadiationRing = ring);
        }
        var bosses = many("Boss", typeof(EnemyBossScript), EnemySquadType.MiniBoss, true, H, H, H);
        foreach (var boss in bosses)
        {
            boss.Set<EnemyBossScript>(b => { b.shield = Shield(Part(boss, "shield")); b.IsBoss = true; });
        }
        var turret = Enemy("BossTurret", typeof(EnemyWallTurret), H, EnemySquadType.Boss, h, true);
        var stage1 = Enemy("Stage1Boss", typeof(BossStage1Script), H, EnemySquadType.Boss, h, true, 40f);
        // the BFL charges for 1.2 s (its charge sound) and its beam lasts 5 s; the boss checks its cells with `cell == false`: they are destroyed on death
        stage1.Set<BossStage1Script>(b => { b.MaxNextFire = 8; b.PowerCellPrefab = Enemy("PowerCell", typeof(EnemyEmptyScript), H, EnemySquadType.Boss, h); });
        // This is set after the assignment above, on the power cell prefab itself.
        stage1.GetComponent<BossStage1Script>().PowerCellPrefab.Set<EnemyHealthScript>(e => e.ActuallyDestroy = true);
        // stage 3 flies through things (its collider, myCollider, is on only while it rests at the top) and with a heavy drag, so that
        // FlyTo's push of 10500 does not carry it past its points; its death opens the hangar walls
        var stage3 = P("Stage3Boss", 64, typeof(BossStage3Script), typeof(PolygonCollider2D), typeof(EnemyHealthScript), typeof(_2dxFX_DestroyedFX));
        stage3.AddComponent<Rigidbody2D>().drag = 10f;
        // The collider starts off.
        stage3.GetComponent<PolygonCollider2D>().enabled = false;
        stage3.tag = "Enemy";
        // Stage 3 is built without Enemy(), so its health is scaled the same way here by hand: 40
        // x (1 + Heavy's value).
        Health(stage3, EnemySquadType.Boss, h, 40f * (1 + (int)H)).Set<EnemyHealthScript>(e => e.DestroyHangerWall = true);
        var stage2 = Enemy("Stage2Boss", typeof(Enemy1Script), H, EnemySquadType.Boss, h, true, 40f).Set<Enemy1Script>(b =>
        {
            b.SpiritPrefab = Art("Spirit", typeof(MoveSpiritToDestination), typeof(Rigidbody2D));
            b.Stage3 = stage3;
        }).Set<EnemyHealthScript>(e => e.ActuallyDestroy = true);   // the other one finds it gone (otherBoss == null) and spawns stage 3
        stage3.Set<BossStage3Script>(b =>
        {
            // This is a copy, so the boss's list is apart from the shooter list.
            b.PossibleShooters = shooters.ToList();
            b.DotsScript = Part(stage3, "Dots", typeof(BlinkingDotsScript)).GetComponent<BlinkingDotsScript>();
            b.HeadDotsScript = Part(stage3, "HeadDots", typeof(BlinkingDotsScript)).GetComponent<BlinkingDotsScript>();
        });
        // Nine scripts, which become LevelEnemy1 to LevelEnemy9.
        Type[] specific = { typeof(Enemy3Script), typeof(Enemy4Script), typeof(Enemy5Script), typeof(Enemy6Script), typeof(Enemy12Script),
            typeof(Enemy15Script), typeof(Enemy17Script), typeof(EnemyS8Script), typeof(Enemy20Script) };
        lists = new Dictionary<string, List<GameObject>>
        {
            ["RammerEnemy"] = rammers,
            ["RunnerEnemy"] = many("Runner", typeof(EnemyRunnerScript), EnemySquadType.Runner, false, L, M, H),
            ["BlockerEnemy"] = many("Blocker", typeof(EnemyBlockerScript), EnemySquadType.Blocker, false, M, H, H),
            ["ShieldEnemy"] = many("Shield", typeof(EnemyShieldScript), EnemySquadType.Shield, false, H)
                .Select(e => e.Set<EnemyShieldScript>(s => s.ShieldPrefab = Shield(Art("shield", typeof(FollowPlayerScript))))).ToList(),
            ["HealerEnemy"] = many("Healer", typeof(EnemyHealerScript), EnemySquadType.Healer, false, H)
                .Select(e => e.Set<EnemyHealerScript>(s => s.HealPrefab = Art("Heal", typeof(FollowPlayerScript)))).ToList(),
            ["ShooterEnemy"] = shooters,
            ["PulserEnemy"] = pulsers,
            ["BomberEnemy"] = new List<GameObject> { bomber },
            ["DroneEnemy"] = many("Drone", typeof(EnemyDroneScript), EnemySquadType.Drone, false, L, M, H),
            ["BossEnemy"] = bosses,
            ["Stage1BossEnemy"] = new List<GameObject> { stage1 },
            ["Stage2BossEnemy"] = new List<GameObject> { stage2 },
            ["Stage3BossEnemy"] = new List<GameObject> { stage3 },
            ["BossRammersEnemy"] = rammers.Where(r => EnemyBaseScript.GetBaseScript(r).Strength == H).ToList(),
            ["BossMinionsEnemy"] = shooters.Take(3).ToList(),
            ["BossTurretsEnemy"] = new List<GameObject> { turret },
            ["LevelSpecificEnemy"] = specific.Select((t, i) => Enemy("LevelEnemy" + (i + 1), t, EnemyStrength.Any, EnemySquadType.Shooter, h, true)).ToList(),
            // the arena's phases, weakest first
            ["Phase1Enemies"] = rammers.Take(3).Concat(shooters.Take(2)).ToList(),
            ["Phase2Enemies"] = rammers.Skip(3).Take(3).Concat(shooters.Skip(2).Take(2)).ToList(),
            ["Phase3Enemies"] = rammers.Skip(4).Concat(shooters.Skip(3)).ToList(),
            ["Phase4Enemies"] = pulsers.Concat(shooters.Skip(4)).Append(bomber).ToList(),
            ["Phase5Enemies"] = rammers.Skip(7).Concat(shooters.Skip(5)).Concat(pulsers).ToList(),
            ["Phase6Enemies"] = bosses.Concat(shooters.Skip(5)).ToList(),
        };
        // the movement personalities (MovementManager.GetMovement): rammers ram, runners run from the player, shooters keep their distance
        foreach (var (key, personality) in new[] { ("RammerEnemy", EnemyPersonality.Ram), ("RunnerEnemy", EnemyPersonality.Coward), ("ShooterEnemy", EnemyPersonality.Lazy) })
        {
            // GetComponent finds the EnemyBaseScript subclass added by Enemy().
            lists[key].ForEach(e => e.GetComponent<EnemyBaseScript>().Personality = personality);
        }
        // PopulateEnemies reads [CurrentLevel - 1] up to secret level 19: levels 11-19 get levels 1-9's ([9], level 10, is not read)
        lists["LevelSpecificEnemy"].AddRange(lists["LevelSpecificEnemy"].Skip(8).Concat(lists["LevelSpecificEnemy"]).ToList());
        // These three belong to no list; WireLevel sets them only on LevelInstantiateScript.
        wallTurret = Enemy("WallTurret", typeof(EnemyWallTurret), H, EnemySquadType.Shooter, h, true);
        missileLauncher = Enemy("MissileLauncher", typeof(EnemyWallTurret), H, EnemySquadType.Shooter, h, true);
        snake = Enemy("Snake", typeof(EnemyRamScript), H, EnemySquadType.Rammer, h);
    }

    // An enemy's shield: named "shield" (shots and rams check the collider's name), it shrinks when hit
    static GameObject Shield(GameObject shield)
    {
        shield.AddComponent<ShrinkShield>();
        shield.AddComponent<CircleCollider2D>().radius = 0.5f;
        shield.tag = "Enemy";
        return shield;
    }

    // ---- the six ships of the selector (ShipTitles order), their stats from the code's ship descriptions ----

    static void MakeShips(GameObject helper)
    {
        ships = new List<GameObject>
        {
            Ship("MF-350", AbilityType.MF350, 10f, 5f, 150, 3, 3, FireRate.Single, upgrades: 3, stars: new[] { 3, 3, 3, 3 }),                        // general purpose, upgradable
            Ship("MF-310", AbilityType.MF310, 8f, 7f, 100, 2, 2, FireRate.Double, upgrades: 1, stars: new[] { 2, 5, 2, 2 }),                         // speed, minimal frills
            Ship("CF-240", AbilityType.CF240, 6f, 5f, 150, 5, 5, FireRate.Single, upgrades: 5, stars: new[] { 1, 3, 3, 5 }, immuneToStun: true),     // customizable, weak, hardened against stunning
            Ship("CF-210", AbilityType.CF210, 6f, 4f, 300, 3, 3, FireRate.Single, upgrades: 6, stars: new[] { 1, 2, 5, 3 }, immuneToStun: true),     // oldest, highly customizable, very high capacity
            Ship("XF-480", AbilityType.XF480, 10f, 6f, 150, 3, 3, FireRate.SemiSingle, upgrades: 2, stars: new[] { 4, 4, 3, 3 }),                   // strong, evades radar, not very customizable
            Ship("XF-490", AbilityType.XF490, 12f, 6f, 200, 4, 4, FireRate.SemiSingle, upgrades: 3, stars: new[] { 5, 4, 4, 4 }, immuneToSplash: true), // strongest, strong against splash damage
        };
        foreach (var ship in ships)
        {
            ship.With<PlayerScript>(p => p.PlayerHelperPrefab = helper);
            ship.With<PlayerHealthScript>(p => p.PlayerHelperPrefab = helper);
        }
    }

    static GameObject Ship(string name, AbilityType ability, float health, float speed, int ammo, int bombs, int maxBombs, FireRate rate,
        int upgrades, int[] stars, bool immuneToStun = false, bool immuneToSplash = false)
    {
        var ship = Body("Player " + name, "Player", 0.3f, 1f, typeof(PlayerScript), typeof(PlayerHealthScript), typeof(AudioSource),
            typeof(_2dxFX_DestroyedFX), typeof(_2dxFX_BlackHole), typeof(_2dxFX_Teleportation), typeof(_2dxFX_PlasmaShield), typeof(_2dxFX_Lightning));
        // Layer 8 is the Player layer, which the enemies' line casts include.
        ship.layer = PlayerLayer;
        ship.With<PlayerScript>(p =>
        {
            p.Ability = ability;
            p.DefaultMaxAmmoCount = ammo;
            p.DefaultBombCount = bombs;
            p.DefaultMaxBombCount = maxBombs;
            p.DefaultFireRate = rate;
            p.DefaultFireType = FireClass.Light;
            p.DefaultFireClass = FireType.Basic;
            p.speed = speed;
            // Top speed equals the ship's speed.
            p.MaxVelocity = speed;
            p.UpgradeSlots = upgrades;
            p.HealthStat = stars[0];
            p.SpeedStat = stars[1];
            p.AmmoStat = stars[2];
            p.BombStat = stars[3];
            p.leftTurret = Part(ship, "LeftTurret").GetComponent<SpriteRenderer>();
            p.rightTurret = Part(ship, "RightTurret").GetComponent<SpriteRenderer>();
            p.leftInidicator = Part(ship, "LeftIndicator").GetComponent<SpriteRenderer>();
            p.rightIndicator = Part(ship, "RightIndicator").GetComponent<SpriteRenderer>();
            p.leftTurret.transform.localPosition = new Vector3(-0.2f, 0.3f, 0f);
            p.rightTurret.transform.localPosition = new Vector3(0.2f, 0.3f, 0f);
        });
        // The splash immunity is what makes a ship immune to red barrels.
        ship.With<PlayerHealthScript>(p => { p.MaxHealth = health; p.ImmuneToStun = immuneToStun; p.ImmuneToRedBarrels = immuneToSplash; });
        return ship;
    }
}
