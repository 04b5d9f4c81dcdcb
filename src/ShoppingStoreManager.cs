/*
 * Sets the lifestyle bar from the player's rating on start. It then plays the shop tiles' entry
 * animations one at a time in random order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ShoppingStoreManager : MonoBehaviour
{
    public GameObject lifestyleStatusBarImage;
    public List<GameObject> shoppingItemObjs;
    // Use this for initialization
    void Start()
    {
        if (lifestyleStatusBarImage != null)
        {
            // Cast before dividing, so a rating below the maximum gives a fraction instead of 0.
            lifestyleStatusBarImage.GetComponent<UnityEngine.UI.Image>().fillAmount = (float)(GameStateManager.instance.getGameData().Player.LifestyleRating) / Constants.MaxThreshold.Player.LIFESTYLE_RATING;
            lifestyleStatusBarImage.GetComponent<StatusBarController>().updateStatusBarColor();
        }

        StartCoroutine(AnimateShoppingTiles());
    }

    // Update is called once per frame
    void Update()
    {

    }

    /* Introduces a random randering of shopping tiles, to show motion */
    IEnumerator AnimateShoppingTiles()
    {
        // Consumes the list: each pass triggers one random tile and removes it, so every tile
        // animates exactly once. With 5 tiles the first starts at once and the last about 0.4
        // seconds later.
        while (shoppingItemObjs.Count > 0)
        {
            // The result is used as an index, so it must be below Count.
            int indexToAnimate = CommonUtils.getNextRandomInt(0, shoppingItemObjs.Count);
            shoppingItemObjs[indexToAnimate].GetComponent<Animator>().SetTrigger("start");
            shoppingItemObjs.RemoveAt(indexToAnimate);
            yield return new WaitForSeconds(0.1f);
        }
    }

}
