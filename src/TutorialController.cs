/*
 * Runs a timed tutorial overlay defined by tutorialSequence. startTutorial resets the step index,
 * and half a second later triggerTutorialStep starts advancing through the steps. Update counts
 * each step's timeToLive down and advances when it expires; skipStep forces that on the next
 * frame. Each step shows its message in the avatar or a speech bubble, and may lift one scene
 * object into the overlay, saving its parent and sibling index so putBackGameObject can restore
 * it. After the last step, the object is restored, the overlay deactivated, completion stored in
 * PlayerPrefs and the finished delegate called.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class TutorialController : MonoBehaviour 
{
	public GameObject avatar;
	public Text avatarMessage;
	public GameObject helpMessage;

	public GameObject messageBubbleLeft;
	public GameObject messageBubbleCentre;
	public Text messageBubbleTop;
	public Text messageBubbleBottom;
	/// <summary>
	/// Points in the overlay's local space at 34% and 66% of the screen, used to split target
	/// positions into thirds.
	/// </summary>
	private Vector2 lowerThird;
	private Vector2 upperThird;
	
	public GameObject nextButton;
	public GameObject doneButton;

	public String tutorialName = String.Empty;

	public TutorialStep [] tutorialSequence;

	private Transform parent;
	private GameObject oldGameObject;
	private int siblingIndex;
	private Quaternion originalRotationValue;

	/// <summary>
	/// -1 means no step has been shown yet, which also keeps Update from counting down.
	/// </summary>
	private int tutorialStep = -1;
	private float countDown = 0;

	private TutorialFinishedDelegate tutorialFinishedDelegate;

	// Use this for initialization
	void Start () 
	{
		LoggingUtils.LogTime ("START Tutorial");

		// A null camera treats the screen point as belonging to a Screen Space Overlay canvas.
		RectTransformUtility.ScreenPointToLocalPointInRectangle (gameObject.GetComponent<RectTransform> (), new Vector2 (Screen.width * 0.34f, Screen.height * 0.34f), null, out lowerThird);
		RectTransformUtility.ScreenPointToLocalPointInRectangle (gameObject.GetComponent<RectTransform> (), new Vector2 (Screen.width * 0.66f, Screen.height * 0.66f), null, out upperThird);

		nextButton.SetActive (true);
		doneButton.SetActive (false);
		avatar.SetActive (false);
		helpMessage.SetActive (false);

		originalRotationValue = messageBubbleLeft.transform.rotation;
	}
	
	// Update is called once per frame
	void Update () 
	{	
		if (tutorialStep >= 0) 
		{
			// Runs only while the overlay is active, since Unity does not call Update on inactive
			// objects.
			countDown -= Time.deltaTime;
			
			if (countDown <= 0) 
			{
				triggerTutorialStep ();
			}
		}
	}

	public void startTutorial(TutorialFinishedDelegate tutorialFinished)
	{
		// A second run starts again from the first step, with the Next button back.
		tutorialStep = -1;
		nextButton.SetActive (true);
		doneButton.SetActive (false);
		gameObject.SetActive (true);
		tutorialFinishedDelegate = tutorialFinished;
		
		gameObject.GetComponent<Animator> ().SetTrigger ("PopIn");

		StartCoroutine (launchTutorialSequence ());
	}

	internal IEnumerator launchTutorialSequence ()
	{
		// Waits half a second before the first step.
		yield return new WaitForSeconds(0.5f);
		
		triggerTutorialStep ();
	}

	public Boolean isCompleted()
	{
		// Stored per tutorialName; any nonzero value counts as completed.
		return PlayerPrefs.GetInt("NorvoRo:Tutorial:" + tutorialName, 0) == 0 ? false : true;
	}

	public void resetTutorialCompletion()
	{
		PlayerPrefs.SetInt ("NorvoRo:Tutorial:" + tutorialName, 0);
	}

	public void setTutorialCompletion()
	{
		PlayerPrefs.SetInt ("NorvoRo:Tutorial:" + tutorialName, 1);
	}

	private void triggerTutorialStep()
	{
		// With a sequence of 3, steps 0, 1 and 2 are shown, and the call made while on step 2
		// finishes the tutorial. An empty sequence finishes on the first call.
		if ((tutorialStep + 1) == tutorialSequence.Length) 
		{
			putBackGameObject();		
			gameObject.SetActive(false);

			PlayerPrefs.SetInt ("NorvoRo:Tutorial:" + tutorialName, 1);

			tutorialFinishedDelegate();
		}
		else
		{
			gameObject.SetActive(true);
			tutorialStep ++;

			// Each step's timeToLive sets how long it stays before advancing on its own.
			countDown = tutorialSequence [tutorialStep].timeToLive;

			// On the last step, the Next button is replaced by Done.
			if((tutorialStep + 1) == tutorialSequence.Length)
			{
				nextButton.SetActive(false);
				doneButton.SetActive(true);
			}

			StartCoroutine(showTutorialStep (tutorialSequence [tutorialStep]));
		}
	}

	public void skipStep()
	{
		countDown = 0;
	}

	public IEnumerator showTutorialStep(TutorialStep step)
	{
		if (step.messageTarget == MessageTarget.kAvatar) 
		{
			// An empty message hides the avatar without showing the bubble.
			if(step.message == string.Empty)
			{
				avatar.SetActive(false);

			}
			else
			{
				avatar.SetActive(true);
				helpMessage.SetActive(false);
			}
			
			StartCoroutine (fadeInMessage (avatarMessage, step.message));

		}
		else if(step.messageTarget == MessageTarget.kBubble)
		{
			if(step.message == string.Empty)
			{
				helpMessage.SetActive(false);
			}
			else
			{
				avatar.SetActive(false);
				helpMessage.SetActive(true);
			}

			// Both bubble texts get the message; pullUpGameObject decides which one is visible.
			messageBubbleTop.text = step.message;
			messageBubbleBottom.text = step.message;
		}

		// The previous step's object is restored before the next one is lifted.
		putBackGameObject ();
		pullUpGameObject (step.gameObjectInQuestion);

		yield return null;
	}

	internal IEnumerator fadeInMessage(Text field, string message)
	{
		// Fades out for 0.2 s, swaps the text, then fades back in.
		field.CrossFadeAlpha (0, 0.2f, false);
		yield return new WaitForSeconds(0.2f);
		
		field.text = message;
		field.CrossFadeAlpha (1, 0.2f, false);
	}

	private void pullUpGameObject(GameObject go)
	{
		if(go != null)
		{
			oldGameObject = go;
			parent = go.transform.parent;
			siblingIndex = go.transform.GetSiblingIndex();

			// SetParent keeps the world position by default, so localPosition is now in the
			// overlay's space and comparable with lowerThird and upperThird.
			go.transform.SetParent(transform);
			// As first sibling, the target draws beneath the overlay's own children, such as the
			// message bubble.
			go.transform.SetAsFirstSibling();

			//show the dialog box
			RectTransform rect = go.GetComponent<RectTransform> ();
			RectTransform message = helpMessage.GetComponent<RectTransform> ();
			float xOffset = 0;
			float yOffset = 0;
			Vector2 position = rect.localPosition;

			messageBubbleCentre.SetActive(false);
			messageBubbleLeft.SetActive(false);
			messageBubbleTop.gameObject.SetActive(false);
			messageBubbleBottom.gameObject.SetActive(false);

			Int32 xRotation = 0;
			Int32 yRotation = 0;

			// A target in the left third gets the message to its right. For example, a 400-wide
			// message, a 100-wide target and a 1080-wide screen give 200 - 50 + 1080/50 (integer
			// 21) = 171.
			if(position.x < lowerThird.x)
			{
				xOffset += message.rect.width / 2f;
				xOffset -= rect.rect.width / 2f;
				xOffset += (Screen.width/50);
				
				messageBubbleLeft.SetActive(true);
				messageBubbleLeft.GetComponent<Image>().CrossFadeAlpha(0, 0f, true);
				messageBubbleLeft.GetComponent<Image>().CrossFadeAlpha(1, 0.5f, true);
				
			}
			else if(position.x > upperThird.x)
			{
				// A target in the right third gets the message to its left, and the bubble is
				// mirrored with a 180 degree Y rotation.
				xOffset -= message.rect.width / 2f;
				xOffset += (Screen.width/50);
				
				messageBubbleLeft.SetActive(true);
				messageBubbleLeft.GetComponent<Image>().CrossFadeAlpha(0, 0f, true);
				messageBubbleLeft.GetComponent<Image>().CrossFadeAlpha(1, 0.5f, true);
				
				yRotation = 180;
			}
			else
			{
				messageBubbleCentre.SetActive(true);
				messageBubbleCentre.GetComponent<Image>().CrossFadeAlpha(0, 0f, true);
				messageBubbleCentre.GetComponent<Image>().CrossFadeAlpha(1, 0.5f, true);				
			}

			// A target in the lower third gets the message above it, with the bottom text shown
			// and the bubble flipped on X; otherwise the message goes below it, with the top text
			// shown.
			if(position.y < lowerThird.y)
			{
				yOffset += message.rect.height / 2f; 
				yOffset += (rect.rect.height / 2f); 
				yOffset += (Screen.height/50); 
				xRotation = 180;
				messageBubbleBottom.gameObject.SetActive(true);
			}
			else
			{
				yOffset -= (message.rect.height / 2f); 
				yOffset -= (rect.rect.height / 2f); 
				yOffset -= (Screen.height/50); 
				messageBubbleTop.gameObject.SetActive(true);
			}

			messageBubbleLeft.GetComponent<RectTransform>().transform.rotation = Quaternion.Euler(xRotation,yRotation, 0f);
			messageBubbleCentre.GetComponent<RectTransform>().transform.rotation = Quaternion.Euler(xRotation,yRotation, 0f);
			// The offsets are added to the target's world position.
			message.position = new Vector3 (rect.position.x + xOffset, rect.position.y + yOffset, rect.position.z);
		}
	}
	
	private void putBackGameObject()
	{
		// Clearing oldGameObject makes a second call do nothing.
		if(oldGameObject != null)
		{
			oldGameObject.transform.SetParent(parent);
			oldGameObject.transform.SetSiblingIndex(siblingIndex);
			oldGameObject = null;
		}
	}
}
