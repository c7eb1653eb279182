/*
 * Drives a physics ball from device tilt. UI and room events reset the ball and camera, tween the
 * ball into place and set alive, after which FixedUpdate turns the tilt, taken relative to a
 * stored zeroAcceleration, into forces. FixedUpdate also watches for a fall below deactivateLimit
 * or a wall hit and raises OnGameOver, after which BallInit returns the ball to its waiting state.
 * LateUpdate makes the camera container follow the ball and lean with its movement. The flags
 * alive, calibrating, dropForceAdded and deathWaitingStarted are shared across these methods and
 * cleared by the start and calibration handlers.
 */
using UnityEngine;
using System.Collections;

public class PlayerScript : MonoBehaviour {

	/// <summary>
	/// Raised with 1 when the ball falls below deactivateLimit and with 2 at the end of
	/// WaitBeforeDeath after a wall hit.
	/// </summary>
	public delegate void GameOver(int _reason);
    public static event GameOver OnGameOver;

	float speed                       = 4750f;
	Vector3 playerInitPosition        = new Vector3(0f, 25f, 0f);
	float playerReadyPositionY        = 17f;
	float playerStartPositionY        = 1.4f;
	Vector3 cameraStartPosition       = new Vector3(0f, 15f, 0f);
	float sensitivity                 = 0.5f;
	/// <summary>
	/// Dead zone: tilt components whose magnitude is below this become zero.
	/// </summary>
	float movementZeroLimit           = 0.03f;
	/// <summary>
	/// Device acceleration treated as level; movement is measured relative to it.
	/// </summary>
	Vector3 zeroAcceleration          = Vector3.zero;
	bool zeroPositionScreenUp         = true;
	bool alive                        = false;
	bool calibrating                  = false;
	/// <summary>
	/// Set by OnCalibrationSet. In mode 1 SetCalibration takes the raw current Input.acceleration;
	/// in mode 2 the input manager's zero is used.
	/// </summary>
	int calibration                   = 1;
	
	Vector3 movement                  = Vector3.zero;
	float lowPassFactor               = 0.9f;
	Vector3 lowPassAccel              = Vector3.zero;
	int layerMask                     = 2048;
	float dragOnFloor                 = 4f;
	float dragInAir                   = 1f;
	/// <summary>
	/// Together with deathWaitingStarted, makes the fall impulse and the death coroutine each run
	/// once per life.
	/// </summary>
	bool dropForceAdded               = false;
	bool deathWaitingStarted          = false;

	public GameObject playerObject;
	public GameObject playerTrail;
	public GameObject cameraContainer;	
	Rigidbody playerRigidBody;
	BallScript playerBallScript;
	Transform playerTransform;
	/// <summary>
	/// Height below which the ball counts as fallen; read from the game manager when a game starts.
	/// </summary>
	float deactivateLimit;
	AudioObject soundBallRoll;

	/// <summary>
	/// Handlers are removed again in OnDisable, so the static events keep no reference to a
	/// disabled component.
	/// </summary>
	void OnEnable() {
		UIManager.OnGameStarted += OnGameStarted;
		UIManager.OnManualCalibrationStarted += OnManualCalibrationStarted;
		UIManager.OnManualCalibrationSetClicked += OnManualCalibrationSetClicked;
		UIManager.OnManualCalibrationEnded += OnManualCalibrationEnded;
		RoomScript.OnPlayerActivatedDoor += OnPlayerActivatedDoor;
		UIManager.OnCalibrationSet += OnCalibrationSet;
	}
	void OnDisable() {
		UIManager.OnGameStarted -= OnGameStarted;
		UIManager.OnManualCalibrationStarted -= OnManualCalibrationStarted;
		UIManager.OnManualCalibrationSetClicked -= OnManualCalibrationSetClicked;
		UIManager.OnManualCalibrationEnded -= OnManualCalibrationEnded;
		RoomScript.OnPlayerActivatedDoor -= OnPlayerActivatedDoor;
		UIManager.OnCalibrationSet -= OnCalibrationSet;
	}
	void Awake () {
		playerRigidBody  = playerObject.GetComponent<Rigidbody>();
		playerBallScript = playerObject.GetComponent<BallScript>();
		playerTransform  = playerObject.transform;
		BallInit(true);
	}

