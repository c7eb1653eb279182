/*
 * Forwards analytics to Flurry's Android API: Start opens a session with the API key and logs
 * "Start", and the other methods pass event names, parameters, or timed-event start and end
 * straight through.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour {
	
	void Start () {
		FlurryAndroid.onStartSession ("YOUR_FLURRY_API_KEY", false, false);
		LogEvent("Start");
	}

	public void LogEvent(string _event) {
		FlurryAndroid.logEvent (_event);
	}

	public void LogEvent(string _event, Dictionary<string, string> _params) {
		FlurryAndroid.logEvent (_event, _params);
	}

	public void LogTimedEventStart(string _event) {
		FlurryAndroid.logEvent (_event, true);
	}

	public void LogTimedEventStop(string _event) {
		FlurryAndroid.endTimedEvent (_event);
	}

}
