// Prime31 Facebook plug-in: a stand-in for the Facebook service. A session always opens and each
// dialog is printed with its fields; answers come on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#pragma warning disable 0067 // the failure events are never raised

public static class FacebookAndroid {
	static bool session;

	static FacebookAndroid() {
		Engine.Resetting += () => session = false;
	}

	public static void init(bool printDebug) { }
	public static bool isSessionValid() { return session; }

	public static void loginWithReadPermissions(string[] permissions) {
		Engine.Later(() => {
			session = true;
			Engine.Log("[facebook] session opened");
			FacebookManager.answerSession();
		});
	}

	public static void showDialog(string dialog, Dictionary<string, string> fields) {
		Engine.Log("[facebook] " + dialog + ": " + string.Join(", ", fields.Select(f => f.Key + "=" + f.Value)));
		Engine.Later(() => FacebookManager.answerDialog("fbconnect://success"));
	}
}

public static class FacebookManager {
	public static event Action sessionOpenedEvent;
	public static event Action<P31Error> loginFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<P31Error> dialogFailedEvent;

	internal static void answerSession() { sessionOpenedEvent?.Invoke(); }
	internal static void answerDialog(string url) { dialogCompletedWithUrlEvent?.Invoke(url); }
}

public class P31Error { }
