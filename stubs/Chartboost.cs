// Chartboost plug-in: a stand-in for the ad network. Caching succeeds on a later frame; a shown
// interstitial is printed and closes on a later frame.
using System;
using UnityEngine;

public static class ChartboostAndroid {
	static bool cached;

	static ChartboostAndroid() {
		Engine.Resetting += () => cached = false;
	}

	public static void init(string appId, string signature, bool startSession) { }

	public static void cacheInterstitial(string location) {
		Engine.Later(() => {
			cached = true;
			ChartboostAndroidManager.answerCached(location);
		});
	}

	public static bool hasCachedInterstitial(string location) { return cached; }

	public static void showInterstitial(string location) {
		cached = false;
		Engine.Log("[ad] chartboost interstitial shown");
		Engine.Later(() => ChartboostAndroidManager.answerFinished(location, "closed"));
	}
}

public static class ChartboostAndroidManager {
	public static event Action<string> didCacheInterstitialEvent;
	public static event Action<string, string> didFinishInterstitialEvent;

	internal static void answerCached(string location) { didCacheInterstitialEvent?.Invoke(location); }
	internal static void answerFinished(string location, string reason) { didFinishInterstitialEvent?.Invoke(location, reason); }
}
