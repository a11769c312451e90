using SimpleJSON;
using UnityEngine;

public class GameLanguage
{
	// Cleared by LanguageCTL.ChangeLanguage so that the next read loads the new language.
	public static GameLanguage _gameTexts;

	private JSONNode _Texts;

	public static GameLanguage gameTexts
	{
		get
		{
			if (_gameTexts == null)
			{
				_gameTexts = new GameLanguage(Func._instance.Language);
			}
			return _gameTexts;
		}
	}

	private GameLanguage(string language)
	{
		TextAsset textAsset = Resources.Load("Language/" + language) as TextAsset;
		_Texts = JSONNode.Parse(textAsset.text);
	}

	/// <summary>
	/// The text for id, or id itself where there is none (so "" gives "").
	/// </summary>
	public string getText(string id)
	{
		string text = _Texts[id].Value;
		return (text == string.Empty) ? id : text;
	}
}
