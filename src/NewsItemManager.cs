/*
 * Shows a news item as a dialog. The static initNewsItemDialog picks a prefab name from the item's
 * news type, loads it through GCSceneManager and calls init on the prefab's NewsItemManager. init
 * sets the image and right button for npc types and fills the heading and body from a randomly
 * chosen text with player and club placeholders replaced. It then starts the entry animation and
 * records when the item was shown. checkCupRelegated reads and clears a static cup-loss flag so
 * that the relegation item is shown once.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class NewsItemManager : MonoBehaviour {
	
	public NewsItem newsItem;
	public Text newsItemText;
	public Text newsItemHeading;
	public Image newsItemImage;

	public GameObject buttonLeft;
	public GameObject buttonRight;
		
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	
	/// <summary>
	/// String.Replace is case-sensitive, so the lowercase and capitalised forms of each placeholder
	/// are replaced separately.
	/// </summary>
	private string replacePlaceHolders(string text){
		text = text.Replace("{player}", GameStateManager.instance.getGameData().Player.PlayerName);
		text = text.Replace("{Player}", GameStateManager.instance.getGameData().Player.PlayerName);
		text = text.Replace("{club}", Team.getCurrentPlayerTeam(GameStateManager.instance.getGameData().Player.PlayerId).TeamName);
		text = text.Replace("{Club}", Team.getCurrentPlayerTeam(GameStateManager.instance.getGameData().Player.PlayerId).TeamName);
		return text;
	}
	public void init(NewsItem newsItem){
		this.newsItem = newsItem;
		
		// Only npc types get an image, loaded from Sprites/NewsItem/ under the news type name.
		// Agent and trainer items wire the right button to open a hire dialog, and every other npc
		// item hides that button.
		if (newsItem.NewsType.Contains("npc")) {
			string imagePath = "Sprites/NewsItem/";
			newsItemImage.sprite = Resources.Load<Sprite>(imagePath + newsItem.NewsType);
			
			if (this.newsItem.NewsType.Equals(NewsItem.News_Type.npc_agent.ToString()) || this.newsItem.NewsType.Equals(NewsItem.News_Type.npc_trainer.ToString())) {
				buttonRight.GetComponent<Button>().onClick.AddListener(() => {
					if(this.newsItem.NewsType.Equals(NewsItem.News_Type.npc_agent.ToString())){
						GCSceneManager.initDialogFromResources("HireAgentContainerPanel");
					}else if(this.newsItem.NewsType.Equals(NewsItem.News_Type.npc_trainer.ToString())){
						GCSceneManager.initDialogFromResources("HireTrainerContainerPanel");
					}
				});
			}else{
				buttonRight.SetActive(false);
			}
			
		}
		NewsItemText newsItemText = newsItem.NewsItemTexts[CommonUtils.getNextRandomInt(0, newsItem.NewsItemTexts.Count)];
		// An empty heading leaves the prefab's own heading text unchanged.
		if(!newsItemText.Heading.Equals(string.Empty)){
			newsItemHeading.text = replacePlaceHolders(newsItemText.Heading);
		}
		
		this.newsItemText.text = replacePlaceHolders(newsItemText.Text);
		
		gameObject.SetActive(true);
		
		gameObject.GetComponent<Animator>().SetTrigger("start");
		// The display time is recorded against the player's game time once the dialog is visible.
		newsItem.updateLastDisplayedTime(GameStateManager.instance.getGameData().Player.GameTime, GameStateManager.instance.getGameData().Player.PlayerId);
	}
	
	public static GameObject initNewsItemDialog(NewsItem newsItem){
		if(newsItem == null){
			return null;
		}
		
		string pathOfPrefab = string.Empty;
		// The four npc types share one prefab, and social media picks the Twitter or Facebook
		// dialog at random. Any other type uses its own name plus Dialog, e.g. info gives
		// infoDialog.
		if(newsItem.NewsType.Equals(NewsItem.News_Type.npc_gf.ToString()) || 
			newsItem.NewsType.Equals(NewsItem.News_Type.npc_agent.ToString()) || 
			newsItem.NewsType.Equals(NewsItem.News_Type.npc_manager.ToString()) ||
			newsItem.NewsType.Equals(NewsItem.News_Type.npc_trainer.ToString())){
			pathOfPrefab = "npcDialog";
		}else if(newsItem.NewsType.Equals(NewsItem.News_Type.social_media.ToString())){
			if(CommonUtils.getNextRandomInt(2) == 0){
				pathOfPrefab = "twitterDialog";
			}else{
				pathOfPrefab = "facebookDialog";
			}
			
		}else{
			pathOfPrefab = newsItem.NewsType + "Dialog";
		}
		
		GameObject newsItemPrefab = null;
		if(newsItem.NewsType.Equals(NewsItem.News_Type.info.ToString())){
			if(newsItem.NewsItemTitle.Equals(NewsItem.News_Title.achievement_complete.ToString())){
				newsItemPrefab = GCSceneManager.initDialogFromResources("AchievementUnlockedPanel");
			}else{
				newsItemPrefab = GCSceneManager.initDialogFromResources(pathOfPrefab, false);
			}
		}else{
			newsItemPrefab = GCSceneManager.initDialogFromResources(pathOfPrefab);
		}
		
		// The loaded prefab must carry a NewsItemManager component for init to run.
		newsItemPrefab.GetComponent<NewsItemManager>().init(newsItem);
		return newsItemPrefab;
		
	}
	
	public void onOkButtonClicked(){
	}
	
	public void onCancelButtonClicked(){
		Destroy(gameObject);
	}
	
	public static bool checkCupRelegated(){
		bool cupRelegated = MyMatchSimulator.lostCup;
		if(cupRelegated){
			initNewsItemDialog(NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.cup_relegate, GameStateManager.instance.getGameData().Player.PlayerId));
			// Clearing the flag makes the relegation item appear once per cup loss; the method
			// still returns the flag as it was read.
			MyMatchSimulator.lostCup = false;
		}	
		return cupRelegated;
	}
}
