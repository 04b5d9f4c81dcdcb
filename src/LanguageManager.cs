using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

/// <summary>
/// Persistent singleton that formats the game's texts and translates them through the current
/// language's dictionary (Resources/Languages/&lt;language&gt;, a JSON object of text to translation)
/// when one exists; without one texts stay unchanged.
/// </summary>
public class LanguageManager : MonoBehaviour {

	public static LanguageManager instance { get; private set; }

	private string loadedLanguage;
	private Dictionary<string, string> languageDictionary;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// The dictionary of the current language, or null when it has none.
	/// </summary>
	public Dictionary<string, string> GetLanguage() {
		string language = GameStateManager.instance.getGameData().getCurrentLanguage();
		if (language != loadedLanguage) {
			loadedLanguage = language;
			TextAsset file = Resources.Load("Languages/" + language) as TextAsset;
			languageDictionary = file == null ? null : JsonConvert.DeserializeObject<Dictionary<string, string>>(file.text);
		}
		return languageDictionary;
	}

	public string formatString(string format, params string[] args) {
		Dictionary<string, string> dictionary = GetLanguage();
		if (dictionary != null && dictionary.ContainsKey(format)) {
			format = dictionary[format];
		}
		return args.Length == 0 ? format : string.Format(format, args);
	}

	public void setLanguageOfAllTextChildrenForGivenObject(GameObject go) {
		Dictionary<string, string> dictionary = GetLanguage();
		if (dictionary == null) {
			return;
		}
		foreach (Text text in go.GetComponentsInChildren<Text>(true)) {
			if (dictionary.ContainsKey(text.text)) {
				text.text = dictionary[text.text];
			}
		}
	}
}
