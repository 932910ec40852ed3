/*
 * Marks the game 100% complete and saves on start, then fades out when MenuBack is pressed;
 * NextScene loads the Title scene.
 */
using UnityEngine.SceneManagement;

public class GameOverScript : CameraFadeBehavior {

	public AudioHelper AudioClips;

	public override void NextScene()
	{
		SceneManager.LoadSceneAsync ("Title");
	}

	public override void Start ()
	{
		base.Start();
		AudioManager.Instance.Initialize(AudioClips);
		PlayerManager.Instance.persistent.GameCompletion = 100.0f;
		PlayerManager.Instance.Save ();
	}

	public void ReturnToMainMenu ()
	{
		StartFadeOut (false);
	}

	public override void Update ()
	{
		base.Update ();
		if (InputManager.Current.IsButtonDown(InputManager.ButtonType.MenuBack) ) {
			ReturnToMainMenu ();
		}
	}
}
