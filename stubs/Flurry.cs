// Flurry analytics plug-in: a stand-in for the analytics service. Each event it receives is printed.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid {
	/// <summary>
	/// The key and both switches are ignored; nothing is sent to Flurry.
	/// </summary>
	public static void onStartSession(string apiKey, bool captureUncaughtExceptions, bool useHttps) { Engine.Log("[analytics] session started"); }

	public static void logEvent(string name) { Engine.Log("[analytics] " + name); }

	public static void logEvent(string name, Dictionary<string, string> parameters) {
		string line = "[analytics] " + name;
		foreach (KeyValuePair<string, string> p in parameters) line += " " + p.Key + "=" + p.Value;
		Engine.Log(line);
	}

	public static void logEvent(string name, bool timed) { Engine.Log("[analytics] " + name + (timed ? " (timed)" : "")); }
	public static void endTimedEvent(string name) { Engine.Log("[analytics] " + name + " ended"); }
}
