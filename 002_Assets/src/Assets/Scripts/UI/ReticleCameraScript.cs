/*
 * Runs the menu for choosing the aiming reticle and its colour. Start hides reticles that are not
 * unlocked, moves the selection marker to the saved reticle and tints all reticles with the saved
 * colour. Picking a reticle or colour writes the choice to persistent data and retints the
 * reticles. In MouseKeyboardNoAim input mode it also rebuilds the mouse cursor from the tinted
 * reticle sprite. Back saves and fades out, and NextScene loads the Stats scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ReticleCameraScript : CameraFadeBehavior 
{
	public System.Collections.Generic.List<Image> Reticles;
    public System.Collections.Generic.List<Image> Colors;
    public System.Collections.Generic.List<Sprite> ReticleImages;
    public Transform selectionImage;
	private int lastColor = -1;	// -1: the saved color, until one is chosen
    private Texture2D cursorTexture;
	
	public override void Start()
	{
        base.Start();
        for (int i = 0; i < Reticles.Count; ++i)
		{
			// UnlockedReticle is indexed in the same order as the Reticles list.
			if (!PlayerManager.Instance.persistent.UnlockedReticle[i])
			{
				Reticles[i].gameObject.SetActive(false);
			}	
		}
		
		selectionImage.position = Reticles[PlayerManager.Instance.persistent.CurrentReticle].gameObject.transform.position;
		
		Color c = new Color(PlayerManager.Instance.persistent.ReticleColorR, PlayerManager.Instance.persistent.ReticleColorG,
			PlayerManager.Instance.persistent.ReticleColorB);
			
		foreach (Image i in Reticles)
        {
            i.color = c;
        }
	}

    public void SetMouseCursor()
    {
        Sprite currentSprite = ReticleImages[PlayerManager.Instance.persistent.CurrentReticle];
        // Reads only the sprite's region of its texture, which must be readable; each pixel is
        // then multiplied by the reticle colour.
        Color[] pix = currentSprite.texture.GetPixels((int)currentSprite.textureRect.x,
                                                               (int)currentSprite.textureRect.y,
                                                               (int)currentSprite.textureRect.width,
                                                               (int)currentSprite.textureRect.height);

        Color c = new Color(PlayerManager.Instance.persistent.ReticleColorR,
                            PlayerManager.Instance.persistent.ReticleColorG,
                            PlayerManager.Instance.persistent.ReticleColorB);

        for (int i = 0; i < pix.Length; ++i)
        {
            pix[i] *= c;
        }

        Texture2D tex = new Texture2D((int)currentSprite.textureRect.width,
                                      (int)currentSprite.textureRect.height);
        tex.SetPixels(pix);
        tex.Apply();

        // The tinted pixels are copied into the bottom-left of a cleared 64 x 64 texture, with the
        // cursor hotspot at its centre.
        Texture2D paddedTexture = new Texture2D(64, 64);
        for (int i = 0; i < 64; ++i)
        {
            for (int h = 0; h < 64; ++h)
            {
                paddedTexture.SetPixel(i, h, Color.clear);
            }
        }
        for (int i = 0; i < (int)currentSprite.textureRect.width; ++i)
        {
            for (int h = 0; h < (int)currentSprite.textureRect.height; ++h)
            {
                paddedTexture.SetPixel(i, h, tex.GetPixel(i, h));
            }
        }
        paddedTexture.Apply();
        Destroy(tex);

        Cursor.SetCursor(paddedTexture, new Vector2(32, 32), CursorMode.Auto);
        // The previous cursor texture is destroyed only after the new one is set, so the cursor
        // never refers to a destroyed texture.
        Destroy(cursorTexture);
        cursorTexture = paddedTexture;
    }

    public void SelectReticle(int i)
	{
		AudioManager.Instance.PlayButtonClick();
		PlayerManager.Instance.persistent.CurrentReticle = i;
		selectionImage.position = Reticles[PlayerManager.Instance.persistent.CurrentReticle].gameObject.transform.position;
        if (PlayerManager.Instance.persistent.inputType == InputType.MouseKeyboardNoAim)
        {
            SetMouseCursor();
        }
		// Reapplies the last chosen colour, or the saved one if none was chosen, which also
		// rebuilds the cursor for the new reticle shape.
		SelectColorIntenal(lastColor);
	}
	
	public void SelectColor(int i)
	{
		AudioManager.Instance.PlayButtonClick();
		SelectColorIntenal(i);
	}
	
	public void SelectColorIntenal(int i)
	{
		lastColor = i;
		
		Color c = new Color(PlayerManager.Instance.persistent.ReticleColorR, PlayerManager.Instance.persistent.ReticleColorG,
			PlayerManager.Instance.persistent.ReticleColorB);
		
		// Any value outside 0 to 5, such as the initial -1, falls through and keeps the saved
		// colour. Case 2, for example, sets green to 188 / 255, about 0.74.
		switch (i)
		{
		case 0:
			c = new Color(1.0f, 0.00f, 0.0f);
			break;
			
		case 1:
			c = new Color(0.0f, 1.00f, 0.0f);
			break;
			
		case 2:
			c = new Color(0, 188 / 255.0f, 1);
			break;
			
		case 3:
			c = new Color(150 / 255.0f, 0, 1);
			break;
			
		case 4:
			c = new Color(1, 0, 227 / 255.0f);
			break;
			
		case 5:
			c = new Color(1, 136.0f / 255.0f, 0);
			break;
		}
		
		PlayerManager.Instance.persistent.ReticleColorR = c.r;
		PlayerManager.Instance.persistent.ReticleColorG = c.g;
		PlayerManager.Instance.persistent.ReticleColorB = c.b;
		
		foreach (Image i2 in Reticles)
        {
            i2.color = c;
        }

        if (PlayerManager.Instance.persistent.inputType == InputType.MouseKeyboardNoAim)
        {
            SetMouseCursor();
        }
    }

    public void Back()
    {
        AudioManager.Instance.PlayButtonClick();
        PlayerManager.Instance.Save();
        StartFadeOut(false);
    }
	
	public override void Update()
	{
        base.Update();

        // Reapplies the current colour every frame. Each call writes it to persistent data and, in
        // MouseKeyboardNoAim mode, rebuilds the cursor.
        SelectColorIntenal(lastColor);

        if (InputManager.Current.IsButtonDown(InputManager.ButtonType.MenuBack))
        {
            Back();
        }
	}

    public override void NextScene()
    {
        SceneManager.LoadSceneAsync("Stats");
    }
}
