using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary> 
/// Store dialog manager : This component is used to handle a store dialog, generate store items
///                         and show properties of each item
/// </summary>
public class StoreDialogManager : MonoBehaviour {

	/// <summary>Name of the store dialog to display</summary>
	public String dialogName;
	/// <summary>Panel to display store items</summary>
	public GameObject itemsContainerPanel;
	/// <summary>Prefab object of store items</summary>
	public GameObject itemPanelPrefab;
	/// <summary>Prefab object of store item properties</summary>
	public GameObject propertyPrefab;
		
	/// <summary>Initialises the dialog</summary>
	private void Start() 
	{
		init ();
	}
	
	/// <summary>Initialises the dialog by loading the store items from game data</summary>
	public void init()
	{
		// First delete in case this is a reload
		UtilsGeneral.deleteChildren (itemsContainerPanel);
		// Items come from the current player's id plus dialogName, so each dialog lists only its
		// own store category for this career.
		List<PlayerStoreItem> playerStoreItems = PlayerStoreItem.loadPlayerStoreItems (
			GameStateManager.instance.getGameData ().Player.PlayerId, dialogName);
		int itemCount = 0;
		int itemPropertiesCount = 0;
		// Display each row 
		foreach (PlayerStoreItem playerStoreItem in playerStoreItems)
		{
			// Reset per item so the property spacing below divides by this item's property count,
			// not a running total.
			itemPropertiesCount = 0;
			// Step 1 -Instantiate item and set name
			GameObject itemPanel = UnityEngine.Object.Instantiate(itemPanelPrefab);
			// Set its transform parent 
			itemPanel.transform.SetParent(itemsContainerPanel.transform);
			itemPanel.name = playerStoreItem.ItemName;
			// Load for onclick events
			itemPanel.GetComponent<StoreItemManager>().playerStoreItem = playerStoreItem;
			
			// Manager names of buttons
			if(dialogName.Equals("agent")||dialogName.Equals("trainer"))
			{
				// FindChild returns null when the prefab has no "BuyButton", so both the button
				// and its Text are checked before relabelling.
				Transform buyButton = itemPanel.transform.FindChild("BuyButton");
				if(buyButton  != null && buyButton.GetComponentInChildren<Text>() != null)
				{
					buyButton.GetComponentInChildren<Text>().text = "HIRE";
				}
			}
			
			// Step 2 - Display prices (premium + non-premium) 
			if(playerStoreItem.IsItemPremium)
			{
				// Premium prices get a leading space and no coin icon; only non-premium items show
				// CoinImage as the currency mark.
				itemPanel.transform.FindChild("PriceText").GetComponent<Text>().text = 
					LanguageManager.instance.formatString(" {0}",playerStoreItem.ItemPrice.ToString());
			}
			else
			{
				itemPanel.transform.FindChild("PriceText").GetComponent<Text>().text = 
						LanguageManager.instance.formatString(playerStoreItem.ItemPrice.ToString());
				itemPanel.transform.FindChild("CoinImage").gameObject.SetActive(true);
			}

			// Step 3 - Sprite required for item
			itemPanel.transform.FindChild("ItemImage").GetComponent<Image>().sprite = 
									Resources.Load<Sprite>("Sprites/StoreItems/" 
									                       + playerStoreItem.ItemCategory + "/" + playerStoreItem.ItemName);

			// Step 4 - Properties panel
			Transform propertiesPanel = itemPanel.transform.FindChild ("PropertiesPanel");

			// Step 4b - Display all item properties in propeties panel
			foreach(String key in playerStoreItem.ItemProperties.Keys)
			{
				// One property panel per key; the key is both the panel name and the lookup text
				// for the label.
				GameObject propertyPanel = UnityEngine.Object.Instantiate(propertyPrefab);
				// Set its transform parent 
				propertyPanel.transform.SetParent(propertiesPanel);
				propertyPanel.name = key;
				// Every value except "duration" is shown as a percentage, e.g. 10 becomes "10 %",
				// while duration stays "10".
				propertyPanel.transform.FindChild("PropertyText").GetComponent<Text>().text = 
					LanguageManager.instance.formatString(key).ToUpper();
				// load property value
				String propertyValue = LanguageManager.instance.formatString ("{0}", playerStoreItem.ItemProperties [key].ToString ());
				// Skip % for durations
				if(!"duration".Equals(key))
				{
					// Add in % for rates
					propertyValue = propertyValue + " %";
				}
				propertyPanel.transform.FindChild("PropertyValText").GetComponent<Text>().text = propertyValue;
				itemPropertiesCount++;
			}

			// Step 5 - Show Owned tag if bought and matches remain
			if(playerStoreItem.IsItemBought && playerStoreItem.MatchesRemaining > 0)
			{
				// The owned state needs both a purchase and matches left; once MatchesRemaining
				// hits 0 the item shows as buyable again.
				Transform boughtImagePanel = itemPanel.transform.FindChild("BoughtImagePanel");
				boughtImagePanel.gameObject.SetActive(true);
				
				Transform matchesRemainingPanel = itemPanel.transform.FindChild("MatchesRemainingPanel");
				matchesRemainingPanel.transform.FindChild("PropertyValText").GetComponent<Text>().text =
					LanguageManager.instance.formatString(playerStoreItem.MatchesRemaining.ToString());
				
				matchesRemainingPanel.gameObject.SetActive(true);

				// Hiding the buy button and price stops a second purchase while the item is still
				// active.
				itemPanel.transform.FindChild("BuyButton").gameObject.SetActive(false);
				itemPanel.transform.FindChild("PriceText").gameObject.SetActive(false);
			}

			// Step 6 - Show Lock if star rating is not reached
			if(playerStoreItem.IsItemLocked(GameStateManager.instance.getGameData().Player))
			{
				// The lock panel is drawn on top of whatever state the item already has, so an
				// owned item can also show as locked.
				Transform lockImagePanel = itemPanel.transform.FindChild("LockImagePanel");
				lockImagePanel.gameObject.SetActive(true);
				
				Transform unlockPanel = itemPanel.transform.FindChild("UnlockPanel");
				unlockPanel.transform.FindChild("PropertyText").GetComponent<Text>().text =
					LanguageManager.instance.formatString("Unlocks at Star Rating {0}", playerStoreItem.IsItemLockedVal.ToString());
				
				unlockPanel.gameObject.SetActive(true);
			}

			// Step 7 - Calculate padding and spacing
			if(propertiesPanel.GetComponent<HorizontalLayoutGroup> ()!=null)
			{
				// The gaps together take 5% of the panel width, e.g. a 400-wide panel with 3
				// properties gives 400*0.05/2 = 10 per gap; with one property or none there is no gap,
				// and the divisor stays at least 1.
				float propertySpacing = propertiesPanel.GetComponent<RectTransform> ().rect.width * 0.05f / Math.Max(itemPropertiesCount - 1, 1);
				// A width of 0 happens before layout has run, so the fallback uses 65% of the
				// container width as the estimated panel width.
				if(propertySpacing == 0.0f)
				{
					propertySpacing = itemsContainerPanel.GetComponent<RectTransform> ().rect.width * 0.65f * 0.05f / Math.Max(itemPropertiesCount - 1, 1);
				}
				propertiesPanel.GetComponent<HorizontalLayoutGroup> ().spacing = propertySpacing;
			}
			else if(propertiesPanel.GetComponent<VerticalLayoutGroup> ()!=null)
			{
				float propertySpacing = propertiesPanel.gameObject.GetComponent<RectTransform> ().rect.height * 0.05f / Math.Max(itemPropertiesCount - 1, 1);
				if(propertySpacing == 0.0f)
				{
					// The vertical fallback estimates the panel as 80% of the container height.
					propertySpacing = itemsContainerPanel.GetComponent<RectTransform> ().rect.height * 0.8f * 0.05f / Math.Max(itemPropertiesCount - 1, 1);
				}
				propertiesPanel.GetComponent<VerticalLayoutGroup> ().spacing = propertySpacing;
			}
			
			itemCount++;
		}

		// Calculate item spacing 
		if(itemsContainerPanel.GetComponent<HorizontalLayoutGroup> ()!=null)
		{
			// Item gaps use 5% of the container size split across itemCount-1 gaps, e.g. 1000 wide
			// with 5 items gives 12.5; with one item or none the divisor stays at least 1.
			itemsContainerPanel.GetComponent<HorizontalLayoutGroup> ().spacing 
				= itemsContainerPanel.GetComponent<RectTransform>().rect.width*0.05f/Math.Max(itemCount-1, 1);
			
		}
		else if(itemsContainerPanel.GetComponent<VerticalLayoutGroup> ()!=null)
		{
			itemsContainerPanel.GetComponent<VerticalLayoutGroup> ().spacing 
				= itemsContainerPanel.GetComponent<RectTransform>().rect.height*0.05f/Math.Max(itemCount-1, 1);
		}
		
	}
}
