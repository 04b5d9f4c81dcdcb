/*
 * Plays the click_positive MasterAudio sound whenever this object's Button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class ClickPositive : MonoBehaviour 
{
	void Awake ()
	{
		gameObject.GetComponent<Button> ().onClick.AddListener (() => 
		{
			MasterAudio.PlaySound("click_positive");
		});
	}
}
