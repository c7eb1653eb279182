/*
 * Shows a message in the labelDebug label or writes it to Unity's console.
 */
using UnityEngine;

public class DebugManager : MonoBehaviour {
	
	public UILabel labelDebug;

	public PlayerScript playerScript;

	public GameObject debugWindow;

	public void printDebug(string _message) {
		labelDebug.text = _message;
	}

	public void logDebug(string _log) {
		Debug.Log(_log);
	}
}
