using UnityEngine;
using UnityEngine.UI;

/// <summary> 
/// Career button controller: Used to handle career button controls, 
/// </summary>
public class CareerButtonController : MonoBehaviour {

	/// <summary>Player id of associated players</summary>
	public int playerId;

	/// <summary>Handles button clicks. </summary>
	public void onClick()
	{
		// Load creation page
		if(playerId == -1)
		{
			// playerId -1 marks an empty save slot, so the click goes to career creation.
			GCSceneManager.switchSceneStatic("UserInfoScreen");
		}
		// Load player info from db
		else
		{
			// Load the specific player
			LoggingUtils.LogTime ("LOADING!!");
			GameStateManager.instance.getGameData ().loadPlayer (playerId);

			// Run the career checks
			loadCareerChecks();
			
			// Finally, load next screen - most time expensive operation
			LoggingUtils.LogTime ("LOADED!!!");
			GCSceneManager.switchSceneStatic("Home");
		}
	}

	/// <summary>Loads the career checks, to see if a season is over. </summary>
	private void loadCareerChecks()
	{
		// A finished season gets a new league before Home loads, so Home never opens on a
		// completed season.
		if(StartMatchManager.isSeasonComplete())
		{
			GameStateManager.instance.getGameData ().Player.generateNewLeague ();
		}
	}
	
	/// <summary>Handles buttons clicks for player suspensions. </summary>
	public void onSuspendClick()
	{
		if(playerId == -1)
		{
			// An empty slot has nothing to delete.
			return;
		}
		
		GameObject.Find ("Canvas").GetComponent<GCSceneManager>().showTwoButtonDialog ("Are you really ready to hang up the boots?",
		                    "No",
		                    "Yes",
		                    delegate(DialogManager response) {
			// "No" is the first button and only closes the dialog.
			if(response.firstBtn)
			{
				return;
			}
			else if (response.secondBtn)
			{
				LoggingUtils.LogTime("PLAYER DELETE : START");
				// Deletion is followed by reloading Careers so the slot buttons are rebuilt from
				// the remaining players.
				Player.deletePlayerCascading(playerId);
				LoggingUtils.LogTime ("PLAYER DELETE : END");
				GCSceneManager.switchSceneStatic("Careers");
			}
		});
	}
}
