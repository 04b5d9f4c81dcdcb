using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Show the shoping items.
/// </summary>
public class ShoppingItemsManager : MonoBehaviour
{
    public GameObject shoppingItemPrefab;
    public GameObject shoppingItemBoughtPrefab;
    public GameObject shoppingItemsContainer;
    public GameObject lifestyleStatusBarImage;

    /// <summary>
    /// Metro prefabs.
    /// </summary>
    public GameObject[] metroPrefabs;
    /// <summary>
    /// Type of the item.
    /// </summary>
    public string itemType;
    private List<GameObject> shoppingItemObjs;
    /// <summary>
    /// Populate all shopping item in categories.
    /// </summary>
    void Start()
    {
        shoppingItemObjs = new List<GameObject>();
        // 296 is the lifestyle maximum and must match getBarValues.
        lifestyleStatusBarImage.GetComponent<Image>().fillAmount = (float)GameStateManager.instance.getGameData().Player.LifestyleRating / Constants.MaxThreshold.Player.LIFESTYLE_RATING;
        lifestyleStatusBarImage.GetComponent<StatusBarController>().updateStatusBarColor();

        // The old tiles are removed at the end of the frame, after the new ones are added in this
        // frame, so they are taken out of the container now and not counted in its height.
        UtilsGeneral.deleteChildren(shoppingItemsContainer);
        shoppingItemsContainer.transform.DetachChildren();

        List<ShoppingItem> items = ShoppingItem.loadAllShoppingItemOfCategory(itemType);
        
        int outerIndex = 0;
        int innerIndex = 0;
        // While three or more items remain, the metro prefabs are cycled in order. With fewer
        // left, the prefab whose child count equals the remainder is used, or index 0 if none
        // matches.
        while (outerIndex < items.Count)
        {
            if ((items.Count - outerIndex) < 3)
            {
                outerIndex += populateMetroPrefab(getMetroPrefabOfLength(items.Count - outerIndex), outerIndex, items);

            }
            else
            {
                // The index advances by the prefab's tile count, not by the number of items
                // filled.
                outerIndex += populateMetroPrefab(innerIndex, outerIndex, items);
                innerIndex = (innerIndex+1) % metroPrefabs.Length;
            }
        }        
        setMetroPrefabContainerHeight();
        StartCoroutine(AnimateShoppingTiles());
    }

    IEnumerator AnimateShoppingTiles()
    {
        while(shoppingItemObjs.Count > 0)
        {
            // Every tile animates once, in random order, 0.1 seconds apart.
            int indexToAnimate = CommonUtils.getNextRandomInt(0, shoppingItemObjs.Count);
            shoppingItemObjs[indexToAnimate].GetComponent<Animator>().SetTrigger("start");
            shoppingItemObjs.RemoveAt(indexToAnimate);
            yield return new WaitForSeconds(0.1f);         
        }
       
    }
    /// <summary>
    /// Sets the height of the shopping item container(if present).
    /// </summary>
    private void setMetroPrefabContainerHeight()
    {
       
        int shoppingItemContainerHeightCount = 0; //1=small item, 2=medium item, 3=large item
        foreach (Transform child in shoppingItemsContainer.transform)
        {
           
            // Each layout's flexibleHeight counts as height units: 1 small, 2 medium, 3 large.
            shoppingItemContainerHeightCount += (int)child.GetComponent<LayoutElement>().flexibleHeight;
        }
        LoggingUtils.Log("Height Count: " + shoppingItemContainerHeightCount);
       

        // One unit is 0.86 of the width divided by 3. For example width 900 gives 258 per unit.
        float height = (shoppingItemsContainer.GetComponent<RectTransform>().rect.width*0.86f/3)*shoppingItemContainerHeightCount;
        shoppingItemsContainer.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    }
    
    /// <summary>
    /// Determines the appropriate metro prefab for the total specified length.
    /// </summary>
    /// <returns>The metro prefab of length.</returns>
    /// <param name="length">Length.</param>
    private int getMetroPrefabOfLength(int length)
    {
        for (int i = 0; i < metroPrefabs.Length; i++)
        {
            if (metroPrefabs[i].transform.childCount == length)
            {
                return i;
            }
        }
        return 0;
    }


    /// <summary>
    /// Fills the metro prefab with proper shoppping tiles.
    /// </summary>
    /// <returns>The metro prefab.</returns>
    /// <param name="metroPrefabNum">Metro prefab number.</param>
    /// <param name="itemNum">Item number.</param>
    /// <param name="shoppingItems">Shopping items.</param>
    private int populateMetroPrefab(int metroPrefabNum, int itemNum, List<ShoppingItem> shoppingItems)
    {

        GameObject metroGameObj = Instantiate(metroPrefabs[metroPrefabNum]);
        foreach (Transform child in metroGameObj.transform)
        {
            // Tiles beyond the end of the list are left unfilled.
            if (itemNum < shoppingItems.Count)
            {
                Sprite itemIcon= Resources.Load<Sprite>("Sprites/LifestyleItems/" + itemType + "/" + shoppingItems[itemNum].ItemId);
                child.transform.FindChild("Icon").GetComponent<Image>().sprite = itemIcon;

                child.transform.FindChild("ItemName").GetComponent<Text>().text = LanguageManager.instance.formatString(shoppingItems[itemNum].Name);
                child.transform.FindChild("PriceText").GetComponent<Text>().text = LanguageManager.instance.formatString(shoppingItems[itemNum].Price.ToString());
                child.GetComponent<ShoppingItemPrefab>().shoppingItem = shoppingItems[itemNum];

                 shoppingItemObjs.Add(child.gameObject);
                itemNum++;
            }
        }
        metroGameObj.transform.SetParent(shoppingItemsContainer.transform);
        // The full tile count is returned even when some tiles were left unfilled, which pushes
        // the index past the end and stops the loop.
        return metroGameObj.transform.childCount;
    }

    /// <summary>
    /// Refresh status bar.
    /// </summary>
    void Update()
    {
        // This runs every frame, so the bar follows purchases made on this screen.
        lifestyleStatusBarImage.GetComponent<Image>().fillAmount = (float)GameStateManager.instance.getGameData().Player.LifestyleRating / Constants.MaxThreshold.Player.LIFESTYLE_RATING;
        lifestyleStatusBarImage.GetComponent<StatusBarController>().updateStatusBarColor();
    }

    /// <summary>
    /// Back.
    /// </summary>
    /// <param name="sceneName">Scene name.</param>
    public void onBackClick(string sceneName)
    {
        // Coming from another shopping scene goes to the given scene; otherwise back returns to
        // the last loaded level.
        if (GameStateManager.instance.getLastLoadedLevel() != null
            && (GameStateManager.instance.getLastLoadedLevel().Equals("ShoppingVehicles")
                || GameStateManager.instance.getLastLoadedLevel().Equals("ShoppingItems")
                || GameStateManager.instance.getLastLoadedLevel().Equals("ShoppingProperty")
                || GameStateManager.instance.getLastLoadedLevel().Equals("ShoppingStore")))
        {
            GCSceneManager.switchSceneStatic(sceneName);
        }
        else
        {
            GCSceneManager.switchSceneStatic(GameStateManager.instance.getLastLoadedLevel());
        }
    }
}
