/*
 * Plays a cut scene with its audio at the saved master volume and reveals a skip button after two
 * seconds. It fades out either through that button or automatically after AutoSkipLength seconds;
 * NextScene records NextSceneName in PlayerManager and loads it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CutSceneScript : CameraFadeBehavior {

	public AudioSource AudioSource;
	public string NextSceneName;
	public GameObject Button;
	public int AutoSkipLength = 25;

	private bool wasShown;
	private float age;

	public override void Start ()
	{
		base.Start ();
		// Auto-skip: StartFadeOut is invoked by name after AutoSkipLength seconds, even if the
		// button is never pressed.
		Invoke ("StartFadeOut", AutoSkipLength);
		if (Button)
		{
			Button.SetActive (false);
		}
		AudioSource.volume = PlayerManager.Instance.persistent.MasterVolume;
	}

	public override void Update ()
	{
		base.Update ();

		age += Time.deltaTime;
		if (!wasShown && age > 2.0f)
		{
			wasShown = true;
			if (Button)
			{
				Button.SetActive (true);
				if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
				{
					ButtonInteractionScript bis = Button.GetComponent<ButtonInteractionScript>();
					if (bis)
						bis.OnSelect(null);
				}
			}
		}
	}

	public override void NextScene()
	{
		if (Button)
		{
			Button.SetActive(false);
		}
		PlayerManager.Instance.SceneName = NextSceneName;

		SceneManager.LoadSceneAsync (NextSceneName);	
	}

	public void Next()
	{
		AudioSource.Stop ();
		AudioManager.Instance.PlayButtonClick ();
		StartFadeOut (true);
	}
}
