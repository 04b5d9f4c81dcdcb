using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;


/// <summary> 
/// Button panel handle: Used tohandle the button panel at the bottom of Home screens
/// </summary>
public class ButtonPanelHandler : MonoBehaviour {

	/// <summary> After first week tutrial that opens up training for one second</summary>
	public TutorialController tutorialAfterSecondLaunch;
	/// <summary> After first week tutrial that coinsincides with training opening up</summary>
	public TutorialController tutorialAfterFirstLaunch;
	/// <summary> first week tutrial</summary>
	public TutorialController tutorialFirstLaunch;
	/// <summary> All objects that should be hidden before tutorial is run</summary>
    public List<GameObject> objectsToHideFirstLaunch;
	/// <summary> skill panel object</summary>
    public GameObject skillPanel;
	/// <summary> Tutorial skills Panel that shows training opened up</summary>
    public GameObject skillTutorialPanel;

	/// <summary> boolean to check if tuturial is in progress</summary>
	bool tutorialInProgress = false;
	/// <summary> Add player id to tutorial keys so that to be unique across careers</summary>
	private void Awake()
	{
		// Add the player id to each tutorial
		tutorialAfterFirstLaunch.tutorialName += GameStateManager.instance.getGameData().Player.PlayerId.ToString();
		// Adding the player id makes completion of these two tutorials tracked per career, so a
		// new career sees them again; tutorialFirstLaunch keeps its shared name.
		tutorialAfterSecondLaunch.tutorialName += GameStateManager.instance.getGameData().Player.PlayerId.ToString();
	}

	/// <summary> Initialisation</summary>
	private void Start()
	{
		// First initial navigation check
		if ( GameStateManager.instance.getGameData().Player.GameTime.Year == 1 
		    && GameStateManager.instance.getGameData().Player.GameTime.Week == 1 )
		{
			// In year 1 week 1 the whole panel and the listed objects are hidden so the
			// first-launch tutorial runs without them.
			gameObject.SetActive(false);
			foreach(GameObject objectToHide in  objectsToHideFirstLaunch)
			{
				objectToHide.SetActive(false);
			}
		}
		// Navigate to the second tutorial - skill tutorial
		else if(!tutorialAfterFirstLaunch.isCompleted() && tutorialFirstLaunch.isCompleted())
		{
			// tutorialInProgress stays true until the tutorial calls back into
			// tutorialFinishedDelegate.
			tutorialAfterFirstLaunch.startTutorial(tutorialFinishedDelegate);
			tutorialInProgress = true;
		}
		// Just make skill move to the front
		else if (tutorialFirstLaunch.isCompleted() && tutorialAfterFirstLaunch.isCompleted()
		         && !tutorialAfterSecondLaunch.isCompleted())
		{
			// Completion is saved before the coroutine runs, so the skill step shows only once
			// even if the scene is left during the wait.
			tutorialAfterSecondLaunch.setTutorialCompletion();
			StartCoroutine(navigateToSkills());
		}
		else
		{
			tutorialFinishedDelegate();
		}
	}

	/// <summary> Navigate to the skill page after a second</summary>
	/// <returns>enumerator</returns>
	internal IEnumerator navigateToSkills()
	{
		skillTutorialPanel.SetActive(true);
		yield return new WaitForSeconds(1);
		// Moving the skill panel under Canvas and making it the last sibling draws it above all
		// other UI.
		skillPanel.transform.SetParent(GameObject.Find("Canvas").transform);
		skillPanel.transform.SetAsLastSibling();
	}
	
	/// <summary> tutorial finished delegate</summary>
	public void tutorialFinishedDelegate()
	{
		tutorialInProgress = false;
	}
}
