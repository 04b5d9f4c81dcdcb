/*
 * Fills the sponsor table: each sponsor row gets the fixed coins per sponsor, and the total row
 * gets that amount times the sponsor count.
 */
using UnityEngine;
using UnityEngine.UI;

public class SponsorsSceneController : MonoBehaviour {

	public GameObject itemPanel;

	void Start(){
		initSponsorsTable ();
	}
	// Update is called once per frame
	void Update () {
	}

	public void initSponsorsTable(){
		int sponsorSize = GameStateManager.instance.getGameData().Player.getNumberOfSponsors ();

		for (int i=0;i<sponsorSize;++i) {
			// Rows are found by name across the scene, for example Value1 to Value3 for three
			// sponsors. A missing row, or one without Text, is skipped.
			GameObject textObj = GameObject.Find ("Value" + (i+1).ToString());
			if (textObj != null && textObj.GetComponent<Text> () != null) {
				textObj.GetComponent<Text> ().text = Constants.Relationships.Sponsor.COINS_EARNED_PER_SPONSOR.ToString ();
			}
		}

		GameObject totalObj = GameObject.Find ("ValueTotal");
		if (totalObj != null && totalObj.GetComponent<Text> () != null) {
			totalObj.GetComponent<Text> ().text = (Constants.Relationships.Sponsor.COINS_EARNED_PER_SPONSOR * sponsorSize).ToString();
		}
	}
}
