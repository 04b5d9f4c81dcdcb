using System.Collections.Generic;

/// <summary>
/// The part of the saved game that every game keeps: launches, database update scripts run,
/// language and in-app purchases. Saved as JSON with GameData by GameStateManager.
/// </summary>
public class BaseGameData {

	public int launchCount = 0;
	/// <summary>
	/// Number of the next DBScripts/updateDb script that Model.updateDB runs.
	/// </summary>
	public int lastUpdateScript = 1;
	public string currentLanguage = "English";
	public List<Item> purchasedItems = new List<Item>();

	/// <summary>
	/// Called once per start, after the saved game is read: counts the launch.
	/// </summary>
	public void loadGameData() {
		launchCount++;
	}

	public int getLaunchCount() {
		return launchCount;
	}

	public int getLastUpdateScript() {
		return lastUpdateScript;
	}

	public void bumpLastUpdateScript() {
		lastUpdateScript++;
	}

	public string getCurrentLanguage() {
		return currentLanguage;
	}

	public void setCurrentLanguage(string language) {
		currentLanguage = language;
	}

	public void itemPurchased(Item item) {
		purchasedItems.Add(item);
	}

	public bool isItemPurchased(Item item) {
		return purchasedItems.Contains(item);
	}

	public bool isAnyInAppPurchaseDone() {
		return purchasedItems.Count > 0;
	}
}
