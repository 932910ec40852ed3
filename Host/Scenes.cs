using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The scenes the editor held: each builder creates the objects its scripts find by name, and wires what the inspector did.
public static class Scenes
{
    // Names of the two scenes that only the editor held: the end of a run (after CutScene3's NextSceneName) and the level-won screen.
    public const string GameOver = "GameOver", LevelWon = "LevelWon";

    static readonly string[] Music =
    {
        "MenuMusic/FutureWorld_Loading_Loop", "MenuMusic/FutureWorld_NewsReel_Loop", "MainLevelMusic/Engage", "MainLevelMusic/For glory",
        "MainLevelMusic/Retribution", "MainLevelMusic/Darkness", "MainLevelMusic/Revenge", "MainLevelMusic/Exist", "MainLevelMusic/Nova",
        "MainLevelMusic/The getaway", "MainLevelMusic/Solar", "MainLevelMusic/Lost star", "MainLevelMusic/Let's make a deal",
        "MainLevelMusic/New home", "MainLevelMusic/Allies or enemies", "MainLevelMusic/Long way back", "MainLevelMusic/We all have secrets",
    };

    // The buttons the editor wired to screen methods, by the screen's field through which its script shows or hides them
    // (a list: one button a first argument); `click METHOD` is refused while the button is hidden
    public static readonly Dictionary<string, string> Buttons = new Dictionary<string, string>
    {
        ["StartMission"] = "startButton", ["StartTutorial"] = "tutorialButton", ["Next"] = "Button", ["ToggleElite"] = "EliteButtonObject",
        ["TryAgain"] = "TryAgainButton", ["StartNextLevel"] = "NextButton", ["AvatarSelected"] = "Avatars", ["SelectReticle"] = "Reticles",
        ["ShowRecord"] = "Buttons", ["AmmoSelector"] = "AmmoImages", ["SelectUpgrade"] = "UpgradeSlots",
    };

    public static void Register()
    {
        // what the game's Resources folder held and loads without a type
        Engine.RegisterResource("Fonts/Aero", new Font { name = "Aero" });
        foreach (var path in Music)
        {
            Engine.RegisterResource(path, new AudioClip { name = path.Substring(path.IndexOf('/') + 1) });
        }

        Engine.RegisterScene("Title", Title);
        Engine.RegisterScene("Stage1Levels", Levels.Stage1Levels);
        Engine.RegisterScene("Arena", Levels.Arena);
        Engine.RegisterScene("Settings", () => Screen<SettingsScript>(true));
        Engine.RegisterScene("Help", () => Screen<HelpScript>(true));
        Engine.RegisterScene("Stats", () => Screen<StatsCamera>(true).AvatarImages = Enumerable.Range(0, 42).Select(i => new Sprite { name = "AvatarImages" + i }).ToList());
        Engine.RegisterScene("AvatarSelector", () => Screen<AvatarSelectorScript>(true, ("Avatars", 42)));
        Engine.RegisterScene("ReticleSelector", () => Screen<ReticleCameraScript>(true, ("Reticles", 20), ("Colors", 6)));
        Engine.RegisterScene("Records", Records);
        Engine.RegisterScene("CutScene1", () => CutScene("Stage1Levels"));
        Engine.RegisterScene("CutScene3", () => CutScene(GameOver));
        Engine.RegisterScene("CutScene3b", () => CutScene(GameOver));
        Engine.RegisterScene("CutScene3c", () => CutScene(GameOver));
        Engine.RegisterScene(GameOver, () => Screen<GameOverScript>(false));
        Engine.RegisterScene("LevelLost", Progression.LevelLost);
        Engine.RegisterScene(LevelWon, Progression.LevelWon);
        Engine.RegisterScene("SIGC", Sigc.Build);
        Engine.RegisterScene("ShipSelector", Selectors.ShipSelector);
        Engine.RegisterScene("UpgradeSelector", Selectors.UpgradeSelector);
    }

    static void Title()
    {
        var menu = Screen<MainMenuCameraScript>(true);
        menu.holographImage.gameObject.AddComponent<_2dxFX_Hologram2>();
        menu.StartShip = Prefabs.Ship(0);
        foreach (var hidden in new[] { menu.DemoOver, menu.XboxPanel, menu.XboxEngagePanel })
        {
            hidden.SetActive(false);
        }
        UI.Make(typeof(AudioSource), "MasterSoundEffectAudioSource");
    }

    static void Records()
    {
        var records = Screen<RecordsScript>(true, ("Buttons", 10));
        for (int i = 0; i < records.Buttons.Count; i++)
        {
            int record = i;
            records.Buttons[i].AddComponent<Button>().onClick.AddListener(() => records.ShowRecord(record));
        }
    }

    static void CutScene(string next)
    {
        Screen<CutSceneScript>(false).NextSceneName = next;
    }

    // "Main Camera" with the screen script T, its camera filters, and the scene's EventSystem.
    internal static T Screen<T>(bool isTitleScreen, params (string, int)[] lists) where T : CameraFadeBehavior
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFilterPack_Colors_Brightness>();
        UI.Make(typeof(EventSystem), "EventSystem");
        var script = camera.AddComponent<T>();
        script.IsTitleScreen = isTitleScreen;
        foreach (var (name, count) in lists)
        {
            // lists of objects the editor filled, e.g. one button a record, side by side
            var f = typeof(T).GetField(name);
            Type item = f.FieldType.GetGenericArguments()[0];
            var list = (IList)Activator.CreateInstance(f.FieldType);
            for (int i = 0; i < count; i++)
            {
                var part = item == typeof(GameObject) ? new GameObject(name + i) : UI.Make(item, name + i).gameObject;
                part.transform.position = new Vector3(i, 0, 0);
                list.Add(item == typeof(GameObject) ? part : part.GetComponent(item));
            }
            f.SetValue(script, list);
        }
        return Wire.Fill(script);
    }
}

public static class UI
{
    // A new object holding a component of the given type (UI parts get a RectTransform, as the editor gives them).
    public static Component Make(Type type, string name)
    {
        var go = new GameObject(name);
        if (type == typeof(Transform))
        {
            return go.transform;
        }
        if (typeof(Graphic).IsAssignableFrom(type) || typeof(Selectable).IsAssignableFrom(type) || type == typeof(RectTransform))
        {
            go.AddComponent<RectTransform>();
        }
        return go.GetComponent(type) ?? go.AddComponent(type);
    }
}

// Prefabs: assets that scripts instantiate, with the components the code fetches from them.
public static class Prefabs
{
    public static GameObject Ship(int index)
    {
        return LevelPrefabs.Ships[index];
    }
}
