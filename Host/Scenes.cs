using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The scenes the editor held: each builder creates the objects its scripts find by name, and wires what the inspector did.
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Title", Title);
    }

    static void Title()
    {
        var menu = Screen<MainMenuCameraScript>(true);
        menu.holographImage.gameObject.AddComponent<_2dxFX_Hologram2>();
        menu.StartShip = Prefabs.Ship(0);
        UI.Make(typeof(AudioSource), "MasterSoundEffectAudioSource");
    }

    // "Main Camera" with the screen script T, its camera filters, and the scene's EventSystem.
    static T Screen<T>(bool isTitleScreen) where T : CameraFadeBehavior
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFilterPack_Colors_Brightness>();
        UI.Make(typeof(EventSystem), "EventSystem");
        var script = camera.AddComponent<T>();
        script.IsTitleScreen = isTitleScreen;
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
        var ship = Engine.CreatePrefab("Ship" + (index + 1));
        return ship;
    }
}