	void OnCalibrationSet(int _mode) {
		calibration = _mode;
		if(_mode == 2) {
			zeroAcceleration = Manager.instance.inputManager.GetZeroAcceleration();
		}
	}
	/// <summary>
	/// The ball stays kinematic during the tween down to playerStartPositionY, and BallPlayReady
	/// turns physics back on when the tween completes.
	/// </summary>
	void OnGameStarted() {
		deactivateLimit = Manager.instance.gameManager.getDeactivateLimit();
		playerRigidBody.isKinematic          = true;
		playerRigidBody.constraints          = RigidbodyConstraints.None;
		LeanTween.moveLocalY(playerObject, playerStartPositionY, 0.4f).setOnComplete(BallPlayReady).setEase(LeanTweenType.easeOutQuad);
	}

	/// <summary>
	/// Resets the ball, camera and flags as BallPlayReady does, but with no tween, and sets
	/// calibrating so FixedUpdate skips the fall and wall checks.
	/// </summary>
	void OnManualCalibrationStarted() {
		zeroAcceleration = Manager.instance.inputManager.GetZeroAcceleration();
		playerRigidBody.isKinematic          = deathWaitingStarted = dropForceAdded = false;
		playerRigidBody.constraints          = RigidbodyConstraints.None;
		playerRigidBody.velocity             = playerRigidBody.angularVelocity = Vector3.zero;
		playerObject.transform.localPosition = new Vector3(0, playerStartPositionY, 0);
		playerTrail.SetActive(true);
		lowPassAccel                  	     = zeroAcceleration;
		Camera.main.transform.localPosition  = cameraStartPosition;
		Quaternion desiredCameraRotation     = Quaternion.Euler(0, 0, 0);
		cameraContainer.transform.position   = new Vector3(0, 3f, 0);
		cameraContainer.transform.localRotation = desiredCameraRotation;
		// Runs after the zero is read above, so in mode 1 it replaces that zero with the current
		// raw reading.
		SetCalibration();
		alive = calibrating = true;

	}
	void OnManualCalibrationEnded() {
		calibrating = false;
		BallInit(false);
	}
	void OnManualCalibrationSetClicked() {
		OnManualCalibrationStarted();
	}
	/// <summary>
	/// Later tilt is scaled by (1 + sensitivity). For example, an input manager value of 1 gives
	/// 0.75, so a tilt of 0.4 becomes 0.7.
	/// </summary>
	void SetCalibration() {
		if(calibration == 1) {
			Manager.instance.uiManager.HideCalibratingLabel();
			zeroAcceleration = Input.acceleration;
		}
		sensitivity =  0.75f * Manager.instance.inputManager.GetSensitivity();
	}
	void BallPlayReady() {
		bool seenInstructions = Manager.instance.uiManager.GetPlayerHasSeenInstructions();
		SetCalibration();
		// Only getDeviceAcceleration reads zeroPositionScreenUp.
		if(zeroAcceleration.z > 0) {
			zeroPositionScreenUp = false;
		} else {
			zeroPositionScreenUp = true;
		}
		lowPassAccel                  	     = zeroAcceleration;
		playerRigidBody.isKinematic          = deathWaitingStarted = dropForceAdded = false;
		playerRigidBody.constraints          = RigidbodyConstraints.None;
		playerRigidBody.velocity             = playerRigidBody.angularVelocity = Vector3.zero;
		playerTrail.SetActive(true);
		calibrating = false;
		movement    = Vector3.zero;
		alive       = true;
		// The roll sound starts silent; FixedUpdate then sets its volume from the ball's speed.
		if(seenInstructions) {
			Manager.instance.gameManager.gameState = (int)GameStates.GAMEOVER;
			if(Manager.instance.audioManager.GetSound()) {
				soundBallRoll = AudioController.Play("BallRoll");
				soundBallRoll.volumeItem = 0;
			}
		} else {
			Manager.instance.uiManager.ShowInstructions();
		}
	}
	void OnPlayerActivatedDoor(int _index) {
		if(_index == 0) {
			playerTrail.SetActive(true);
		}
	}
	/// <summary>
	/// With _animate the ball is placed at playerInitPosition and tweened down to the ready height;
	/// otherwise it is set there at once. Either way it ends non-kinematic with its position
	/// frozen, so it can only spin.
	/// </summary>
	void BallInit (bool _animate) {
		alive = false;
		if(soundBallRoll != null) {
			soundBallRoll.Stop();
		}
		playerTrail.SetActive(false);
		Camera.main.transform.localPosition  = cameraStartPosition;
		Quaternion desiredCameraRotation     = Quaternion.Euler(0, 0, 0);
		cameraContainer.transform.position   = new Vector3(0, 3f, 0);
		cameraContainer.transform.localRotation = desiredCameraRotation;
		if(!playerRigidBody.isKinematic) {
			playerRigidBody.velocity = playerRigidBody.angularVelocity = Vector3.zero;
			playerRigidBody.isKinematic          = true;
		}
		if(_animate) {
			playerTransform.localPosition        = playerInitPosition;
			LeanTween.moveLocalY(playerObject, playerReadyPositionY, 0.55f).setOnComplete(BallInitReady).setEase(LeanTweenType.easeOutBack);
		} else {
			playerTransform.localPosition        = new Vector3(0, playerReadyPositionY, 0);
			playerRigidBody.constraints          = RigidbodyConstraints.FreezePosition;
			playerRigidBody.isKinematic          = false;
		}
		
		
	}
	/// <summary>
	/// Called when the drop tween from BallInit completes.
	/// </summary>
	void BallInitReady() {
		playerRigidBody.constraints          = RigidbodyConstraints.FreezePosition;
		playerRigidBody.isKinematic          = false;
		playerRigidBody.drag                 = dragOnFloor;
		SetCalibration();
	}

