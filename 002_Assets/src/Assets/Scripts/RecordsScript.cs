/*
 * Menu scene that lists the unlocked records. Start shows one button per unlocked slot, hides the
 * no-records message if any record is unlocked, and selects the first record automatically.
 * ShowRecord fills the text panel for a given index. The back input starts the fade-out inherited
 * from CameraFadeBehavior, and NextScene loads the Stats scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RecordsScript : CameraFadeBehavior
{
    public List<GameObject> Buttons;
    public Text RecordText;
    public Text NoRecords;

    public override void NextScene()
    {
        SceneManager.LoadSceneAsync("Stats");
    }

    public override void Start()
    {
        base.Start();

        // Both Buttons and UnlockedRecords must hold at least 10 entries, since indices 0 to 9 are
        // read without any check.
        for (int i = 0; i < 10; ++i)
        {
            Buttons[i].SetActive(PlayerManager.Instance.persistent.UnlockedRecords[i]);

            if (PlayerManager.Instance.persistent.UnlockedRecords[i])
            {
                NoRecords.gameObject.SetActive(false);
            }
        }

        if (PlayerManager.Instance.persistent.UnlockedRecords[0])
        {
            // Invoking the click runs the button's listeners, so record 0's text appears without
            // any player input.
            Buttons[0].GetComponent<Button>().onClick.Invoke();
        }
    }

    public void ShowRecord(int i)
    {
        AudioManager.Instance.PlayButtonClick();

        // An index outside 0 to 9 still plays the click sound but leaves the text unchanged.
        switch(i)
        {
            case 0:
                RecordText.text = Strings.Record1;
                break;
            case 1:
                RecordText.text = Strings.Record2;
                break;
            case 2:
                RecordText.text = Strings.Record3;
                break;
            case 3:
                RecordText.text = Strings.Record4;
                break;
            case 4:
                RecordText.text = Strings.Record5;
                break;
            case 5:
                RecordText.text = Strings.Record6;
                break;
            case 6:
                RecordText.text = Strings.Record7;
                break;
            case 7:
                RecordText.text = Strings.Record8;
                break;
            case 8:
                RecordText.text = Strings.Record9;
                break;
            case 9:
                RecordText.text = Strings.Record10;
                break;
        }
    }

    public override void Update()
    {
        base.Update();

        if (InputManager.Current.IsButtonDown(InputManager.ButtonType.MenuBack))
        {
            Back();
        }
    }

    public void Back()
    {
        AudioManager.Instance.PlayButtonClick();
        StartFadeOut(false);
    }
}
