/*
 * Puts the text looked up by textID on the attached UILabel, and ChangeLanguage rebuilds it with
 * _Them joined before or after.
 */
using UnityEngine;

public class UITextLanguageUpdate : MonoBehaviour
{
	public string textID;

	private UILabel _Text;

	private bool Truoc;

	private string _Them = string.Empty;

	private void Start()
	{
		_Text = GetComponent<UILabel>();
		// Without a UILabel, _Text stays null and later calls change nothing.
		if (!(_Text != null))
		{
			return;
		}
		_Text.text = GameLanguage.gameTexts.getText(textID);
	}

	public void ChangeLanguage()
	{
		if (!(_Text == null))
		{
			// With Truoc true, _Them comes first; otherwise it is appended.
			if (Truoc)
			{
				_Text.text = _Them + GameLanguage.gameTexts.getText(textID);
			}
			else
			{
				_Text.text = GameLanguage.gameTexts.getText(textID) + _Them;
			}
		}
	}

	public void SetStringThem(string stringthem, bool truoc)
	{
		_Them = stringthem;
		Truoc = truoc;
		ChangeLanguage();
	}
}
