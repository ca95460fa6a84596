/*
 * On each enable, turns best-fit text resizing off for Simplified Chinese, Korean and Japanese and
 * on for every other language.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableBestFitForAsianLanguage : MonoBehaviour
{
	private Text Text;

	void Awake()
	{
		Text = GetComponent<Text>();
	}

	private void OnEnable()
	{
		bool allowResize = true;
		switch (I2.Loc.LocalizationManager.CurrentLanguage)
		{
			case "Chinese (Simplified)":
			case "Korean":
			case "Japanese":
				allowResize = false;
				break;
		}

		Text.resizeTextForBestFit = allowResize;
	}
}
