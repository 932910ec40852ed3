/*
 * A pause popup describing one ammo type. Initialize fills the name, damage rating, notes, sprite
 * and control hint from the FireType in the event args. Once the camera fade reports Normal,
 * Update freezes time every frame, and on MenuBack it calls Resume. Resume restores time scale 1,
 * shows tags again and hides the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NewAmmoScript : MonoBehaviour
{
    public GameObject firstSelectedObject;
    public List<Sprite> Images;
    public Text nameText;
    public Text damageText;
    public Text notesText;
    public Text controlsText;
    public Image AmmoImage;

    // Use this for initialization
    public void Start()
    {
        if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
        {
            // Giving the event system a selected object lets a controller navigate the buttons at
            // once; other input types get no preselection.
            EventSystem.current.SetSelectedGameObject(firstSelectedObject);
        }
    }

    public void Initialize(AmmoEventArgs e)
    {
        nameText.text = GetAmmoName(e.Type);
        damageText.text = GetAmmoDamage(e.Type);
        notesText.text = GetAmmoNotes(e.Type);

        // Images is indexed by the enum value, so it must follow FireType order; a value outside
        // the list leaves the current sprite unchanged.
        int i = (int)e.Type;
        if (i >= 0 && i < Images.Count)
        {
            AmmoImage.sprite = Images [(int)(e.Type)];
        }

        // The bomb (PlayerExplosion) gets its own control hint; every other type shares the
        // ammo-change hint.
        if (e.Type == FireType.PlayerExplosion)
        {
            controlsText.text = StringManager.Instance.GetString("change_bomb_controls");
        } else
        {
            controlsText.text = StringManager.Instance.GetString("change_ammo_controls");
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (LevelManager.Instance.FadeBehavior.State() == CameraState.Normal)
        {
            // Time stops only after the fade reaches Normal, and it is set again each frame until
            // Resume puts it back to 1.
            Time.timeScale = 0;

            if (InputManager.Current.IsButtonDown(InputManager.ButtonType.MenuBack))
            {
                Resume();
            }
        }
    }

    public void Resume()
    {
        PlayerManager.Instance.HideTags = false;
        Time.timeScale = 1;
        gameObject.SetActive(false);
    }

    #region Private Methods
    private string GetAmmoName(FireType ft)
    {
        switch (ft)
        {
            case FireType.Basic:
                return Strings.Basic;
            case FireType.Smart:
                return Strings.Smart;
            case FireType.Shielded:
                return Strings.Shielded;
            case FireType.Grenade:
                return Strings.Grenade;
            case FireType.Plasma:
                return Strings.Plasma;
            case FireType.FireBall:
                return Strings.Fireball;
            case FireType.Slug:
                return Strings.Slug;
            case FireType.Scatter:
                return Strings.Scatter;
            case FireType.Lightning:
                return Strings.Lightning;
            case FireType.Shotgun:
                return Strings.Shotgun;
            case FireType.StickyGrenade:
                return Strings.StickyGrenade;
            case FireType.Uranium:
                return Strings.Uranium;
            case FireType.PlayerExplosion:
                return Strings.Bomb;
            default:
                return string.Empty;
        }
    }

    public string GetAmmoNotes(FireType ft)
    {
        // Indexes AmmoDescriptions by the enum value, so it needs an entry at that position for
        // every FireType passed in.
        return PlayerManager.Instance.AmmoDescriptions [(int)ft];
    }

    private string GetAmmoDamage(FireType ft)
    {
        // Sorts types into four coarse ratings shown as fixed text; any type not listed gets an
        // empty string.
        switch (ft)
        {
            case FireType.Basic:
            case FireType.Smart:
            case FireType.Shielded:
            case FireType.Plasma:
            case FireType.FireBall:
                return "Low";
            case FireType.Grenade:
            case FireType.Slug:
            case FireType.Scatter:
            case FireType.Shotgun:
            case FireType.StickyGrenade:
                return "Medium";
            case FireType.Lightning:
            case FireType.Uranium:
                return "High";
            case FireType.PlayerExplosion:
                return "Variable";
            default:
                return string.Empty;
        }
    }
    #endregion
}
