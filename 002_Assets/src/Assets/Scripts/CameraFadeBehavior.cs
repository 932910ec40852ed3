/*
 * Runs a per-scene fade through the shared static
 * CameraFilterPack_Colors_Brightness.ChangeBrightness value. It also keeps a single waiting camera
 * and object alive across scene loads, and draws a tip line and a debug log overlay. Awake builds
 * GUI styles, starts the screen black and decides which instance owns the persistent waiter; Start
 * applies the player's font colors and sizes to listed texts. Each Update checks Xbox user state,
 * shows the waiter while the screen is dark, then advances the fade state machine. GotoScene and
 * StartFadeOut only start a fade-out from the Normal state, and the Hidden state then loads the
 * next scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CameraFadeBehavior : MonoBehaviour {
    /// <summary>
    /// Static, so the first instance to run Awake claims these, and every later instance in later
    /// scenes reads the same pair.
    /// </summary>
    public static Camera MasterWaiterCamera;
    public static GameObject MasterWaiter;

    public Canvas DebugCanvas;
    public List<GameObject> HideOnXbox = new List<GameObject>();
    public bool IsTitleScreen;

    public List<Text> TextToPrimaryColor = new List<Text>();
    public List<Text> TextToAccentColor = new List<Text>();
    public List<Text> TextToFontSize = new List<Text>();

    public Camera WaiterCamera;
    public GameObject waiter;
    public bool CheckUser = true;

    /// <summary>
    /// Counts seconds since this instance's first fade update; FadeIn compares it against 2 seconds
    /// when usePause is set.
    /// </summary>
    protected float currentLevelTime;
    protected bool doFade = true;
    protected CameraState cameraFadeState;

    protected EventSystem eventSystem;
    protected CameraFilterPack_Colors_Brightness curtain;
    protected string nextScene;
    protected bool usePause;

    private GUIStyle guiStyle;
    private GUIStyle guiStyleError;
    private GUIStyle guiStyleError2;
    private GUIStyle guiStyleCenter;

    /// <summary>
    /// Shared by all instances; filled once by PopulateTips and indexed by currentTip.
    /// </summary>
    private static List<string> Tips;
    private static int currentTip;

    private Rect tipLocation;
    private Rect ErrorLocation;

    public CameraState State()
    {
        return this.cameraFadeState;
    }

    /// <summary>
    /// The scene name is stored even when StartFadeOut ignores the request because the state is not
    /// Normal, so a later fade-out would load it.
    /// </summary>
    public void GotoScene(bool pause, string scene)
    {
        this.nextScene = scene;
        this.StartFadeOut(pause);
    }

    public virtual void Awake()
    {
        PopulateTips();
        top += 30;

        // Outside the title screen, an empty scene name on the player manager sends the game back
        // to Title.
        if (!this.IsTitleScreen && string.IsNullOrEmpty(PlayerManager.Instance.SceneName))
        {
            SceneManager.LoadSceneAsync("Title");
        }

        if (doFade)
        {
            // Starts fully dark so Begin and FadeIn can raise brightness from zero.
            CameraFilterPack_Colors_Brightness.ChangeBrightness = 0;
        }

        guiStyle = new GUIStyle();
        guiStyle.fontSize = 28;
        guiStyle.font = (Font)Resources.Load("Fonts/Aero");
        guiStyle.normal.textColor = Color.white;
        guiStyle.alignment = TextAnchor.MiddleCenter;

        guiStyleError = new GUIStyle();
        guiStyleError.fontSize = 36;
        guiStyleError.font = (Font)Resources.Load("Fonts/Aero");
        guiStyleError.normal.textColor = Color.red;
        guiStyleError.alignment = TextAnchor.MiddleCenter;

        guiStyleError2 = new GUIStyle();
        guiStyleError2.fontSize = 36;
        guiStyleError2.font = (Font)Resources.Load("Fonts/Aero");
        guiStyleError2.normal.textColor = Color.black;
        guiStyleError2.alignment = TextAnchor.MiddleCenter;
        guiStyleError2.contentOffset = new Vector2(2, 2);

        guiStyleCenter = new GUIStyle();
        guiStyleCenter.fontSize = 12;
        guiStyleCenter.normal.textColor = Color.white;

        guiStyleCenter.alignment = TextAnchor.UpperLeft;

        // The first instance marks its camera and waiter to survive scene loads; each later
        // instance destroys its own copies so only one pair exists.
        if (MasterWaiterCamera == null)
        {
            MasterWaiterCamera = WaiterCamera;
            MasterWaiter = waiter;
            DontDestroyOnLoad(MasterWaiterCamera);
            DontDestroyOnLoad(MasterWaiter);
        }
        else
        {
            Destroy(WaiterCamera);
            Destroy(waiter);
        }
    }

    private void PopulateTips()
    {
        // The null check makes repeated Awake calls cheap; the list holds 42 tips after the first
        // call.
        if (Tips == null)
        {
            Tips = new List<string>();
            Tips.Add(Strings.Tip_1);
            Tips.Add(Strings.Tip_2);
            Tips.Add(Strings.Tip_3);
            Tips.Add(Strings.Tip_4);
            Tips.Add(Strings.Tip_5);
            Tips.Add(Strings.Tip_6);
            Tips.Add(Strings.Tip_7);
            Tips.Add(Strings.Tip_8);
            Tips.Add(Strings.Tip_9);
            Tips.Add(Strings.Tip_10);
            Tips.Add(Strings.Tip_11);
            Tips.Add(Strings.Tip_12);
            Tips.Add(Strings.Tip_13);
            Tips.Add(Strings.Tip_14);
            Tips.Add(Strings.Tip_15);
            Tips.Add(Strings.Tip_16);
            Tips.Add(Strings.Tip_17);
            Tips.Add(Strings.Tip_18);
            Tips.Add(Strings.Tip_19);
            Tips.Add(Strings.Tip_20);
            Tips.Add(Strings.Tip_21);
            Tips.Add(Strings.Tip_22);
            Tips.Add(Strings.Tip_23);
            Tips.Add(Strings.Tip_24);
            Tips.Add(Strings.Tip_25);
            Tips.Add(Strings.Tip_26);
            Tips.Add(Strings.Tip_27);
            Tips.Add(Strings.Tip_28);
            Tips.Add(Strings.Tip_29);
            Tips.Add(Strings.Tip_30);
            Tips.Add(Strings.Tip_31);
            Tips.Add(Strings.Tip_32);
            Tips.Add(Strings.Tip_33);
            Tips.Add(Strings.Tip_34);
            Tips.Add(Strings.Tip_35);
            Tips.Add(Strings.Tip_36);
            Tips.Add(Strings.Tip_37);
            Tips.Add(Strings.Tip_38);
            Tips.Add(Strings.Tip_39);
            Tips.Add(Strings.Tip_40);
            Tips.Add(Strings.Tip_41);
            Tips.Add(Strings.Tip_42);
        }
    }

    public virtual void Start()
    {
        curtain = GetComponent<CameraFilterPack_Colors_Brightness>();
        var go = GameObject.Find("EventSystem");
        if(go != null)
        {
            eventSystem = go.GetComponent<EventSystem>();
            // With keyboard or mouse input, no UI element starts preselected; only controller
            // input keeps the scene's first selection.
            if (eventSystem != null && PlayerManager.Instance.persistent.inputType != InputType.Controller)
            {
                eventSystem.firstSelectedGameObject = null;
            }
        }

        foreach (var text in TextToPrimaryColor)
        {
            text.color = PlayerManager.Instance.PrimaryFontColor;
        }

        foreach (var text in TextToAccentColor)
        {
            text.color = PlayerManager.Instance.AccentFontColor;
        }

        foreach (var text in TextToFontSize)
        {
            text.fontSize = PlayerManager.Instance.FontSize;
        }
    }

    private void UpdateDebug()
    {
        if (this.DebugCanvas != null)
        {
            this.DebugCanvas.enabled = false;
        }
    }

    public virtual void Update()
    {
        if (XBoxManager.Instance.XboxMainMenuState == MenuState.Xbox && CheckUser)
        {
            XBoxManager.Instance.CheckIfUserChanged();
        }
        // This can fire every frame, but StartFadeOut does nothing unless the state is Normal, so
        // only the first call starts the fade.
        if (XBoxManager.Instance.NeedToReturnToMainMenu)
        {
            StartFadeOut();
        }

        AudioManager.Instance.Update();
        UpdateDebug();

        if (MasterWaiter != null && MasterWaiterCamera != null)
        {
            // The waiter is visible while brightness is under half or server work is pending. For
            // example, fading out from 1 at 1.5 per second crosses 0.5 after about 0.33 seconds.
            if (CameraFilterPack_Colors_Brightness.ChangeBrightness < .5f ||
                XBoxManager.Instance.ServerInteraction > 0)
            {
                MasterWaiter.SetActive(true);
                MasterWaiterCamera.enabled = true;
            }
            else
            {
                MasterWaiter.SetActive(false);
                MasterWaiterCamera.enabled = false;
            }
        }

        UpdateFade();
    }

    private void UpdateFade()
    {
        // With doFade off, the state machine and its timer never advance, so no scene change
        // happens through Hidden.
        if (!doFade)
        {
            return;
        }

        currentLevelTime += Time.deltaTime;

        switch (cameraFadeState)
        {
            case CameraState.Begin:
                // Brightness is held at zero each frame while map generation runs, so nothing
                // shows before the level exists.
                CameraFilterPack_Colors_Brightness.ChangeBrightness = 0;

                // wait until game is done generating the dungeon before waking up the screen
                if (!GameSettings.GeneratingMap)
                {
                    cameraFadeState = CameraState.FadeIn;
                }
                break;
            case CameraState.FadeIn:
                // Without a pause the fade starts at once; with a pause it waits until 2 seconds
                // have passed in this scene. Raising by 3 per second goes from 0 to 1 in about
                // 0.33 seconds.
                if (!usePause || currentLevelTime > 2f)
                {
                    CameraFilterPack_Colors_Brightness.ChangeBrightness += 3 * Time.deltaTime;
                    if (CameraFilterPack_Colors_Brightness.ChangeBrightness >= 1f)
                    {
                        // cap it
                        CameraFilterPack_Colors_Brightness.ChangeBrightness = 1;

                        // switch state - or at least notify us that we are at the top of the curve
                        cameraFadeState = CameraState.Normal;
                    }
                }

                break;
            case CameraState.Normal:
                break;
            case CameraState.FadeOut:

                // Lowering by 1.5 per second takes about 0.67 seconds from full brightness to
                // zero.
                CameraFilterPack_Colors_Brightness.ChangeBrightness -= 1.5f * Time.deltaTime;

                if (CameraFilterPack_Colors_Brightness.ChangeBrightness <= 0f)
                {
                    // cap it
                    CameraFilterPack_Colors_Brightness.ChangeBrightness = 0;

                    // switch state - or at least notify us that we are at the bottom of the curve
                    cameraFadeState = CameraState.Hidden;
                }

                break;
            case CameraState.Hidden:
                // Hidden lasts one frame before Done, so the scene load is requested only once.
                if (XBoxManager.Instance.NeedToReturnToMainMenu)
                {
                    SceneManager.LoadSceneAsync("Title");
                }
                else
                {
                    NextScene();
                }
                cameraFadeState = CameraState.Done;
                break;
            case CameraState.Done:
                break;
        }
    }

    public void StartFadeOut()
    {
        StartFadeOut(false);
    }

    public void StartFadeOut(bool pause)
    {
        // Requests during Begin, FadeIn, FadeOut, Hidden or Done are dropped, not queued.
        if (cameraFadeState != CameraState.Normal)
        {
            return;
        }

        // The integer overload of Random.Range excludes the upper bound, so the index is always
        // within the filled list.
        currentTip = UnityEngine.Random.Range(0, Tips.Count);
        usePause = pause;
        cameraFadeState = CameraState.FadeOut;
    }

    public virtual void NextScene()
    {
        // With no scene name nothing loads; the state still moves to Done and the screen stays
        // dark.
        if (!string.IsNullOrEmpty(nextScene))
        {
            SceneManager.LoadSceneAsync(nextScene);
        }
    }

    private static int top = 40;

    public virtual void OnGUI()
    {
        // Rects are rebuilt on every OnGUI call so they track the current screen size.
        tipLocation = new Rect(Screen.width / 2 - 100, Screen.height - 150, 200, 50);
        ErrorLocation = new Rect(Screen.width / 2 - 150, 350, 300, 50);

        // The tip shows only for paused transitions while the waiter camera is on, which is during
        // the dark part of the fade.
        if (usePause && MasterWaiterCamera && MasterWaiterCamera.enabled)
        {
            GUI.Label(tipLocation, Tips[currentTip], guiStyle);
        }

        // Draws at most the 60 newest log lines, newest at the bottom, moving up 15 pixels per
        // line. On a 1080-pixel screen the first line sits at y 880 and the sixtieth at -5.
        int maxCount = Mathf.Min(DebugHelper.Log.Count, 60);
        float top = (Screen.height - 200);
           
        for (int i = 0; i < maxCount; i++)
        {
            GUI.Label(new Rect(90, top, 400, 100), DebugHelper.Log[DebugHelper.Log.Count - 1 - i], this.guiStyleCenter);
            top -= 15;
        }
    }
}
