/*
 * Runs the pause menu. On Start it saves, focuses the first button for controller input and shows
 * the level seed. While the fade state is Normal, every frame holds the time scale at 0 and
 * resumes on the back input. Resume and Menu both restore a time scale of 1 before hiding the menu
 * or returning to Title.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class PauseUIScript : MonoBehaviour {
	public Button firstSelectedObject;
	public Text SeedText;

    public void Start()
    {
        PlayerManager.Instance.Save();

        if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
        {
            EventSystem.current.SetSelectedGameObject(firstSelectedObject.gameObject);
			firstSelectedObject.gameObject.GetComponent<ButtonInteractionScript>().OnSelect(null);
        }

        // Level 0 and the tutorial show no seed; otherwise the saved seed for the current level is
        // printed as eight hex digits, for example 255 becomes 000000FF.
        if(PlayerManager.Instance.CurrentLevel > 0 && PlayerManager.Instance.Mode != GameMode.Tutorial) {
            SeedText.text = Strings.Seed + LevelManager.Instance.savedSeeds[PlayerManager.Instance.CurrentLevel].ToString("X8");
        } else {
            SeedText.text = string.Empty;
        }
    }

	public void Update ()
	{
		if(LevelManager.Instance.FadeBehavior.State() == CameraState.Normal) {
			Time.timeScale = 0f;


			if (InputManager.Current.IsButtonDown(InputManager.ButtonType.MenuBack)) {
				Resume();
			}
		}
	}

	public void Resume() {   
		XBoxManager.Instance.CheckIfUserChanged();
		Time.timeScale = 1f;
        gameObject.SetActive(false);
    }

    public void Quit() {
        Application.Quit();
    }

    public void Menu() {
        Time.timeScale = 1f;
        PlayerManager.Instance.ShipPrefab = null;
        PlayerManager.Instance.Initialize(false, false);
        LevelManager.Instance.FadeBehavior.GotoScene(false, "Title");
    }
}
