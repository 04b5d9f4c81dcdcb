using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DarkTonic.MasterAudio;

/// <summary> 
/// Career scene controller: Used to handle career button controls, 
/// </summary>
public class CareerSceneController : MonoBehaviour {

	/// <summary>String for Load Career Button</summary>
	private const string loadCareerText = "LOAD CAREER";
	/// <summary>String for new Career Button</summary>
	private const string newCareerText = "NEW CAREER";

	/// <summary>Carrer button 1 - new/load</summary>
	public GameObject careerButton1;
	/// <summary>Carrer button 2 - new/load</summary>
	public GameObject careerButton2;
	/// <summary>Carrer button 3 - new/load</summary>
	public GameObject careerButton3;
	/// <summary>Suspend 1/hang boot</summary>
	public GameObject suspendButton1;
	/// <summary>Suspend 2/hang boot</summary>
	public GameObject suspendButton2;
	/// <summary>Suspend 3/hang boot</summary>
	public GameObject suspendButton3;
	/// <summary>Icon sprite - new</summary>
	public Sprite newCareerImage;
	/// <summary>Icon sprite - load</summary>
	public Sprite loadCareerImage;

	private void Awake() 
	{
		LoggingUtils.LogTime("CAREER SCENE CONTROLLER");
	}

	// Use this for initialization
	private void Start () 
	{

		// Music starts before any checks, because the scene may switch straight to UserInfoScreen.
		MasterAudio.TriggerPlaylistClip ("main_music");

		// The calendar is refreshed before choosing a deal so resetShowNewDeal sees this launch's
		// entries.
		resetDealCalendar ();
		resetShowNewDeal ();

		List<Player> availablePlayers = Player.loadAllActivePlayers();
		foreach(Player player in availablePlayers)
		{
			// Players without achievement 1 are treated as incomplete careers and removed along
			// with their data before the slots are filled.
			if(PlayerAchievement.loadPlayerAchievement(1,player.PlayerId)==null)
			{
				Player.deletePlayerCascading(player.PlayerId);
			}
		}
		// Reloaded so the slot count does not include players just deleted.
		availablePlayers = Player.loadAllActivePlayers ();
		Debug.Log ("Launch count is " + GameStateManager.instance.getGameData ().getLaunchCount ());
		Debug.Log ("Player count is " + availablePlayers.Count);

		// Check for first launch
		if (GameStateManager.instance.getGameData ().getLaunchCount () == 1 || availablePlayers.Count == 0) {
			LoggingUtils.LogTime ("LAUNCHING UserInfoScreen");
			GCSceneManager.switchSceneStatic ("UserInfoScreen");
		} else {

			// Only the first two players fill slots, looked up by scene names CareerText1/2,
			// CareerButton1/2 and SuspendButton1/2.
			for(int i=0;i<2;i++)
			{
				GameObject careerText = GameObject.Find("CareerText"+(i+1));
				GameObject careerButton = GameObject.Find("CareerButton"+(i+1));
				GameObject suspendButton = GameObject.Find("SuspendButton"+(i+1));
				
				// Create new
				if((i) >= availablePlayers.Count || availablePlayers[i]==null)
				{
					careerText.GetComponent<Text>().text = LanguageManager.instance.formatString ("Save Slot {0}", (i+1).ToString());
					careerButton.transform.FindChild("Icon").GetComponent<Image>().sprite = newCareerImage;
					careerButton.transform.FindChild("Text").GetComponent<Text>().text = LanguageManager.instance.formatString(newCareerText);
					// An empty slot cannot be deleted, so its suspend button is disabled; the
					// career button keeps the playerId set on the prefab.
					suspendButton.GetComponent<Button>().interactable = false;
				}
				// Load career
				else
				{
					careerText.GetComponent<Text>().text = LanguageManager.instance.formatString(availablePlayers[i].PlayerName);
					careerButton.transform.FindChild("Icon").GetComponent<Image>().sprite = loadCareerImage;
					careerButton.transform.FindChild("Text").GetComponent<Text>().text = LanguageManager.instance.formatString(loadCareerText);
					careerButton.GetComponent<CareerButtonController>().playerId = availablePlayers[i].PlayerId;
					suspendButton.GetComponent<Button>().interactable = true;
					suspendButton.GetComponent<CareerButtonController>().playerId = availablePlayers[i].PlayerId;
				}
				
			}
		}
	
	}

	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>Resets deal shown if not triggered before</summary>
	private void resetShowNewDeal()
	{
		// A new deal is picked only after the current one has been shown and no timed deal is
		// running.
		if(GameStateManager.instance.getGameData().isDealShown && !GameStateManager.instance.getGameData().isTimedDealActive)
		{
			// Show the first new deal if none was counted yet
			if(0>=GameStateManager.instance.getGameData().newDealCounter ||
			   (0).Equals(GameStateManager.instance.getGameData().newDealCounter))
			{
				GameStateManager.instance.getGameData().isDealShown = false;
				// The counter goes to 1 after the first offer, so this branch runs once per game
				// data and later launches use the calendar.
				GameStateManager.instance.getGameData().newDealCounter ++;
				GameStateManager.instance.getGameData().dealShownName = "CoinsBuxTimedOfferContainerPanel";
				GameStateManager.instance.getGameData().dealShownTitle = "LIMITED TIME OFFER";
				GameStateManager.instance.getGameData().dealStartTime = DateTime.Now;
				GameStateManager.instance.getGameData().isTimedDealActive = false;
				// Save game state
				GameStateManager.instance.saveGameState();
			}
			// Take the first calendar deal once it has started
			else if(GameStateManager.instance.getGameData().dealCalendar!=null &&
			   GameStateManager.instance.getGameData().dealCalendar.Count>0 &&
			   DateTime.Compare(GameStateManager.instance.getGameData().dealCalendar[0].deal_start_date, DateTime.Now)<=0)
			{
				GameStateManager.instance.getGameData().isDealShown = false;
				// Entries are used in list order; removing entry 0 ensures a deal is never offered
				// twice.
				GameStateManager.instance.getGameData().dealShownName = GameStateManager.instance.getGameData().dealCalendar[0].deal_name;
				GameStateManager.instance.getGameData().dealShownTitle = GameStateManager.instance.getGameData().dealCalendar[0].deal_title;
				GameStateManager.instance.getGameData().dealStartTime = DateTime.Now;
				GameStateManager.instance.getGameData().isTimedDealActive = false;
				// Remove the first
				GameStateManager.instance.getGameData().dealCalendar.RemoveAt(0);
				// Save game state
				GameStateManager.instance.saveGameState();
			}
		}
	}

