using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The level scenes: Stage1Levels (the hub, the generated levels, the tutorial) and Arena. Each holds "Main Camera" with CameraScript,
// its filters and panels, and "CreationObject" with the level script and LevelLostScript; the prefabs come from LevelPrefabs.
public static class Levels
{
    public static void Stage1Levels()
    {
        Level<LevelInstantiateScript>();
    }

    public static void Arena()
    {
        Level<ArenaInstantiateScript>();
    }

    static void Level<T>() where T : LevelBase
    {
        var hud = Hud();
        MainCamera(hud);
        var engine = (AudioSource)UI.Make(typeof(AudioSource), "EngineAudioSource");
        engine.clip = new AudioClip { name = "EngineNoise" };   // the scene's engine loop, played on awake; PlayerScript sets its volume
        engine.Play();
        var reticle = (SpriteRenderer)UI.Make(typeof(SpriteRenderer), "Reticle");
        reticle.gameObject.tag = "Reticle";

        var creation = new GameObject("CreationObject");
        var level = creation.AddComponent<T>();
        creation.AddComponent<LevelLostScript>();
        level.HUD = hud.gameObject;
        level.Reticle = reticle;
        LevelPrefabs.WireLevel(level);
        Wire.Fill(level);
    }

    // "Main Camera": CameraScript with the filters it, LevelManager, PlayerScript and the enemies fetch, and the panels it shows
    static void MainCamera(HUDScript hud)
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 15f;   // about 8 by 14 map cells in view
        foreach (var filter in new[] { typeof(CameraFilterPack_Colors_Brightness), typeof(CameraFilterPack_FX_Glitch1), typeof(CameraFilterPack_Distortion_ShockWave),
            typeof(CameraFilterPack_Distortion_ShockWave1), typeof(CameraFilterPack_Distortion_ShockWave2), typeof(CameraFilterPack_Distortion_ShockWave3),
            typeof(CameraFilterPack_Distortion_ShockWave4), typeof(CameraFilterPack_Distortion_ShockWave5), typeof(CameraFilterPack_Distortion_ShockWave6),
            typeof(CameraFilterPack_Distortion_ShockWave7), typeof(CameraFilterPack_Vision_Aura), typeof(CameraFilterPack_NightVisionFX), typeof(CameraFilterPack_Blur_Bloom) })
        {
            camera.AddComponent(filter);
        }
        camera.GetComponent<CameraFilterPack_NightVisionFX>().enabled = false;
        UI.Make(typeof(EventSystem), "EventSystem");
        var cs = camera.AddComponent<CameraScript>();
        cs.HUD = hud.gameObject;
        cs.HudScript = hud;
        cs.PauseScreen = Panel<PauseUIScript>("PauseScreen", p => p.firstSelectedObject = Button("Resume"));
        cs.ViewScreen = Panel<ViewUIScript>("ViewScreen", v => { v.PickupImages = Many<Image>("PickupImage", 24); v.PickupDescriptions = Many<Text>("PickupDescription", 24); });
        cs.ViewUpgradeScreen = Panel<UpgradeViewUIScript>("ViewUpgradeScreen", v => { v.PickupImages = Many<Image>("UpgradeImage", 24); v.PickupDescriptions = Many<Text>("UpgradeDescription", 24); });
        cs.ammoInfoScreen = Panel<NewAmmoScript>("ammoInfoScreen", a => { });
        cs.ShipUpgradeScreen = Panel<UpgradeUI>("ShipUpgradeScreen", u =>
        {
            u.BonusBox1 = Button("BonusBox1", typeof(BonusBox)).gameObject;
            u.BonusBox2 = Button("BonusBox2", typeof(BonusBox)).gameObject;
            u.BonusBox3 = Button("BonusBox3", typeof(BonusBox)).gameObject;
            Progression.CardPick(u);
        });
        cs.PickupImagesArray = Many<Image>("PickupImagesArray", 10).ToArray();
        cs.SplatterImage = UI.Make(typeof(Image), "SplatterImage").gameObject;
        cs.MiniBossImage = UI.Make(typeof(Image), "MiniBossImage").gameObject;
        cs.SplatterImage.SetActive(false);
        cs.MiniBossImage.SetActive(false);
        Wire.Fill(cs);
    }

    // The HUD ("HUD", found by the tutorial), with its "HealthHUD" part (found by PlayerManager)
    static HUDScript Hud()
    {
        var hud = Wire.Fill((HUDScript)UI.Make(typeof(HUDScript), "HUD"));
        new GameObject("HealthHUD").transform.parent = hud.transform;
        return hud;
    }

    // A panel the camera shows on demand: hidden until then
    static GameObject Panel<T>(string name, Action<T> wire) where T : MonoBehaviour
    {
        var panel = (T)UI.Make(typeof(T), name);
        wire(panel);
        Wire.Fill(panel);
        panel.gameObject.SetActive(false);
        return panel.gameObject;
    }

    // A UI button as the scripts select it: with ButtonInteractionScript (and the given script, e.g. BonusBox)
    static Button Button(string name, params Type[] scripts)
    {
        var button = (Button)UI.Make(typeof(Button), name);
        button.gameObject.AddComponent<Image>();
        foreach (var type in scripts.Append(typeof(ButtonInteractionScript)))
        {
            Wire.Fill((MonoBehaviour)button.gameObject.AddComponent(type));
        }
        return button;
    }

    static List<T> Many<T>(string name, int count) where T : Component
    {
        return Enumerable.Range(0, count).Select(i => (T)UI.Make(typeof(T), name + i)).ToList();
    }
}
