/*
 * Builds a modal pop-up in one of two modes, picked by the case-sensitive type string passed to
 * initialize. "Property" shows an okay/cancel pair whose handlers switch scene. "shoes" shows a
 * single accept button that marks the given store item as bought. In both modes the pop-up then
 * moves under the object named Canvas, goes to the top of the sibling order, stretches to its
 * anchors and fires the "start" trigger on its NewsItemPanel child. A handler destroys the pop-up
 * after it runs, so each instance serves one choice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class ShoppingPopUpManager : MonoBehaviour {
    public Text description;
    public Image image;
    /// <summary>
    /// Only the "shoes" branch of initialize sets this; onShoesClick reads it when called with
    /// value 1.
    /// </summary>
    private PlayerStoreItem shoeItem;
    public Button okayButton;
    public Button cancelButton;
    public Button singleOkayButton;

    public void initialize (string popUpType,int itemType, PlayerStoreItem shoeitem = null){
	if(popUpType.Equals("Property")){
                    singleOkayButton.transform.parent.gameObject.SetActive(false);
                    okayButton.transform.parent.gameObject.SetActive(true);
                    description.text = LanguageManager.instance.formatString("Buy Properties to improve your lifestyle and energy recovery after each match");
                    // The sprite path ends with the item number, so an itemType of 3 loads
                    // Sprites/LifestyleItems/Property/3. StartMatchHomeManager passes the value
                    // returned by ShoppingItem.canCurrentMoneyBuyAnyProperty here.
                    image.sprite = Resources.Load<Sprite>("Sprites/LifestyleItems/" + popUpType + "/"+ itemType.ToString());
                    okayButton.onClick.AddListener(delegate {onPropertyClick(1);});
                    cancelButton.onClick.AddListener(delegate {onPropertyClick(0);});
                    okayButton.gameObject.GetComponentInChildren<Text>().text = LanguageManager.instance.formatString("OKAY");
                    cancelButton.gameObject.GetComponentInChildren<Text>().text = LanguageManager.instance.formatString("CANCEL");
                    cancelButton.gameObject.SetActive(true);
                    singleOkayButton.transform.parent.gameObject.SetActive(false);
		}else if(popUpType.Equals("shoes")){
                    singleOkayButton.transform.parent.gameObject.SetActive(false);
                    okayButton.transform.parent.gameObject.SetActive(true);
                    description.text = LanguageManager.instance.formatString("One of your teammates has offered you his old pair of shoes. They are good for 5 matches.");
	      image.sprite = Resources.Load<Sprite>("Sprites/StoreItems/" + popUpType + "/"+ popUpType);
                    shoeItem = shoeitem;
	      singleOkayButton.onClick.AddListener(delegate {onShoesClick(1);});
                    singleOkayButton.gameObject.GetComponentInChildren<Text>().text = LanguageManager.instance.formatString("ACCEPT");
                    singleOkayButton.transform.parent.gameObject.SetActive(true);
	      okayButton.transform.parent.gameObject.SetActive(false);
                }

        transform.SetParent(GameObject.Find("Canvas").transform);
        transform.SetAsLastSibling();
        // Zero offsets put every edge of the pop-up on its anchors, so it covers the area those
        // anchors span inside Canvas.
        transform.GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
        transform.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
        transform.FindChild("NewsItemPanel").gameObject.GetComponent<Animator>().SetTrigger("start");
    }

    public void onPropertyClick (int value = 0) {
        // Okay passes 1 and opens the ShoppingProperty scene; cancel, or any other value, goes on
        // to the Match scene.
        if(value == 1){
                GCSceneManager.switchSceneStatic("ShoppingProperty");
        }else{
            GCSceneManager.switchSceneStatic("Match");
        }
	okayButton.onClick.RemoveListener(delegate {onPropertyClick(1);});
	cancelButton.onClick.RemoveListener(delegate {onPropertyClick(0);});
        GameObject.Destroy(gameObject);
    }

  public void onShoesClick (int value = 0) {
        if(value == 1){
          // removeCategoryItems runs before the item is flagged as bought and given five matches,
          // which matches the pop-up text; updateItem runs last.
          shoeItem.removeCategoryItems();
          shoeItem.IsItemBought = true;
          shoeItem.MatchesRemaining = 5;
          shoeItem.updateItem();
        }
	okayButton.onClick.RemoveListener(delegate {onShoesClick(1);});
	cancelButton.onClick.RemoveListener(delegate {onShoesClick(0);});
        GameObject.Destroy(gameObject);
    }

}
