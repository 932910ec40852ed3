/*
 * Shows the player's current bonuses as images and descriptions, newest first, each time the
 * object starts or is enabled. It also offers actions to quit the application, or to reset the
 * player and load the Title scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewUIScript : MonoBehaviour
{
    public List<Image> PickupImages;
    public List<Text> PickupDescriptions;

    public void Start()
    {
        ClearPowerupImages();

        UpdatePowerupImages();
    }

    public void OnEnable()
    {
        ClearPowerupImages();

        UpdatePowerupImages();
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void Menu()
    {
        // clear player prefab
        PlayerManager.Instance.ShipPrefab = null;

        // clear player
        PlayerManager.Instance.Initialize(false, false);

        LevelManager.Instance.FadeBehavior.GotoScene(false, "Title");
    }

    public void ClearPowerupImages()
    {
        foreach (Image i in PickupImages)
        {
            i.sprite = null;
            i.color = new Color(0, 0, 0, 0);
        }
    }

    public void UpdatePowerupImages()
    {
        // reverse loop to add most recent bonuses
        int index = 0;

        // Walks CurrentBonuses2 from the end so the newest bonus lands in image 0. Bonuses beyond
        // the number of images are skipped.
        for (int i = PlayerManager.Instance.CurrentBonuses2.Count - 1; i >= 0; i--)
        {
            if (index < PickupImages.Count)
            {
                // The sprite is loaded from Resources by the bonus value's name, and the
                // description is looked up by its integer value.
                string spritePath = "Pickups/" + PlayerManager.Instance.CurrentBonuses2[i].ToString();
                PickupImages[index].sprite = Resources.Load<Sprite>(spritePath);
                PickupImages[index].color = UnityEngine.Color.white;
                PickupDescriptions[index].text = PlayerManager.Instance.BonusListDescriptions2[(int)PlayerManager.Instance.CurrentBonuses2[i]];

                index++;
            }
        }
    }
}
