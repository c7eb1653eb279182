/*
 * Signs in to Google Play Games through Unity's Social API and reports or shows scores on two
 * leaderboards, one per game mode. Awake activates the Play Games platform so Social calls go to
 * it, and Start creates the leaderboard entries. Sign-in results are broadcast as logged-in or
 * logged-out events. A flag per ManagerState value stops a second sign-in or score send while one
 * is pending.
 */
using UnityEngine;
using System;

public class LeaderboardsManager : MonoBehaviour {
	public delegate void LeaderboardLoggedIn();
	public static event LeaderboardLoggedIn OnLeaderboardLoggedIn;
	public delegate void LeaderboardLoggedOut();
	public static event LeaderboardLoggedOut OnLeaderboardLoggedOut;
	
	private enum ManagerState {
		LoggingIn,
		LoadingLeaderboard,
		SendingScore,
		SendingScoreChallenge,
		LoadingFriends,
	}
	
	private bool[] managerState;
	
	private Leaderboard[] leaderboards;
	
	public bool IsStateActive() {
		int total = managerState.Length;
		for(int i = 0; i < total; i++) {
			if(managerState[i]) return true;
		}
		return false;
	}
	
	void OnEnable() {
	}
	
	void OnDisable() {
	}
	
	void Awake() {
		int total = System.Enum.GetNames(typeof(ManagerState)).Length;
		managerState = new bool[total];
		for(int i = 0; i < managerState.Length; i++) managerState[i] = false;

		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
		
		// Activate the Google Play Games platform
		GooglePlayGames.PlayGamesPlatform.Activate();
	}
	
	// Use this for initialization
	void Start () {
		// Index 0 is mode 1, so callers index with the mode minus one.
		leaderboards = new Leaderboard[2] {
			new Leaderboard( "LEADERBOARD_ID_GAMEMODE_1", false ),		// GameMode 1
			new Leaderboard( "LEADERBOARD_ID_GAMEMODE_2", false )		// GameMode 2
		};
	}

	public void Activate() {
		if(!managerState[(int)ManagerState.LoggingIn]) {
			managerState[(int)ManagerState.LoggingIn] = true;
            // The flag is cleared after the event fires, whether or not sign-in succeeded.
            Social.localUser.Authenticate((bool success) => {
				if(success) { 
					if( OnLeaderboardLoggedIn != null ) OnLeaderboardLoggedIn();
				} else { 
					if( OnLeaderboardLoggedOut != null ) OnLeaderboardLoggedOut();
				}

				managerState[(int)ManagerState.LoggingIn] = false;
			});
		}
	}

	/// <summary>
	/// Sign-out has no callback, so the logged-out event is raised right away.
	/// </summary>
	private void Deactivate() {
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		if( OnLeaderboardLoggedOut != null ) OnLeaderboardLoggedOut();
	}

	public void ToggleLogIn() {
		if(Social.localUser.authenticated) {
			Deactivate();
		} else {
			Activate();
		}
	}

	public void SendScore( int _gamemode, int _score ) {
		if(leaderboards[_gamemode-1] != null && Social.localUser.authenticated) {
			if(!managerState[(int)ManagerState.SendingScore]) {
				managerState[(int)ManagerState.SendingScore] = true;
				// The result is ignored, and a score sent while another is in flight is skipped,
				// not queued.
				Social.ReportScore(_score, leaderboards[_gamemode-1].id, (bool success) => {
					managerState[(int)ManagerState.SendingScore] = false;
				});
			}
		}
	}

	/// <summary>
	/// When the player is not signed in, this starts sign-in instead of showing the board.
	/// </summary>
	public void OpenLeaderboard( int _gamemode ) {
		if(leaderboards[_gamemode-1] != null) {
			if(Social.localUser.authenticated) {
				GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboards[_gamemode-1].id);
			} else {
				Activate();
			}
		}
	}
}
