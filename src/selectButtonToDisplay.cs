/*
 * On start, shows either the play button or the other button, depending on the scene name held by
 * the Canvas's GCSceneManager and on its static flags.
 */
using System;
using System.Xml.Schema;
using UnityEngine;
using UnityEngine.UI;

public class selectButtonToDisplay : MonoBehaviour {

    public GameObject playButton;
    public GameObject otherButton;
    void Start()
    {
        bool playGameScreen = false;
        if (GameObject.Find("Canvas").GetComponent<GCSceneManager>().sceneName.Contains("Shopping"))
        {
            // In shopping scenes, play shows only after coming from Home and when the shopping
            // panel was not opened consecutively.
            playGameScreen = GameStateManager.instance.getLastLoadedLevel().Equals("Home") && !GCSceneManager.isConsecutiveShoppingPanelOpened;
        }
        else
        {
            playGameScreen = GCSceneManager.isPlayButton;
        }
        if (playGameScreen)
        {
            playButton.SetActive(true);
            otherButton.SetActive(false);
            // Clears the flag, so one setting yields one play button.
            GCSceneManager.isPlayButton = false;
        }
        else
        {
            playButton.SetActive(false);
            otherButton.SetActive(true);
        }
    }
}
