using UnityEngine;
using UnityEngine.EventSystems;

// The SIGC mini-game, which the level-5 hack console (SigcConsole) loads. Sizes follow the scripts' coordinates:
// 9 columns from x -9, 1 apart, marching 3 either way; rows from y 6 down to the end line at y -7; barriers sweep 9 either way.
public static class Sigc
{
    const float Middle = -5;   // the middle of the grid's march: the camera's and the player's x
    static GameObject[] enemies;   // assets: made once, kept across the wave reloads

    public static void Build()
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(Middle, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 8;
        camera.AddComponent<CameraFilterPack_Colors_Brightness>();
        UI.Make(typeof(EventSystem), "EventSystem");
        var game = camera.AddComponent<SigcCameraScript>();
        game.IsTitleScreen = true;   // also started by name (the tests' shortcut), without a PlayerManager.SceneName

        if (enemies == null || !enemies[0])
        {
            var shot = Ammo("SigcEnemyAmmo", 6, true);
            enemies = new[] { Enemy("SigcEnemy1", 30, shot), Enemy("SigcEnemy2", 20, shot), Enemy("SigcEnemy3", 10, shot) };
        }
        game.Enemy1 = enemies[0];
        game.Enemy2 = enemies[1];
        game.Enemy3 = enemies[2];

        // the player waits, hidden, until the camera script shows it after 2 s
        var player = Body(new GameObject("Player"), 64, Middle, -6);
        player.AddComponent<Rigidbody2D>().drag = 10;
        var ship = player.AddComponent<SigcPlayerScript>();
        ship.AmmoPrefab = Ammo("SigcPlayerAmmo", 12, false);
        ship.LeftTurret = Part(new GameObject("LeftTurret"), player, -0.12f, 0.32f);
        ship.RightTurret = Part(new GameObject("RightTurret"), player, 0.12f, 0.32f);
        ship.LeftMuzzleBlast = ship.LeftTurret.AddComponent<Animator>();
        ship.RightMuzzleBlast = ship.RightTurret.AddComponent<Animator>();
        ship.Explosion = Body(Engine.CreatePrefab("SigcExplosion"), 64, 0, 0);
        player.SetActive(false);
        game.Player = player;

        foreach (float x in new[] { Middle - 4, Middle, Middle + 4 })
        {
            Body(new GameObject("SigcBarrier"), 96, x, -4).AddComponent<SigcBarrier>();
        }
        foreach (float x in new[] { Middle - 8.5f, Middle + 8.5f })
        {
            Body(new GameObject("Wall"), 100, x, -6).transform.localScale = new Vector3(1, 4, 1);
        }

        Wire.Fill(game, null, "Enemies");   // the five texts and the fade's parts (Enemies: a 2D array, which Unity does not serialize)
        game.overText.text = "GAME OVER";
        game.overText.gameObject.SetActive(false);
    }

    static GameObject Enemy(string name, int score, GameObject shot)
    {
        var enemy = Body(Engine.CreatePrefab(name), 64, 0, 0);
        var script = enemy.AddComponent<SigcEnemyScript>();
        script.Score = score;
        script.AmmoPrefab = shot;
        script.Explosion = Body(Wire.Part(enemy, "Explosion"), 64, 0, 0);
        script.Turret = Part(Wire.Part(enemy, "Turret"), enemy, 0, -0.32f);
        script.Turret.transform.localRotation = Quaternion.Euler(0, 0, 180);   // its shots fly down
        return enemy;
    }

    static GameObject Ammo(string name, float speed, bool hitsPlayer)
    {
        var ammo = Body(Engine.CreatePrefab(name), 10, 0, 0);
        ammo.GetComponent<BoxCollider2D>().isTrigger = true;
        ammo.AddComponent<Rigidbody2D>().isKinematic = true;
        var script = ammo.AddComponent<SigcAmmoScript>();
        script.Speed = speed;
        script.HitsPlayer = hitsPlayer;
        return ammo;
    }

    // A sprite px pixels square (px / 100 units) with a collider of its size
    static GameObject Body(GameObject go, int px, float x, float y)
    {
        go.transform.position = new Vector3(x, y);
        go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = go.name, textureRect = new Rect(0, 0, px, px) };
        go.AddComponent<BoxCollider2D>().size = new Vector2(px / 100f, px / 100f);
        return go;
    }

    static GameObject Part(GameObject part, GameObject parent, float x, float y)
    {
        part.transform.parent = parent.transform;
        part.transform.localPosition = new Vector3(x, y);
        return part;
    }
}
