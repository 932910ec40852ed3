using UnityEngine;
using UnityEngine.UI;

// One on-screen text beside an object, owned by the id that last showed it
public class TextPanelScript : MonoBehaviour
{
	public Text panelText;

	bool showing;
	int shownId;

	public void ShowText(string text, Vector3 pos, bool show, int id, bool changeText)
	{
		if (!show)
		{
			// only the id that shows the panel clears it
			if (showing && id == shownId)
			{
				showing = false;
				gameObject.SetActive(false);
			}
			return;
		}
		// the text is kept while the same id shows it, unless changeText
		if (!showing || id != shownId || changeText)
		{
			panelText.text = text;
		}
		showing = true;
		shownId = id;
		gameObject.SetActive(true);
		transform.position = Camera.main.WorldToScreenPoint(pos);
	}
}
