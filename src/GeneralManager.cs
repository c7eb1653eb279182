/*
 * Returns the whole seconds elapsed since the Unix epoch in UTC, truncated toward zero.
 */
using UnityEngine;
using System;

public class GeneralManager : MonoBehaviour {
	public GeneralManager () {}
	
	public long UnixTimeNow() {
		var timeSpan = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0));
		return (long)timeSpan.TotalSeconds;
	}
}
