/*
 * Per-scene controller for start-up tasks, scene switching, dialog creation and the fade curtain.
 * Start reports the scene to GameAnalytics, then either sets up ads through GameStateManager or
 * rolls for an interstitial. Static members are shared across scenes: the fontSizes cache filled
 * by Update, the registerGesture flag toggled by ShowDialog, and the shopping flag set by
 * switchSceneStatic, which reads the sceneName of whichever GCSceneManager it finds. Dialogs are
 * prefabs instantiated under the object named Canvas. Reusable ones are found by name and hidden
 * or shown by shifting their offsets rather than destroyed. The fade coroutines change the curtain
 * Image's alpha by fadeSpeed per second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using GameAnalyticsSDK;

public class GCSceneManager : MonoBehaviour {
	/// <summary>
	/// Best-fit font sizes keyed by FontSize, filled by Update and read by
	/// FontAdjustmentPerReference.
	/// </summary>
	public static Dictionary<FontSize, Int32> fontSizes = new Dictionary<FontSize, Int32>();
	/// <summary>
	/// True when switchSceneStatic moved from one Shopping scene to another.
	/// </summary>
	public static Boolean isConsecutiveShoppingPanelOpened = false;

	public static Boolean isPlayButton = false;
	public GameObject curtain;
	
	public String sceneName = String.Empty;

	private GameObject waitingScene;

	public String getSceneName () {
		return this.sceneName;
	}

	public float fadeSpeed = 1.0f;

	/// <summary>
	/// Probability compared against a uniform roll from 0 to 1 in showInterstitial.
	/// </summary>
	public float showInterstitialChance;

	public bool canShowBanner;
	/// <summary>
	/// Cleared while a dialog is shown through ShowDialog and set again when one is hidden.
	/// </summary>
	public static bool registerGesture = true;

	// Use this for initialization
	void Start ()
	{		
		Resources.UnloadUnusedAssets();
		GameAnalytics.NewDesignEvent (sceneName, Time.realtimeSinceStartup);

		// Ads are set up by the first scene that finds them uninitialized; later scenes only roll
		// for an interstitial.
		if (!GameStateManager.instance.areAdsInitialized ()) 
		{
			setupAds ();
		} 
		else 
		{
			showInterstitial ();	
		}
	}

	private void setupAds ()
	{
		if (AdvertisementManager.instance != null) 
		{
			// The app open is reported even when ads are not allowed. The initialized flag is set
			// only when they are allowed, so a later scene tries setup again otherwise.
			AdvertisementManager.instance.reportAppOpen ();
			
			if (GameStateManager.instance.canShowAds ()) 
			{
				AdvertisementManager.instance.requestPremiumInterstitial ();
				AdvertisementManager.instance.createBanner ();
				GameStateManager.instance.adsHaveBeenInitialized ();
			}
		}
	}

	public void showInterstitial ()
	{
		if(AdvertisementManager.instance != null && GameStateManager.instance.canShowAds ())
		{
			// Random.Range with floats includes both ends. A chance of 0.3 shows an interstitial
			// about three times in ten, and a chance of 1 or more always shows one.
			if(UnityEngine.Random.Range(0.0f, 1.0f) <= showInterstitialChance)
			{
				AdvertisementManager.instance.showInterstitial ();
			}
		}
	}

	public void showBanner(Boolean bannerStatus) 
	{
		// The request is kept even when ads are off; in that case the banner is forced hidden.
		this.canShowBanner = bannerStatus;

		if (GameStateManager.instance.canShowAds ()) 
		{
			if (AdvertisementManager.instance != null) 
			{
				AdvertisementManager.instance.showBanner (canShowBanner);
			}
		} 
		else 
		{
			if (AdvertisementManager.instance != null) 
			{
				AdvertisementManager.instance.showBanner (false);
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Scans only while the cache is empty. Once any size is stored, sizes still missing at
		// that moment are not looked up again.
		if (fontSizes.Count == 0) 
		{
			foreach (FontSize font in Enum.GetValues(typeof(FontSize)))
			{
				// Each FontSize value is matched to a scene object with the same name, and that
				// object's best-fit Text size is read.
				GameObject text = GameObject.Find(font.ToString());

				if(text != null)
				{
					Int32 fontSize = text.GetComponent<Text>().cachedTextGenerator.fontSizeUsedForBestFit;

					// A size of 0 means the best fit has not been computed yet. Such a size is
					// skipped and, if nothing was stored, retried next frame.
					if(fontSize != 0 && !fontSizes.ContainsKey(font))
					{
						fontSizes[font] = fontSize;
					}
				}
			}
		}
	}

	public static void switchSceneStatic(String sceneName)
	{
		// Null or empty names are ignored.
		if(sceneName == null || sceneName == String.Empty)
			return;

		Debug.Log("SCENENAME ::: " + sceneName);

		// Moving between two scenes whose names contain Shopping leaves the last loaded level
		// unchanged. For example, going Menu, then ShoppingA, then ShoppingB keeps the return
		// target at Menu.
		if(GCSceneManager.FindObjectOfType<GCSceneManager>().sceneName.Contains("Shopping") && sceneName.Contains("Shopping"))
		{
			isConsecutiveShoppingPanelOpened = true;
		}
		else
		{
			isConsecutiveShoppingPanelOpened = false;
			GameStateManager.instance.setLastLoadedLevel(GCSceneManager.FindObjectOfType<GCSceneManager>().sceneName);
		}

		GameStateManager.instance.switchScene(sceneName);

	}

	public void switchScene (String sceneName) 
	{
		GCSceneManager.switchSceneStatic (sceneName);
	}

	public void switchToLastScene () 
	{
		// Goes through switchSceneStatic, so the scene being left becomes the new last level
		// unless both are Shopping scenes.
		GCSceneManager.switchSceneStatic (GameStateManager.instance.getLastLoadedLevel());
	}

	public void showTwoButtonDialog(String message, String firstLabel, String secondLabel, DialogCallback callback)
	{
		GameObject canvas = GameObject.Find("Canvas");

		GameObject dialog = (GameObject) Instantiate(Resources.Load("FrameworkElements/UIElements/TwoButtonDialogPreFab"));

		RectTransform rectTransform = dialog.GetComponent<RectTransform> ();
		dialog.GetComponent<CanvasGroup> ().alpha = 0;
		
		dialog.SetActive(true);
		dialog.transform.SetParent(canvas.transform);
		// Zero offsets put the dialog's edges on its anchors, so with stretched anchors it fills
		// the canvas.
		rectTransform.offsetMin = new Vector2(0,0);
		rectTransform.offsetMax = new Vector2(0,0);
		
		DialogManager dialogManager = dialog.GetComponent<DialogManager>();
		// The callback receives the DialogManager, whose firstBtn and secondBtn flags tell which
		// button closed the dialog.
		dialogManager.dialogCallback = callback;
		dialogManager.firstBtnText.text = firstLabel;
		dialogManager.secondBtnText.text = secondLabel;
		dialogManager.messageText.text = message;
		
		dialog.GetComponent<Animator> ().SetTrigger ("PopIn");
		
	}
	
	/// <summary>
	/// Same setup as showTwoButtonDialog, with only the first button labelled.
	/// </summary>
	public void showOneButtonDialog(String message, String firstLabel, DialogCallback callback)
	{
		GameObject canvas = GameObject.Find("Canvas");

		GameObject dialog = (GameObject) Instantiate(Resources.Load("FrameworkElements/UIElements/OneButtonDialogPreFab"));

		RectTransform rectTransform = dialog.GetComponent<RectTransform> ();
		dialog.GetComponent<CanvasGroup> ().alpha = 0;
		
		dialog.SetActive(true);
		dialog.transform.SetParent(canvas.transform);
		rectTransform.offsetMin = new Vector2(0,0);
		rectTransform.offsetMax = new Vector2(0,0);

		DialogManager dialogManager = dialog.GetComponent<DialogManager>();
		dialogManager.dialogCallback = callback;
		dialogManager.firstBtnText.text = firstLabel;
		dialogManager.messageText.text = message;

		dialog.GetComponent<Animator> ().SetTrigger ("PopIn");

	}

	public void showWaiting()
	{
		GameObject canvas = GameObject.Find("Canvas");
		// The instance is kept in waitingScene so hideWaiting can remove it; a second call
		// replaces that reference.
		waitingScene = (GameObject) Instantiate(Resources.Load("FrameworkElements/UIElements/WaitingPreFab"));
		
		RectTransform rectTransform = waitingScene.GetComponent<RectTransform> ();
		waitingScene.GetComponent<CanvasGroup> ().alpha = 0;
	
		waitingScene.SetActive(true);
		waitingScene.transform.SetParent(canvas.transform);

		rectTransform.offsetMin = new Vector2(0,0);
		rectTransform.offsetMax = new Vector2(0,0);
		
		waitingScene.SetActive(true);
		waitingScene.GetComponent<Animator> ().SetTrigger ("PopIn");
	}

	public void hideWaiting()
	{
		// Does nothing when no waiting panel is up.
		if(waitingScene != null){
			waitingScene.GetComponent<Animator> ().SetTrigger ("PopOut");
			waitingScene.SetActive(false);
			GameObject.Destroy(waitingScene);
			}
	}
	
	public void ratingEvent()
	{
		// show_rating_dialog defaults to 1, so the dialog can appear until that preference is set
		// to 0 or less.
		Int32 count = PlayerPrefs.GetInt ("rating_event_count", 0);
		Int32 show = PlayerPrefs.GetInt ("show_rating_dialog", 1);

		count++;

		PlayerPrefs.SetInt ("rating_event_count", count);

		// The persisted counter opens the dialog on every eleventh call: 11, 22, 33 and so on.
		if ((count % 11) == 0 && show > 0) 
		{
			GameObject canvas = GameObject.Find("Canvas");
			
			GameObject dialog = (GameObject) Instantiate(Resources.Load("FrameworkElements/UIElements/RateThisAppDialogPreFab"));
			
			RectTransform rectTransform = dialog.GetComponent<RectTransform> ();
			dialog.GetComponent<CanvasGroup> ().alpha = 0;
			
			dialog.SetActive(true);
			dialog.transform.SetParent(canvas.transform);
			rectTransform.offsetMin = new Vector2(0,0);
			rectTransform.offsetMax = new Vector2(0,0);

			dialog.GetComponent<Animator> ().SetTrigger ("PopIn");
		}
	}

	public void adEvent()
	{
		Int32 count = PlayerPrefs.GetInt ("ad_event_count", 0);
		
		count++;
		
		PlayerPrefs.SetInt ("ad_event_count", count);
		
		// count % 1 is 0 for every count, so only the canShowAds check gates this branch.
		if ((count % 1) == 0 && GameStateManager.instance.canShowAds()) 
		{
			// The ads dialog is shown once; every later call shows an interstitial instead.
			if(!GameStateManager.instance.isCanShowAdsDialogAlreadyShown())
			{
				GameStateManager.instance.canShowAdsDialogHasBeenShown();

				GameObject canvas = GameObject.Find("Canvas");
				
				GameObject dialog = (GameObject) Instantiate(Resources.Load("FrameworkElements/UIElements/ShowAdsDialogPreFab"));
				
				RectTransform rectTransform = dialog.GetComponent<RectTransform> ();
				dialog.GetComponent<CanvasGroup> ().alpha = 0;
				
				dialog.SetActive(true);
				dialog.transform.SetParent(canvas.transform);
				rectTransform.offsetMin = new Vector2(0,0);
				rectTransform.offsetMax = new Vector2(0,0);
				
				dialog.GetComponent<Animator> ().SetTrigger ("PopIn");
			}
			else if (AdvertisementManager.instance != null)
			{
				AdvertisementManager.instance.showInterstitial();
			}
		}
	}

	public void initDialog(GameObject dialogPrefab)
	{
		//first find the dialog
		GameObject canvas = GameObject.Find("Canvas");
		GameObject dialog = GameObject.Find(dialogPrefab.name);

		if(dialog == null)
		{
			//instantiate the dialog from fame work
			dialog = Instantiate(dialogPrefab, new Vector3(Screen.width / 2, Screen.height / 2, 0), Quaternion.identity);
			// Renaming to the prefab's name drops Unity's (Clone) suffix, so the Find by name
			// matches on later calls and the instance is reused.
			dialog.name = dialogPrefab.name;
			dialog.transform.SetParent(canvas.transform);

			//reset the dialog size
			dialog.GetComponent<RectTransform>().sizeDelta = new Vector2(0,0);
		}
		else
		{
			//just show
			GCSceneManager.ShowDialog(dialog, true);
		}
	}	

	public static GameObject initDialogFromResources (String dialogPrefabName, bool positionCenter = true)
	{
		// Path is relative to a Resources folder, under Prefabs.
		GameObject dialogPrefab = Resources.Load<GameObject>("Prefabs/" + dialogPrefabName);

		//first find the dialog
		GameObject canvas = GameObject.Find("Canvas");
		GameObject dialog = null;

		if (dialogPrefab != null && dialogPrefab.name != null)
		{
			dialog = GameObject.Find (dialogPrefab.name);
		}

		if(dialog == null)
		{
			//instantiate the dialog from fame work
			dialog = Instantiate(dialogPrefab, new Vector3(Screen.width / 2, Screen.height / 2, 0), Quaternion.identity);
			// Same rename as in initDialog, so later calls find and reuse this instance.
			dialog.name = dialogPrefab.name;
			dialog.transform.SetParent(canvas.transform);
			
			//reset the dialog size
			dialog.GetComponent<RectTransform>().sizeDelta = new Vector2(0,0);

			// Non-centred dialogs get both anchors at the bottom-left corner of the canvas.
			if(!positionCenter)
			{
				dialog.GetComponent<RectTransform>().anchorMin = Vector2.zero;
				dialog.GetComponent<RectTransform>().anchorMax = Vector2.zero;
			}
		}
		else
		{
			//just show
			GCSceneManager.ShowDialog(dialog, true);
		}
		
		// Returns either the reused instance or the new one.
		return dialog;
	}

	/// <summary>
	/// Hides a dialog by shifting both offsets by a full screen width and height, which moves the
	/// rect off screen but keeps its size. Shows it by resetting the offsets to zero. Showing also
	/// runs the dialog's init, so a displayHUD dialog borrows the HUD again.
	/// </summary>
	public static void ShowDialog(GameObject gameObject, Boolean showDialog)
	{
		float xValue = 0;
		float yValue = 0;
		DialogManager dialogManagerObject = null;

		if (!showDialog) 
		{
			xValue = Screen.width;
			yValue = Screen.height;
			
			registerGesture = true;
		}
		else
		{
			registerGesture = false;
			
			dialogManagerObject = gameObject.GetComponent<DialogManager>();
		}

		GCSceneManager.ChangeOffset (gameObject, xValue, yValue);

		if (dialogManagerObject != null) 
		{
			dialogManagerObject.init();
		}
	}

	/// <summary>
	/// Setting offsetMin and offsetMax to the same vector moves the rect by that amount relative to
	/// its anchors.
	/// </summary>
	public static void ChangeOffset(GameObject gameObj, float x, float y)
	{
		var rect = gameObj.GetComponent<RectTransform>();
		rect.offsetMin = rect.offsetMax = new Vector2(x, y);
		
	}
	
	/// <summary>
	/// Looks up each Text under this component by its current text and replaces it with the mapped
	/// value; texts that are not keys are left as they are.
	/// </summary>
	private void setLanguageOfAllTextChildren(GameObject rootGameObject)
	{
		LoggingUtils.Log("Translating All Scene Text - START");
		
		Dictionary<String, String> languageDictionary = LanguageManager.instance.GetLanguage();
	
		if(languageDictionary != null)
		{
			Text[] texts = GetComponentsInChildren<Text>();
			
			foreach(Text text in texts)
			{
				if(languageDictionary.ContainsKey(text.text))
				{
					text.text = languageDictionary[text.text];
				}
			}
		}
		
		LoggingUtils.Log("Translating All Scene Text - END");
	}
	
	private void printAllTextInScene()
	{
		LoggingUtils.Log("Printing All Scene Text - START");
		
		Text[] texts = GetComponentsInChildren<Text>();
		
		// Appends to allGameText.txt in the working directory. Each dump is framed by a DIALOG
		// line and a dotted line.
		File.AppendAllText("allGameText.txt", "DIALOG\n");
		
		foreach(Text text in texts)
		{
			File.AppendAllText("allGameText.txt", text.text + "\n");
		}
		
		File.AppendAllText("allGameText.txt", "....................\n");
		
		LoggingUtils.Log("Printing All Scene Text - END");
	}

	/// <summary>
	/// Lowers curtain alpha by fadeSpeed per second, then hides the curtain. With fadeSpeed 1, an
	/// opaque curtain clears in about one second.
	/// </summary>
	IEnumerator fadeToClear()
	{
		while(curtain.GetComponent<Image>().color.a > 0.0f)
		{
			Color newColor = curtain.GetComponent<Image>().color;
			newColor.a -= fadeSpeed * Time.deltaTime;
			curtain.GetComponent<Image>().color = newColor;
			yield return true;	
		}
		
		hideCurtain();
	}
	
	/// <summary>
	/// Raises alpha until it reaches 1; the curtain stays active and opaque afterwards.
	/// </summary>
	IEnumerator fadeToAmbience()
	{
		while(curtain.GetComponent<Image>().color.a < 1.0f)
		{
			Color newColor = curtain.GetComponent<Image>().color;
			newColor.a += fadeSpeed * Time.deltaTime;
			curtain.GetComponent<Image>().color = newColor;
			yield return true;		
		}
	}
	
	IEnumerator loadLevelAsync(String levelName)
	{
		// With allowSceneActivation off, Unity holds progress at 0.9 and isDone stays false. The
		// loop therefore ends through the break, once loading is ready and the curtain is nearly
		// opaque.
		AsyncOperation status = Application.LoadLevelAsync(levelName);
		status.allowSceneActivation = false;		

		while (!status.isDone)
		{
			Color newColor = curtain.GetComponent<Image>().color;
			newColor.a += fadeSpeed * Time.deltaTime;
			curtain.GetComponent<Image>().color = newColor;

			if (status.progress >= 0.9f)
			{
				if(curtain.GetComponent<Image>().color.a > 0.99f)
				{
					break;
				}
			}

			yield return null;
		}

		// The new scene is activated only after the curtain covers the screen.
		status.allowSceneActivation = true;		
		yield return status;
	}
	
	/// <summary>
	/// Starts from an opaque curtain and clears it.
	/// </summary>
	public IEnumerator fadeIn ()
	{
		showOpaqueCurtain ();
		yield return StartCoroutine(fadeToClear());
	}
	
	/// <summary>
	/// With a level name, the fade runs inside the async load; without one, it only fades to
	/// opaque.
	/// </summary>
	public IEnumerator fadeOut (String levelName = null)
	{
		showTransparentCurtain();
		
		if(levelName != null)
		{
			yield return StartCoroutine(loadLevelAsync(levelName));
		}
		else
		{
			yield return StartCoroutine(fadeToAmbience ());
		}
	}
	
	public void showOpaqueCurtain ()
	{
		curtain.SetActive (true);
		// Moved to last sibling so it draws over the other children of its parent.
		curtain.transform.SetAsLastSibling();		
		Color newColor = curtain.GetComponent<Image>().color;
		newColor.a = 1.0f;							
		curtain.GetComponent<Image>().color = newColor;
		curtain.transform.SetAsLastSibling();		
	}
	
	public void showTransparentCurtain ()
	{
		curtain.SetActive (true);
		curtain.transform.SetAsLastSibling();
		Color newColor = curtain.GetComponent<Image>().color;
		newColor.a = 0.0f;							
		curtain.GetComponent<Image>().color = newColor;
		curtain.transform.SetAsLastSibling();		
	}

	public void hideCurtain ()
	{
		curtain.SetActive (false);
		// Sent to first sibling so it sits behind its siblings until one of the show methods
		// raises it again.
		curtain.transform.SetAsFirstSibling();		
	}
}