	void FixedUpdate () {
		if(alive) {
			// The ball counts as grounded if BallScript reports onFloor or a ray of 0.75 units
			// straight down hits the masked layer.
			if(playerBallScript.onFloor || Physics.Raycast(playerObject.transform.position, -Vector3.up, 0.75f, layerMask)) {
				playerRigidBody.drag = dragOnFloor;
				movement = getDeviceAccelerationNEW();
				if(soundBallRoll != null) {
					// Speed squared is truncated to an int and clamped to 0..100, so the base
					// volume is at most 3 before the Lerp toward 0 by Time.deltaTime * 5.
					soundBallRoll.volumeItem = Mathf.Lerp(Mathf.Clamp((int)playerRigidBody.velocity.sqrMagnitude, 0, 100) * 0.03f, 0, Time.deltaTime * 5);
				}
				// Movement components lie in -1..1. Inside FixedUpdate, Time.deltaTime is the
				// fixed physics step.
				playerRigidBody.AddForce(movement * speed * Time.deltaTime, ForceMode.Force);
				// This extra downward push is applied only while grounded.
				playerRigidBody.AddForce((new Vector3(0, -1000f, 0)) * Time.deltaTime, ForceMode.Force);

			} else {
				playerRigidBody.drag = dragInAir;
				if(soundBallRoll != null) {
					soundBallRoll.volumeItem = Mathf.Lerp(soundBallRoll.volumeItem, 0, Time.deltaTime * 8);
				}				
			}
			if(!calibrating) {
				// Once the ball drops to y = -4, a screenshot is taken and one downward impulse of
				// 175 is added.
				if(playerTransform.position.y <= -4 && !dropForceAdded) {
					dropForceAdded = true;
					Manager.instance.uiManager.TakeScreenshot();
					playerRigidBody.AddForce((new Vector3(0, -1f, 0) * 175), ForceMode.Impulse);
				}


				// The fall check wins over a wall hit in the same step.
				if(playerTransform.position.y < deactivateLimit) {
					if(OnGameOver != null) {
						OnGameOver(1);
					}
					BallInit(true);
				} else if(playerBallScript.hitWall && !deathWaitingStarted) {
					deathWaitingStarted = true;
					StartCoroutine("WaitBeforeDeath");
				}
			}
		} else {
			// While not alive the position is frozen, so tilt only spins the ball in place.
			movement = getDeviceAccelerationNEW();
			playerRigidBody.AddTorque(movement * 25f * Time.deltaTime, ForceMode.Force);
		}
	}


	public delegate void PlayerExplode(Vector3 _position);
    public static event PlayerExplode OnPlayerExplode;

