using UnityEngine;
using UnityEngine.UI;

public class ColoredProgressBar : MonoBehaviour
{
	public Image bar;

	// percent 0..100: the bar grows from its pivot and turns from red to green
	public void setProgress(int percent)
	{
		// 50 gives half width and hue 1/6 (yellow); 0 is red at hue 0, 100 is green at hue 1/3.
		float p = percent / 100f;
		bar.transform.localScale = new Vector3(p, 1f, 1f);
		bar.color = Color.HSVToRGB(p / 3f, 1f, 1f);
	}
}
