/*
 * Rebuilds the upgrade panel each time the object starts or is enabled. ClearPowerupImages hides
 * every image, then UpdatePowerupImages shows one image and description for each used upgrade
 * slot, highest slot index first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeViewUIScript : MonoBehaviour
{
    public List<Image> PickupImages;
    public List<Text> PickupDescriptions;
	public List<Sprite> OriginalImages;
		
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
		if (PlayerManager.Instance.UpgradeSlotUsed==null)
		{
			// A missing array is replaced with zeros, so no upgrade is shown.
			PlayerManager.Instance.UpgradeSlotUsed=new int[24];
		}

        int index = 0;

		int total=PlayerManager.Instance.UpgradeSlotUsed.Length;
		// Example: if slots 2 and 5 are used, image 0 shows slot 5 and image 1 shows slot 2. There
		// is no bound check, so PickupImages and PickupDescriptions need one entry per used slot.
		for (int i = total-1; i >= 0; i--)
        {
			if (PlayerManager.Instance.UpgradeSlotUsed[i]>0)
			{
                PickupImages[index].sprite = OriginalImages[i];
                PickupImages[index].SetNativeSize();
                PickupImages[index].color = UnityEngine.Color.white;
                PickupDescriptions[index].text = PlayerManager.Instance.UpgradeFullDescriptions[i];

                index++;
            }
        }
    }
}
