/*
 * Highlights the saved language among the child buttons on start; picking a language saves it,
 * reloads the Settings scene and marks it as changed.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class LanguageSettings : MonoBehaviour {

	private string currentSelectedLanguage;

	/// <summary>
	/// A child matches when its first child's name equals the current language string; that button
	/// is then selected.
	/// </summary>
	private void highlightSelection(){
		foreach (Transform languageOption in this.transform)
		{
			if(String.Equals(currentSelectedLanguage, languageOption.GetChild(0).name))
			{
				languageOption.GetChild(0).GetComponent<UnityEngine.UI.Button>().Select();
			}
		}
	}

	void Start () {
		//load the saved language
		currentSelectedLanguage = GameStateManager.instance.getGameData().getCurrentLanguage();
		highlightSelection ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void changeLanguage(){
		GameStateManager.instance.getGameData().setCurrentLanguage(currentSelectedLanguage);
		GameStateManager.instance.saveGameState();
        GCSceneManager.switchSceneStatic ("Settings");
	}

	/// <summary>
	/// isLanguageChanged is set after changeLanguage has saved the game state and requested the
	/// scene switch, so that save does not include the flag.
	/// </summary>
	public void changeSelection(string language){

		currentSelectedLanguage = language;
		changeLanguage ();
		GameStateManager.instance.getGameData ().isLanguageChanged = true;
	}

	private void initLanguage(){
		
	}
}
