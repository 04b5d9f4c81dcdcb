using UnityEngine;
using DarkTonic.MasterAudio;

public class SoundPlayer : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Lets a UI event play a Master Audio sound by its name.
    /// </summary>
    public void playSound(string sound)
    {
        MasterAudio.PlaySound(sound);
    }


}
