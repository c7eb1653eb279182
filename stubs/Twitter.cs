// Prime31 Twitter plug-in: a stand-in for the Twitter service. Log-in always succeeds and each status
// update is printed; answers come on a later frame.
using System;
using UnityEngine;

#pragma warning disable 0067 // the failure and tweet-sheet events are never raised

public static class TwitterAndroid {
	static bool loggedIn;

	static TwitterAndroid() {
		Engine.Resetting += () => loggedIn = false;
	}

	public static void init(string key, string secret, string callbackToken) { }
	public static bool isLoggedIn() { return loggedIn; }

	public static void showLoginDialog(bool useExternalBrowser) {
		Engine.Later(() => {
			loggedIn = true;
			Engine.Log("[twitter] logged in");
			TwitterManager.answerLogin("player");
		});
	}

	public static void postStatusUpdate(string text) { post(text, ""); }
	public static void postStatusUpdate(string text, byte[] image) { post(text, " (image " + image.Length + " bytes)"); }

	static void post(string text, string image) {
		Engine.Log("[twitter] posted: " + text + image);
		Engine.Later(() => TwitterManager.answerPosted(text));
	}
}

public static class TwitterManager {
	public static event Action<string> loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<object> requestDidFinishEvent;
	public static event Action<string> requestDidFailEvent;
	public static event Action<bool> tweetSheetCompletedEvent;

	internal static void answerLogin(string username) { loginSucceededEvent?.Invoke(username); }
	internal static void answerPosted(object result) { requestDidFinishEvent?.Invoke(result); }
}
