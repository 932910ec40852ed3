/*
 * Lets the player browse input types with Next and Previous, which show the controls image for the
 * browsed type, and commit one with SetNewInput. Every exit path goes through GoBackNoSound, which
 * saves PlayerManager and fades toward the Settings scene that NextScene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HelpScript : CameraFadeBehavior
{
	public AudioHelper AudioClips;
	public Image ControlsImage;
	public Sprite Keyboard;
	public Sprite KeyboardB;
	public Sprite ControllerA;
	public Sprite ControllerB;
	public Text CurrentSelection;

	private InputType showingType;

	public override void NextScene()
	{
		SceneManager.LoadSceneAsync(nextScene);
	}

	public override void Start()
	{
		base.Start();
		AudioManager.Instance.Initialize(AudioClips);
		showingType = PlayerManager.Instance.persistent.inputType;
		UpdateDisplay();
		AudioManager.Instance.PlayMusic(Music.MainMenu);
	}

	void UpdateDisplay()
	{
		switch (showingType)
		{
			case InputType.MouseKeyboardNoAim:
				ControlsImage.sprite = KeyboardB;
				break;

			case InputType.Controller:
				ControlsImage.sprite = ControllerB;
				break;

			default:
				break;
		}
		// The selection marker shows only when the browsed type is the saved one. Cursor
		// visibility follows the saved type, not the browsed one.
		CurrentSelection.enabled = showingType == PlayerManager.Instance.persistent.inputType;

		if (PlayerManager.Instance.persistent.inputType == InputType.MouseKeyboardNoAim)
		{
			Cursor.visible = true;
		}
		else
		{
			Cursor.visible = false;
		}
	}

	public void SetNewInput()
	{
		AudioManager.Instance.PlayButtonClick();
		PlayerManager.Instance.persistent.inputType = showingType;
		UpdateDisplay();
		GoBackNoSound();
	}

	public void Next()
	{
		AudioManager.Instance.PlayButtonClick();
		// Takes the integer value plus one, modulo 2, so browsing stays within the first two
		// InputType values.
		showingType = (InputType)(((int)showingType + 1) % 2);
		UpdateDisplay();
	}

	public void Previous()
	{
		AudioManager.Instance.PlayButtonClick();
		// Wraps from MouseKeyboardNoAim to Controller and otherwise steps down by one.
		if (showingType == InputType.MouseKeyboardNoAim)
		{
			showingType = InputType.Controller;
		}
		else
		{
			showingType = showingType - 1;
		}
		UpdateDisplay();
	}

	public void GoBack()
	{
		AudioManager.Instance.PlayButtonClick();
		GoBackNoSound();
	}

	public void GoBackNoSound()
	{
		PlayerManager.Instance.Save();
		nextScene = "Settings";
		StartFadeOut(false);
	}

	public override void Update()
	{
		base.Update();
		if (InputManager.Current.IsButtonDown(InputManager.ButtonType.MenuBack))
		{
			GoBackNoSound();
		}
	}
}
