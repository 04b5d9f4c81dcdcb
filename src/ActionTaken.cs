/*
 * Plain holder for one action's points, name and type. Values are set through the three-argument
 * constructor or the settable properties; the empty constructor leaves the strings null and the
 * points at 0.
 */
using UnityEngine;

public class ActionTaken {

	private float actionPoints;
	private string actionName;
	private string actionType;

	public ActionTaken () {

	}

	public ActionTaken (float activityPoints, string activityName, string actionType) {
		this.actionPoints = activityPoints;
		this.actionName = activityName;
		this.actionType = actionType;
	}

	public float ActionPoints {
		get {
			return this.actionPoints;
		}
		set {
			this.actionPoints = value;
		}
	}

	public string ActionName {
		get {
			return this.actionName;
		}
		set {
			this.actionName = value;
		}
	}

	public string ActionType {
		get {
			return this.actionType;
		}
		set {
			this.actionType = value;
		}
	}
}
