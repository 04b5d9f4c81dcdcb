/*
 * Fills a player info panel on start with the game data player's name, age, country flag and match
 * fitness, all read through GameStateManager. The flag sprite is loaded from Resources by country
 * name.
 */
using System;
using System.Xml.Schema;
using UnityEngine;
using UnityEngine.UI;

public class playerInfoManager : MonoBehaviour {
	public GameObject playerNameText;
	public GameObject playerAgeText;
	public GameObject matchFitText;
	public GameObject flagImage;

	void Start () {
		playerNameText.GetComponent<Text>().text = LanguageManager.instance.formatString(
												GameStateManager.instance.getGameData().Player.PlayerName);
		playerAgeText.GetComponent<Text>().text = LanguageManager.instance.formatString("{0}", 
										GameStateManager.instance.getGameData().Player.PlayerAge.ToString());
	
        Sprite flagSprite = Resources.Load<Sprite>("Sprites/Flags/" + GameStateManager.instance.getGameData().Player.PlayerCountry);
        if(flagSprite != null)
        {
            flagImage.GetComponent<Image>().sprite = flagSprite;
        }
        else
        {
            // When no flag sprite exists for the country, the image is made fully transparent
            // instead of being shown empty.
            flagImage.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }
        updateMatchFitness();
	}

	/// <summary>
	/// Public so the fitness line can be refreshed later. Unfit players turn the text red, but
	/// nothing here ever sets the colour back.
	/// </summary>
	public void updateMatchFitness()
	{
		bool isPlayerFit = false;
		matchFitText.GetComponent<Text>().text = LanguageManager.instance.formatString(
		                                                                               UtilsGeneral.playerMatchFitText(out isPlayerFit));
		if (!isPlayerFit)
			matchFitText.GetComponent<Text>().color = new Color(1F, 0, 0);
	}
}
