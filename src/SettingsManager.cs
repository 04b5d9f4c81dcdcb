/*
 * Keeps sound in two states. On start, any mixer volume below 0.5 snaps to fully off and anything
 * else to fully on, with the on/off icons shown to match. Each toggle flips both mixer and music
 * volume between 0 and 1. The class also shows the current language and forwards purchase
 * restoring to StoreManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;


public class SettingsManager: MonoBehaviour
{

    public GameObject soundOff;
    public GameObject soundOn;
    public Text languageButtonText;

    // Use this for initialization
    void Start()
    {
        // For example, a stored mixer volume of 0.3 becomes 0 with the off icon, and 0.7 becomes 1
        // with the on icon. Music volume follows the mixer rather than its own stored value.
        if (PersistentAudioSettings.MixerVolume < 0.5f)
        {
            PersistentAudioSettings.MixerVolume = 0f;
            PersistentAudioSettings.MusicVolume = 0f;
            soundOn.SetActive(false);
            soundOff.SetActive(true);
        }
        else
        {
            PersistentAudioSettings.MixerVolume = 1f;
            PersistentAudioSettings.MusicVolume = 1f;
            soundOn.SetActive(true);
            soundOff.SetActive(false);
        }
        languageButtonText.text = GameStateManager.instance.getGameData().getCurrentLanguage();

    }
		
    public void toggleSound()
    {
        if (PersistentAudioSettings.MixerVolume < 0.5f)
        {
            PersistentAudioSettings.MixerVolume = 1f;
            PersistentAudioSettings.MusicVolume = 1f;
            soundOn.SetActive(true);
            soundOff.SetActive(false);
        }
        else
        {
            PersistentAudioSettings.MixerVolume = 0f;
            PersistentAudioSettings.MusicVolume = 0f;
            soundOn.SetActive(false);
            soundOff.SetActive(true);
        }
    }

    public void restorePurchases()
    {
        StoreManager.instance.restoreTransactions();
    }

}
