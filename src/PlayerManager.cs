/*
 * Moves one outfield figure toward the ball and keeps its facing sprite and run animation in step
 * with the ball. FixedUpdate starts a stopped figure when the ball, or for the player's own figure
 * the visible landing marker, comes into range. It then steps the figure toward that target each
 * physics tick and fires a run trigger only when the direction changes. The group methods iterate
 * the shared parent's children, skipping any tagged Goalie, to stop, start or reset all figures.
 * The shared isMyPlayerRunning flag keeps every moving figure chasing once the player's own figure
 * has started, until stopAllPlayers clears it.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerManager : MonoBehaviour {
	public enum RunDirection {Up, Down, Right, Left, Stop};
	public bool isPlayer;
	public bool isOffside;
	/// <summary>
	/// Maximum step per physics tick for MoveTowards; init randomises it once.
	/// </summary>
	[Range(0.02f,0.1f)]
	public float playerSpeed = 0.04f;
	[Range(2f,4.5f)]
	public float playerMovementRadius = 2.5f;
	/// <summary>
	/// While this is set, FixedUpdate neither starts nor moves the figure.
	/// </summary>
	public bool permanentStop;
	public RuntimeAnimatorController cupKitAnimatorController;
	public Sprite cupIdleSprite;
	/// <summary>
	/// These flags record which way the figure faces, so setDirectionSprite sends a turn trigger
	/// only on a change; setSpriteFlags keeps at most one of them true.
	/// </summary>
	private bool isUpSprite = false;
	private	bool isDownSprite = false;
	private	bool isRightSprite = false;
	private	bool isLeftSprite = false;
	private bool isInitialized = false;
	private Vector3 initialPosition;
	/// <summary>
	/// Direction of the last run trigger sent; empty means none, so the next run in any direction
	/// fires a trigger.
	/// </summary>
	private string lastDirection = string.Empty;
	/// <summary>
	/// Renderer of the landing-spot object found by name in Start; while it is enabled, its
	/// position stands in for where the ball will land.
	/// </summary>
	private SpriteRenderer spriteRenderer;

	public GameObject mememe;
	public GameObject ball;
	public GameObject ballLandingSpot;
	public  bool isMoving;
	public  bool isMovable;
	public  bool isChargingDefender;
	/// <summary>
	/// Set by init, reset and stopPlayer, so nothing runs until a start method clears it.
	/// </summary>
	public bool hardStop = false;
	private string animTrigger;
	public PassingDifficulty passingLevel;

	void init() {
		isUpSprite = false;
		isDownSprite = false;
		isRightSprite = false;
		isLeftSprite = false;
		setDirectionSprite ();
		// Scales the inspector speed by 0.85 plus 0.3 times the random draw: from 0.04, a draw of
		// 0 gives 0.034 and a draw of 0.5 leaves 0.04.
		playerSpeed = (float)(CommonUtils.getNextRandomDouble () * (playerSpeed * 1.15f - playerSpeed * 0.85f) + playerSpeed * 0.85f);
		initialPosition = transform.position;
		isMoving = false;
		hardStop = true;
		isInitialized = true;
            GameStateManager.instance.getGameData().isMyPlayerRunning = false;
	}

	public void reset() {
		isMoving = false;
		isUpSprite = false;
		isDownSprite = false;
		isRightSprite = false;
		isLeftSprite = false;
		lastDirection = string.Empty;
		this.transform.position = initialPosition;	
		setDirectionSprite ();
		isMoving = false;
		hardStop = true;
	}

    // Use this for initialization
    void Start () {
		spriteRenderer = GameObject.Find ("SpriteRendererGO").GetComponent<SpriteRenderer> ();
		// The animator is off while a non-league match swaps in the cup controller and idle
		// sprite, and it is turned back on before init sends its first turn trigger.
		gameObject.GetComponent<Animator> ().enabled = false;
		isInitialized = false;
        if (GameStateManager.instance.getGameData().MyMatchData != null
            && !GameStateManager.instance.getGameData().MyMatchData.isLeagueMatch)
        {
            gameObject.GetComponent<Animator>().runtimeAnimatorController = cupKitAnimatorController;
            gameObject.GetComponent<SpriteRenderer>().sprite = cupIdleSprite;
        }
        gameObject.GetComponent<Animator> ().enabled = true;
        init();
    }

    bool isBallNear() {
		Vector3 ballPosition = new Vector3(ball.transform.position.x, transform.position.y , ball.transform.position.z);
		// Compares positions in the ground plane by lowering the ball to this figure's height; a
		// charging defender counts the ball as near at any distance.
		return Vector3.Distance(transform.position, ballPosition) < playerMovementRadius || isChargingDefender;
	}

	bool isBallLandingNear() {
		Vector3 ballLandingPosition = new Vector3(ball.transform.position.x, transform.position.y , ball.transform.position.z);
		if (spriteRenderer.enabled) {
			ballLandingPosition = new Vector3 (spriteRenderer.gameObject.transform.position.x, transform.position.y, spriteRenderer.gameObject.transform.position.z);
		}
		// With playerMovementRadius 2.5, the landing point counts when it is more than 0.3 and
		// less than 3.25 units away; with no visible marker, the ball's ground position is used.
		return Vector3.Distance (transform.position, ballLandingPosition) < playerMovementRadius * 1.3f && Vector3.Distance (transform.position, ballLandingPosition) > 0.3f;
	}

	bool isBallMoving() {
		return ball.GetComponent<Rigidbody>().velocity.magnitude > 0;
	}

	bool isBallTouching() {
		Vector3 ballTouchingPosition = ball.transform.position;
		// A ball below 0.5 in height is compared on the ground plane; a higher ball must be within
		// 0.1 in all three axes, so one passing overhead does not touch.
		if (ball.transform.position.y < 0.5f) {
			ballTouchingPosition.y = transform.position.y;
		}
		return Vector3.Distance(transform.position, ballTouchingPosition) <= 0.1f;
	}

	void FixedUpdate () {
		if (isInitialized) {
			if (isBallTouching()) {
			// The touch is reported to the ball on every tick that it holds, before any movement.
			ball.GetComponent<BallManager> ().ballTouching (transform.GetComponent<BoxCollider>());
			}
			//ballLandingSpot should be processed only by my player
			bool ballLandingNear = isBallLandingNear () && spriteRenderer.enabled && isPlayer;
			//this check is made to avoid ClubKit player, Opponent players runnning towards ball because of minor touch from os
			if (!isMovable && !isMoving && !hardStop && !permanentStop && (isBallNear () || ballLandingNear) ) {
				// Starting only sets isMoving and turns the figure toward the ball; the first step
				// comes on the next tick.
				isMoving = true;
				setDirectionSprite ();
				return;
			}


			if (isMoving && !permanentStop && !hardStop) {
				bool shouldIPlayerMoveNow = false;
				// Once the player's own figure has been near the ball, the shared flag keeps every
				// moving figure chasing even outside its radius.
				if ( isBallNear () || GameStateManager.instance.getGameData().isMyPlayerRunning) { 
					if (isPlayer) {
						GameStateManager.instance.getGameData().isMyPlayerRunning = true;
					}

                    Vector3 ballPosition = new Vector3(ball.transform.position.x, transform.position.y, ball.transform.position.z);
                    // The target keeps the figure's own height, so it slides over the ground by at
                    // most playerSpeed per tick.
                    transform.position = Vector3.MoveTowards (transform.position, ballPosition, playerSpeed);

					shouldIPlayerMoveNow = true;
				} else if (ballLandingNear) {
					Vector3 ballLandingPosition = new Vector3(spriteRenderer.gameObject.transform.position.x, transform.position.y, spriteRenderer.gameObject.transform.position.z);
					transform.position = Vector3.MoveTowards (transform.position, ballLandingPosition, playerSpeed);
					shouldIPlayerMoveNow = true;
				} else if (!isPlayer) {
					// An opponent with nothing in range goes idle with hardStop cleared, so
					// proximity can start it again; the player's own figure keeps isMoving.
					isMoving = false;
					isMovable = false;
					hardStop = false;
					lastDirection = string.Empty;
					setDirectionSprite ();
				}

				// Uses the same ball-to-figure direction as setDirectionSprite, so the run trigger
				// and the facing agree.
				string direction = getDirection().ToString();
				if (!lastDirection.Equals(direction) && shouldIPlayerMoveNow) {	//make sure situation is appropriate
					if (isPlayer || (!isPlayer && isBallNear()) ){	//make sure your player and nearby opponent players will be run

						Debug.Log (gameObject.name+"\n"+lastDirection + "\n" + direction+"\n"+shouldIPlayerMoveNow+"\n"+isPlayer+"\n"+ isBallNear()+"\n");
						setDirectionSprite ();
						gameObject.GetComponent<Animator> ().SetTrigger ("playerRun"+ direction);	//triggerring only once in one direction
						lastDirection = direction;
					}
				}
				// An idle opponent with the ball out of range keeps turning to face it.
				if(!isPlayer && !shouldIPlayerMoveNow && !isBallNear()) {
					setDirectionSprite ();
				}
			} else {
				AnimatorStateInfo currentState = gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
				// If an opponent run clip is still playing while the figure is stopped, clearing
				// the flags makes setDirectionSprite send a fresh turn even when the facing is
				// unchanged.
				if(currentState.IsName("OppRunDownAnim") || currentState.IsName("OppRunUpAnim") ||  currentState.IsName("OppRunRightAnim") ||  currentState.IsName("OppRunLeftAnim")) {
					setSpriteFlags(false, false, false, false);
				}
				setDirectionSprite ();
			}
		}
    }

	/// <summary>
	/// Starts from the ball position and, for a diagonal run, replaces one coordinate with the
	/// other times a tangent; e.g. a Left run with angleRight over 30 and angleTop under 60 sets z
	/// to ball x times tan 30 degrees, about 0.577 times x.
	/// </summary>
	Vector3 findTargetPosition(Vector3 playerPosition, Vector3 ballPosition) {
		Vector3 targetPosition = new Vector3 ();
		targetPosition = ballPosition;

		RunDirection mainRunDirection = getDirection (transform.position, ball.transform.position);
		Vector3 newDirection = (ball.transform.position - transform.position).normalized; 
		float angleRight = Vector2.Angle (new Vector2 (1, 0), new Vector2(newDirection.x, newDirection.z));
		float angleTop = Vector2.Angle (new Vector2 (0, 1), new Vector2(newDirection.x, newDirection.z)); 

		if (mainRunDirection == RunDirection.Left && angleRight > 30) {
			if (angleTop < 60) {
				targetPosition.z = ballPosition.x * Mathf.Tan (0.5235988f);  //30
			} else if (angleTop > 120) {
				targetPosition.z = ballPosition.x * Mathf.Tan (5.7595863f);	//330
			}
		} 

		if (mainRunDirection  == RunDirection.Right && angleRight < 150) {
			if (angleTop < 60) {
				targetPosition.z = ballPosition.x * Mathf.Tan (2.6179938f);  //150
			} else if (angleTop > 120) {
				targetPosition.z = ballPosition.x * Mathf.Tan (3.6651914f);		//210
			}
		} 

		if (mainRunDirection  == RunDirection.Down && angleTop > 30) {
			if (angleRight < 60) {
				targetPosition.x = ballPosition.z / Mathf.Tan (1.0471976f); //60
			} else if (angleRight > 120) {
				targetPosition.x = ballPosition.z / Mathf.Tan (2.0943952f);	//120
			}
		} 

		if (mainRunDirection  == RunDirection.Up && angleTop < 150) {
			if (angleRight < 60) {
				targetPosition.x = ballPosition.z / Mathf.Tan (5.2359877f);	 //300
			} else if (angleRight > 120) {
				targetPosition.x = ballPosition.z / Mathf.Tan (4.1887903f);			//240
			}
		} 
		return targetPosition;
	}

	public void setDirectionAnim(string trigger) {
		gameObject.GetComponent<Animator> ().SetTrigger ("playerStop");
		gameObject.GetComponent<Animator> ().SetTrigger (trigger);
	}

	/// <summary>
	/// Classifies target minus source by its angles to +x and +z in the ground plane, whereas the
	/// parameterless overload uses source minus target, so for the same figure and ball the two
	/// give opposite labels.
	/// </summary>
	RunDirection getDirection(Vector3 source, Vector3 target) {
		Vector3 newDirection = (target - source).normalized; 
		float angleRight = Vector2.Angle (new Vector2 (1, 0), new Vector2(newDirection.x, newDirection.z));
		float angleTop = Vector2.Angle (new Vector2 (0, 1), new Vector2(newDirection.x, newDirection.z));
		// Example: a vector along +x is Left, along -x Right, along +z Down, and along -z Up.
		if (angleRight <= 45) {
			return RunDirection.Left;
		}
		if (angleRight >= 135) {
			return RunDirection.Right;
		}
		if (angleTop < 45) {
			return RunDirection.Down;
		}
		if (angleTop > 135) {
			return RunDirection.Up;
		}
		return RunDirection.Up;	
	}

	RunDirection getDirection() {
		Vector3 source = transform.position;
		Vector3 target = ball.transform.position;
		// A ball at lower x than the figure gives an angleRight near 0, and so the label Left.
		Vector3 newDirection = (source - target).normalized; 
		float angleRight = Vector2.Angle (new Vector2 (1, 0), new Vector2(newDirection.x, newDirection.z));
		float angleTop = Vector2.Angle (new Vector2 (0, 1), new Vector2(newDirection.x, newDirection.z));
		if (angleRight <= 45) {
			return RunDirection.Left;
		}
		if (angleRight >= 135) {
			return RunDirection.Right;
		}
		if (angleTop < 45) {
			return RunDirection.Down;
		}
		if (angleTop > 135) {
			return RunDirection.Up;
		}
		return RunDirection.Up;	
	}

	public void setDirectionSprite() {
		RunDirection mainRunDirection = getDirection ();
		// Each branch sends a stop and a turn trigger only when the figure is not already facing
		// that way, then sets that direction's flag alone.
		if (mainRunDirection == RunDirection.Left && !isLeftSprite) {
			setDirectionAnim ("turnLeft");
			setSpriteFlags (false, false, false, true);
		} 

		if (mainRunDirection  == RunDirection.Right  && !isRightSprite) {
			setDirectionAnim ("turnRight");
			setSpriteFlags (false, false, true, false);
		} 

		if (mainRunDirection  == RunDirection.Down  && !isDownSprite) {
			setDirectionAnim ("turnDown");
			setSpriteFlags (false, true, false, false);
		} 

		if (mainRunDirection  == RunDirection.Up  && !isUpSprite) {
			setDirectionAnim ("turnUp");
			setSpriteFlags (true, false, false, false);
		} 	
	}

	void setSpriteFlags(bool up, bool down, bool right, bool left) {
		isUpSprite = up;
		isDownSprite = down;
		isRightSprite = right;
		isLeftSprite = left;
	}


	public void stopPlayer() {
		hardStop = true;
		isMoving = false;
		isMovable = false;
		isUpSprite = false;
		isDownSprite = false;
		isRightSprite = false;
		isLeftSprite = false;
		// Every player forgets lastDirection, so the run trigger fires again when it restarts,
		// even in the same direction: the stop below has left the run animation.
		lastDirection = string.Empty;
		// Clears pending run and turn triggers so that none set before the stop can fire after it;
		// because the flags are cleared, setDirectionSprite then always sends a new turn.
		resetAnimator();
		setDirectionSprite ();
	}

	private void resetAnimator() {
		string trigger = "playerRun";
		// The names are built from the enum names, so they match the run triggers set in
		// FixedUpdate and the turn triggers set in setDirectionSprite.
		gameObject.GetComponent<Animator> ().ResetTrigger ("" + trigger+RunDirection.Up);
		gameObject.GetComponent<Animator> ().ResetTrigger ("" + trigger+RunDirection.Down);
		gameObject.GetComponent<Animator> ().ResetTrigger ("" + trigger+RunDirection.Right);
		gameObject.GetComponent<Animator> ().ResetTrigger ("" + trigger+RunDirection.Left);
		trigger = "turn";
		gameObject.GetComponent<Animator> ().ResetTrigger ("" + trigger+RunDirection.Up);
		gameObject.GetComponent<Animator> ().ResetTrigger ("" + trigger+RunDirection.Down);
		gameObject.GetComponent<Animator> ().ResetTrigger ("" + trigger+RunDirection.Right);
		gameObject.GetComponent<Animator> ().ResetTrigger ("" + trigger+RunDirection.Left);
	}

	private void startPlayer() {
		// Only movable figures start moving at once; the others just lose hardStop and wait for
		// the range check in FixedUpdate.
		isMoving = isMovable;
		hardStop = false;
	}

	private void startIfMyPlayer() {
		if (isPlayer) {
			isMoving = isMovable;
			hardStop = false;
		}
	}

	private void startIfOpponentPlayer() {
		if (!isPlayer) {
			isMoving = isMovable;
			hardStop = false;
		}
	}

	private void startIfChargingDefender() {
		// Only opponents that are charging defenders start; such a figure always counts the ball
		// as near.
		if (!isPlayer && isChargingDefender) {
			isMoving = isMovable;
			hardStop = false;
		}
	}


	public void stopAllPlayers() {
        // The shared chase flag is cleared first, so no figure keeps running on it after the stop.
        GameStateManager.instance.getGameData().isMyPlayerRunning = false;
		// Every non-goalie sibling, this one included, must carry a PlayerManager, because the
		// GetComponent result is used directly.
		foreach(Transform child in transform.parent) {
			if (!child.tag.Equals ("Goalie")) {
				child.gameObject.GetComponent<PlayerManager> ().stopPlayer();
			}
		}
	}

	public void startAllPlayers() {
		foreach(Transform child in transform.parent) {
			if (!child.tag.Equals ("Goalie")) {
				child.gameObject.GetComponent<PlayerManager> ().startPlayer();
			}
		}
	}

	public void startMyPlayers() {
		foreach(Transform child in transform.parent) {
			if (!child.tag.Equals ("Goalie")) {
				child.gameObject.GetComponent<PlayerManager> ().startIfMyPlayer();
			}
		}
	}

	public void startOpponentPlayers() {
		foreach(Transform child in transform.parent) {
			if (!child.tag.Equals ("Goalie")) {
				child.gameObject.GetComponent<PlayerManager> ().startIfOpponentPlayer();
			}
		}
	}

	public void startChargingDefenders() {
		foreach(Transform child in transform.parent) {
			if (!child.tag.Equals ("Goalie")) {
				child.gameObject.GetComponent<PlayerManager> ().startIfChargingDefender();
			}
		}
	}

    public void resetAll() {
		foreach(Transform child in transform.parent) {
			// Nothing is reset unless this instance has run init; the children's own flags are not
			// checked.
			if (!child.tag.Equals ("Goalie") && isInitialized) {
				child.gameObject.GetComponent<PlayerManager> ().reset();
			}
		}
	}

	public void hideMarker() {
		// The marker is hidden only if it is currently active.
		if (mememe != null && mememe.gameObject.activeSelf == true) {
			mememe.SetActive (false);
		}
	}
}
