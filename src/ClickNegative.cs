/*
 * Plays the click_negative MasterAudio sound whenever this object's Button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class ClickNegative : MonoBehaviour 
{
	void Awake () 
	{
		gameObject.GetComponent<Button> ().onClick.AddListener (() => 
		{
			MasterAudio.PlaySound("click_negative");
		});
	}
}