	/// <summary>Resets the deal calendar with the next set of deals from the resource or exits</summary>
	private void resetDealCalendar()
	{
		// Load the next deal calendar resource if there is one
		if (Resources.Load ("dealCalendar"+GameStateManager.instance.getGameData().dealCalendarCounter) != null) {
			// Resource files are dealCalendar0, dealCalendar1 and so on; the counter rises after
			// each load, so each file is read only once and a missing file leaves the current
			// calendar unchanged.
			TextAsset bindata = Resources.Load("dealCalendar"+GameStateManager.instance.getGameData().dealCalendarCounter)as TextAsset;
			GameStateManager.instance.getGameData().dealCalendar 
				= validateDealCalendar(JsonConvert.DeserializeObject<List<DealCalendarEntry>>(bindata.text));
			// Save game state, increment counter
			GameStateManager.instance.getGameData().dealCalendarCounter ++;
			GameStateManager.instance.saveGameState();
		}
	}

	/// <summary>Validates the deal calendar, removes old deal entries.</summary>
	/// <param name="dealCalendar">Deal calendar.</param>
	/// <returns>Validates the deal calendar.</returns>
	private List<DealCalendarEntry> validateDealCalendar(List<DealCalendarEntry> dealCalendar)
	{
		// Get the current date time with 00 hours
		DateTime currentDateTime = new DateTime (DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
		List<DealCalendarEntry> validatedCalendarEntries = new List<DealCalendarEntry> ();
		foreach (DealCalendarEntry dealCalendarEntry in dealCalendar) {
			// Entries that start today or later are kept, with today counted from midnight; past
			// starts are dropped, e.g. yesterday's deal.
			if(DateTime.Compare(dealCalendarEntry.deal_start_date, currentDateTime)>=0)
			{
				validatedCalendarEntries.Add(dealCalendarEntry);
			}
		}
		return validatedCalendarEntries;
	}
}
