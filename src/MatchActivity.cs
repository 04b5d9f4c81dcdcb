/*
 * Holds the positions for one match activity: the camera, the ball, and lists of opponent and
 * player positions, all exposed through plain get/set properties.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchActivity 
{
	private MyMatchData.ActivityType activityType;
	private Vector2 cameraPosition;
	private Vector2 ballPosition;
	private List<Vector2> opponentPositions;
	private List<Vector2> playerPositions;

	/// <summary>
	/// Both lists start empty rather than null, so callers can add positions straight away.
	/// </summary>
	public MatchActivity ()
	{
		opponentPositions = new List<Vector2> ();
		playerPositions = new List<Vector2> ();
	}

	#region Properties

	public Vector2 CameraPosition {
		get {
			return cameraPosition;
		}
		set {
			cameraPosition = value;
		}
	}

	public Vector2 BallPosition {
		get {
			return ballPosition;
		}
		set {
			ballPosition = value;
		}
	}

	public List<Vector2> OpponentPositions {
		get {
			return opponentPositions;
		}
		set {
			opponentPositions = value;
		}
	}

	public List<Vector2> PlayerPositions {
		get {
			return playerPositions;
		}
		set {
			playerPositions = value;
		}
	}

	#endregion
}
