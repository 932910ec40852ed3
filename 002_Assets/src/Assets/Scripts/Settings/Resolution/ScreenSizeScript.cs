/*
 * Arrow keys set a panel's size each frame: Down shrinks both sides by 40 per press, at most ten
 * presses (880x320), and Up grows it back toward 1280x720.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenSizeScript : MonoBehaviour
{
    public Image panel;
    int offset;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (offset > 0)
                offset -= 10;
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            if (offset < 100)
                offset += 10;
        }
        panel.rectTransform.sizeDelta = new Vector2(1280 - (4 * offset), 720 - (4 * offset));
    }

    public void Done()
    {
    }
}
