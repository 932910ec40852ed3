// The game's layer over Xbox Live, which this PC build does not have: it reports a PC player, and the Xbox-only calls have nothing to do.
using UnityEngine;

public class XBoxManager
{
    static XBoxManager instance;

    public static XBoxManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new XBoxManager();
            }
            return instance;
        }
    }

    public MenuState XboxMainMenuState = MenuState.Pc;
    public bool XboxControllerIsConnected = true;
    public bool XboxGuest = false;
    public bool NeedToReturnToMainMenu = false;
    public int ServerInteraction = 0;
    public string XboxUser = string.Empty;
    public Texture2D gamerPic = null;

    public bool AmConstrained()
    {
        return false;
    }

    public void Initialize() { }
    public void Update() { }
    public void MainMenu_Update(MainMenuCameraScript menu) { }
    public void CheckIfUserChanged() { }
    public void Vibrate(VibrationStrength strength) { }
}