	void LateUpdate() {
		// Follows the ball's x and z at a fixed height of 3; a factor of deltaTime * 20 closes
		// most of the gap each frame.
		cameraContainer.transform.position = new Vector3(Mathf.Lerp(cameraContainer.transform.position.x, playerTransform.position.x, Time.deltaTime * 20), 3f, Mathf.Lerp(cameraContainer.transform.position.z, playerTransform.position.z, Time.deltaTime * 20));
		if(alive) {

			if(playerBallScript.onFloor) {
				// Leans up to 65 degrees when a movement component is at 1.
				cameraContainer.transform.localRotation = Quaternion.Slerp(cameraContainer.transform.localRotation, Quaternion.Euler(movement.z * 65, 0, movement.x * 65), Time.deltaTime * 1.1f);
			} else {
				cameraContainer.transform.localRotation = Quaternion.Slerp(cameraContainer.transform.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 3f);
			}
		}
	}
	/// <summary>
	/// Stops the ball and lifts it to playerInitPosition.y at once so it leaves play. It then waits
	/// 0.35 s, takes a screenshot, and waits 0.5 s more before reporting reason 2 and
	/// reinitialising.
	/// </summary>
	IEnumerator WaitBeforeDeath () {
		if(OnPlayerExplode != null) {
			OnPlayerExplode(playerTransform.position);
		}
		alive = false;
		playerRigidBody.velocity = playerRigidBody.angularVelocity = Vector3.zero;
		playerRigidBody.isKinematic          = true;
		playerTrail.SetActive(false);
		playerTransform.localPosition          = new Vector3(playerTransform.localPosition.x, playerInitPosition.y, playerTransform.localPosition.z);
		yield return new WaitForSeconds(0.35f);
		Manager.instance.uiManager.TakeScreenshot();
		yield return new WaitForSeconds(0.5f);
		if(OnGameOver != null) {
			OnGameOver(2);
		}
		BallInit(true);
	}
	/// <summary>
	/// Builds axes perpendicular to the zero reading: newRight = up × (1,0,0), and forward =
	/// newRight × up. With zero (0,0,-1) these give newRight (0,-1,0) and forward (1,0,0), so x =
	/// acc.x and z = acc.y. With sensitivity 0.75, acc (0.2,0.1,-0.97) gives x 0.35 and z 0.175. If
	/// the zero is parallel to the x axis, the normalized cross is the zero vector and there is no
	/// movement.
	/// </summary>
	Vector3 getDeviceAccelerationNEW () {
		Vector3 forward = new Vector3(1, 0, 0);
		Vector3 up = zeroAcceleration;
		Vector3 newRight = Vector3.Cross(up, forward).normalized;
		forward = Vector3.Cross(newRight, up).normalized;

		float x = Vector3.Dot(Input.acceleration, forward);
		float z = -Vector3.Dot(Input.acceleration, newRight);
		z = (z >= movementZeroLimit || z <= -movementZeroLimit) ? Mathf.Clamp(z * (1f + sensitivity), -1f, 1f) : 0;
		x = (x >= movementZeroLimit || x <= -movementZeroLimit) ? Mathf.Clamp(x * (1f + sensitivity), -1f, 1f) : 0;
		return new Vector3(x, 0, z);
	}
	/// <summary>
	/// Blends 0.9 of the new reading with 0.1 of the previous filtered value, then subtracts the
	/// zero. When device y is positive, z is mirrored around -2 or 2 depending on
	/// zeroPositionScreenUp. The same dead zone and clamp follow, and z is negated on return.
	/// </summary>
	Vector3 getDeviceAcceleration () {
		Vector3 deviceAcceleration = Input.acceleration;
		float lowPassX = lowPassFactor * deviceAcceleration.x + (1 - lowPassFactor) * lowPassAccel.x;
		float lowPassZ = lowPassFactor * deviceAcceleration.z + (1 - lowPassFactor) * lowPassAccel.z;
		lowPassAccel   = new Vector3(lowPassX, 0, lowPassZ);

		if(zeroPositionScreenUp) {
			lowPassZ = (deviceAcceleration.y > 0) ? -2f - zeroAcceleration.z - lowPassAccel.z : lowPassAccel.z - zeroAcceleration.z;
			lowPassX = lowPassAccel.x - zeroAcceleration.x;	
		} else {
			lowPassZ = (deviceAcceleration.y > 0) ? 2f - zeroAcceleration.z - lowPassAccel.z : lowPassAccel.z - zeroAcceleration.z;
			lowPassX = lowPassAccel.x - zeroAcceleration.x;	
		}
		lowPassZ = (lowPassZ >= movementZeroLimit || lowPassZ <= -movementZeroLimit) ? Mathf.Clamp(lowPassZ * (1f + sensitivity), -1f, 1f) : 0;
		lowPassX = (lowPassX >= movementZeroLimit || lowPassX <= -movementZeroLimit) ? Mathf.Clamp(lowPassX * (1f + sensitivity), -1f, 1f) : 0;
		return new Vector3(lowPassX, 0, -lowPassZ);
	}
	/// <summary>
	/// Axis-based input: the Horizontal and Vertical axes are scaled by 1 + sensitivity and clamped
	/// to -1..1.
	/// </summary>
	Vector3 getDeviceInputAxis () {
		return new Vector3(Mathf.Clamp(Input.GetAxis("Horizontal") * (1f + sensitivity), -1f, 1f), 0, Mathf.Clamp(Input.GetAxis("Vertical") * (1f + sensitivity), -1f, 1f));
	}
}
