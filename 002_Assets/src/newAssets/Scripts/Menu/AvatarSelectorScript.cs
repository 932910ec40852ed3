/*
 * Avatar picker screen. Start shows the gamer picture only when one exists and hides each avatar
 * not yet unlocked. It then places the selection marker on the saved choice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class AvatarSelectorScript : CameraFadeBehavior {
	public Transform selectionImage;
	public List<GameObject> Avatars;
	public RawImage GamersPic;
	
	public override void Start()
	{
		base.Start();
		if(XBoxManager.Instance.gamerPic == null)
		{
			GamersPic.gameObject.SetActive(false);
		}
		else
		{
			GamersPic.gameObject.SetActive(true);
			GamersPic.texture = XBoxManager.Instance.gamerPic;
		}
		for(int i = 0; i < Avatars.Count; i ++)
		{
			// Avatars and UnlockedAvatar are matched by index, so the persistent list needs at
			// least as many entries as Avatars.
			if(PlayerManager.Instance.persistent.UnlockedAvatar[i] == false)
		    {
		        Avatars[i].gameObject.SetActive(false);
		    }
		}
		
		// A negative CurrentAvatar means the gamer picture is the selection.
		if(PlayerManager.Instance.persistent.CurrentAvatar >= 0)
		{
			selectionImage.position = Avatars[PlayerManager.Instance.persistent.CurrentAvatar].gameObject.transform.position;
		}
		else
		{
			selectionImage.position = GamersPic.gameObject.transform.position;	
		}
	}
	
	/// <summary>
	/// A negative i selects the gamer picture.
	/// </summary>
	public void AvatarSelected(int i)
	{
		AudioManager.Instance.PlayButtonClick();
		PlayerManager.Instance.persistent.CurrentAvatar = i;
		if(PlayerManager.Instance.persistent.CurrentAvatar >= 0)
		{
			selectionImage.position = Avatars[PlayerManager.Instance.persistent.CurrentAvatar].gameObject.transform.position;
		}
		else
		{
			selectionImage.position = GamersPic.gameObject.transform.position;	
		}
	}
	
	public override void Update ()
	{
        base.Update();
		if(InputManager.Current.IsButtonDown(InputManager.ButtonType.MenuBack))
        {
           Back();
        }
	}
	
	public void Back()
	{
		AudioManager.Instance.PlayButtonClick();
		// Saves before the fade-out begins, so the choice is stored even though the scene is about
		// to change.
		PlayerManager.Instance.Save();
		StartFadeOut(false);		
	}
	
	public override void NextScene()
	{
		// Loads the Stats scene asynchronously.
		SceneManager.LoadSceneAsync("Stats");	
	}
}
