/*
 * Counts app starts in PlayerPrefs and, every interval-th start, brings this rating panel to the
 * front by making it the last sibling. Declining or rating turns it off for good; asking later
 * only sends it to the back.
 */
using UnityEngine;

public class GCRateAppManager : MonoBehaviour {

	public string appIdAndroid;
	public string appIdIOS;
	public bool isAmazon;
	private int eventHappened;
	public int interval = 10;
	private bool showDialog = true;

	// Use this for initialization
	void Awake () {
	}

	public void NeverRate(){
		showDialog = false;
		saveData ();
		transform.SetAsFirstSibling();
	}

	public void RateNow(){
		showDialog = false;
		saveData ();
		transform.SetAsFirstSibling();
		if(isAmazon){
			Application.OpenURL ("http://www.amazon.com/gp/mas/dl/android?p=com.norvoro.supersoccerlegend");
		}else{
		Application.OpenURL ("market://details?id=com.norvoro.supersoccerlegend");
		}
	}

	public void AskLater(){
		transform.SetAsFirstSibling ();
	}

	private void loadData(){
		eventHappened = PlayerPrefs.GetInt ("eventHappened");
		showDialog = (PlayerPrefs.GetInt ("showDialog") == 1) ? true : false;
	}
	
	private void saveData(){
		PlayerPrefs.SetInt ("eventHappened", eventHappened);
		PlayerPrefs.SetInt ("showDialog", showDialog ? 1 : 0);
	}
	// Use this for initialization
	void Start () {
		// The first run saves the defaults (count 0, show on); later runs reload them. With
		// interval 10, starts 10, 20 and so on show the panel.
		if (PlayerPrefs.HasKey ("eventHappened")) {
			loadData ();
		} else {
			saveData();
		}
		eventHappened++;
		saveData ();

			if (eventHappened % interval == 0 && showDialog) {
				transform.SetAsLastSibling();
			}
	}
	// Update is called once per frame
	void Update () {}
}
