using UnityEngine;

/**
 * Handles the girlfriend hook up dialog in game view
 * */
public class GfDialogManager : MonoBehaviour {
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void onYesClick() {
        GameStateManager.instance.getGameData().Player.PlayerRelationships[Constants.DB.Relationships.GIRLFRIEND_RELATIONSHIP_ID].RelationshipValue = Constants.Relationships.NEW_GF_RELATIONSHIP_VALUE;
        GameStateManager.instance.getGameData().Player.savePlayer();
        GameStateManager.instance.getGameData().Player.savePlayerRelationships();
        // launch a new girlfriend message
        NewsItemManager.initNewsItemDialog(NewsItem.loadNewsItemOfTitle(NewsItem.News_Title.gf_new,
            GameStateManager.instance.getGameData().Player.PlayerId));
        // Accepting falls through to the decline path, so both choices record the outing, save the
        // game state and close the dialog.
        onNoClick();
    }
    /// <summary>
    /// Declining still records a go-out-with-friend activity at the current week.
    /// </summary>
    public void onNoClick() {
        // update the activity tracking
        GameStateManager.instance.getGameData().updatePlayerActivityTrackingValue(
                GameStateManager.instance.getGameData().Player.PlayerId,
                (int)Constants.PlayerActivityIdentifier.lastAskedForGfInWeeks,
                GameStateManager.instance.getGameData().Player.GameTime.getTimeInWeeks()
            );

        GameStateManager.instance.saveGameState();
        // Saving comes first because destroying the object ends this dialog.
        Destroy(gameObject);
    }
}
