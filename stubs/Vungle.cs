// Vungle plug-in: a stand-in for the video ad network. A video is always available and is always
// watched to the end, answered on a later frame.
using System;
using UnityEngine;

public static class Vungle {
	public static event Action<double, double> onAdViewedEvent;

	public static void init(string androidId, string iosId) { }
	public static bool isAdvertAvailable() { return true; }

	public static void playAd(bool incentivized, string user) {
		Engine.Log("[ad] video playing");
		Engine.Later(() => onAdViewedEvent?.Invoke(30, 30));
	}
}
