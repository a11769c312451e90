/*
 * Cycles the game language through English, Spanish and Russian on each button press. It stores
 * the choice in Func, shows it on the label, then asks every language-aware text and the mission
 * text to refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageCTL : MonoBehaviour
{
	private List<SystemLanguage> systemLanguages = new List<SystemLanguage>
	{
		SystemLanguage.English,
		SystemLanguage.Spanish,
		SystemLanguage.Russian
	};

	[SerializeField]
	private UILabel _TxtLanguageChange;

	private void Start()
	{
		_TxtLanguageChange.text = Func._instance.Language;
	}

	public void ChangeLanguage()
	{
		MainMenuCTL._instance.ClickButton();
		// A stored language not in the list leaves num at 0, so the next choice is Spanish.
		int num = 0;
		foreach (SystemLanguage systemLanguage in systemLanguages)
		{
			if (systemLanguage.ToString() == Func._instance.Language)
			{
				num = systemLanguages.IndexOf(systemLanguage);
				break;
			}
		}
		// The index wraps: Russian at index 2 becomes 3, which resets to 0 for English.
		num++;
		if (num >= systemLanguages.Count)
		{
			num = 0;
		}
		GameLanguage._gameTexts = null;
		Func._instance.Language = systemLanguages[num].ToString();
		_TxtLanguageChange.text = systemLanguages[num].ToString();
		UITextLanguageUpdate[] array = Object.FindObjectsOfType<UITextLanguageUpdate>();
		foreach (UITextLanguageUpdate uITextLanguageUpdate in array)
		{
			uITextLanguageUpdate.ChangeLanguage();
		}
		MissionSet._instance.SetTextLanguagleMission();
	}
}
