// Texts asked for by key; they live in Strings with the others
public class StringManager
{
    static StringManager instance;

    public static StringManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new StringManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Returns the control hint that matches the current input type for the two known keys; any
    /// other key comes back unchanged.
    /// </summary>
    public string GetString(string key)
    {
        // The input type is read on every call, so switching between controller and keyboard
        // changes the very next text returned.
        bool controller = PlayerManager.Instance.persistent.inputType == InputType.Controller;
        switch (key)
        {
            case "change_ammo_controls":
                return controller ? Strings.ChangeAmmoController : Strings.ChangeAmmoKeyboard;
            case "change_bomb_controls":
                return controller ? Strings.ChangeBombController : Strings.ChangeBombKeyboard;
        }
        return key;
    }
}
