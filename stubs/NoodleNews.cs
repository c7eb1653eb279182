// NoodleNews plug-in (news pop-ups of other games): a stand-in. It never has a pop-up to show.
using System;

public static class NoodleNews {
	public static void CheckPopupAsync(Action<bool> done) { }
	public static bool HasPopup() { return false; }
	public static void ShowPopup() { }
}
