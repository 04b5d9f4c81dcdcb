using System;
using UnityEngine;

/// <summary>
/// One step of a screen tutorial, set in the Inspector: the message, where it is shown, how long
/// it stays and the object it points at.
/// </summary>
[Serializable]
public class TutorialStep {
	public MessageTarget messageTarget;
	public string message;
	public float timeToLive;
	public GameObject gameObjectInQuestion;
}
