/*
 * Holds the accelerometer zero point and a tilt sensitivity for other scripts to read, and keeps
 * the screen from sleeping. Calibration takes the current acceleration as zero and saves it;
 * SetZeroAcceleration only sets it in memory.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {
	private float sensitivity = 0.5f;
	private Vector3 zeroAcceleration;
	
	// Use this for initialization
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public void CalibrateAccelerometer() {
		zeroAcceleration = Input.acceleration;
		Manager.instance.storageManager.SaveVector3("settingsZeroCalibration",zeroAcceleration);
	}

	public Vector3 GetZeroAcceleration() {
		return zeroAcceleration;
	}

	public void SetZeroAcceleration(Vector3 _zeroAcceleration) {
		zeroAcceleration = _zeroAcceleration; 
	}

	public void SetSensitivity(float _sensitivity) {
		sensitivity = _sensitivity;
	}

	public float GetSensitivity() {
		return sensitivity;
	}
}
