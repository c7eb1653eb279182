/*
 * Reports play-count and score achievements through Unity's Social API. CompleteAchivements reads
 * the score and total game count from gameManager. It picks achievement IDs by exact play-count
 * milestones and by score band within the current game mode, logs an analytics event for each
 * match, and hands each ID to UnlockAchievement. UnlockAchievement skips IDs already flagged in
 * storageManager and saves the flag only when the report succeeds.
 */
using UnityEngine;

public class AchievementsManager : MonoBehaviour {

	private bool[] managerState;

	/// <summary>
	/// Defaults to CLASSIC until UIManager reports a change; only CLASSIC and DOOM select score
	/// achievements, and any other value unlocks none by score.
	/// </summary>
	private int gameMode = (int)GameModes.CLASSIC;

	/// <summary>
	/// Order matters: indexes 0–5 are play-count milestones, 6–11 CLASSIC score bands and 12–17
	/// DOOM score bands, matching the indexes used in CompleteAchivements.
	/// </summary>
	private string[] achievementIDs = new string[] {
		"YOUR_ACHIEVEMENT_ID_01", //1 play
		"YOUR_ACHIEVEMENT_ID_02", //10 plays
		"YOUR_ACHIEVEMENT_ID_03", //100 plays
		"YOUR_ACHIEVEMENT_ID_04", //500 plays
		"YOUR_ACHIEVEMENT_ID_05", //1000 plays
		"YOUR_ACHIEVEMENT_ID_06", //5000 plays
		"YOUR_ACHIEVEMENT_ID_07", //10 clasic score
		"YOUR_ACHIEVEMENT_ID_08", //20 clasic score
		"YOUR_ACHIEVEMENT_ID_09", //30 clasic score
		"YOUR_ACHIEVEMENT_ID_10", //50 clasic score
		"YOUR_ACHIEVEMENT_ID_11", //75 clasic score
		"YOUR_ACHIEVEMENT_ID_12", //100 clasic score
		"YOUR_ACHIEVEMENT_ID_13", //10 doom score
		"YOUR_ACHIEVEMENT_ID_14", //20 doom score
		"YOUR_ACHIEVEMENT_ID_15", //30 doom score
		"YOUR_ACHIEVEMENT_ID_16", //50 doom score
		"YOUR_ACHIEVEMENT_ID_17", //75 doom score
		"YOUR_ACHIEVEMENT_ID_18" //100 doom score
	};

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the static event from calling into a
	/// disabled or destroyed component.
	/// </summary>
	void OnEnable() {
		UIManager.OnGameModeChanged += OnGameModeChanged;
	}

	void OnDisable() {
		UIManager.OnGameModeChanged -= OnGameModeChanged;
	}

	void OnGameModeChanged(int _mode) {
		gameMode = _mode;
	}

	void Awake() {

	}

	public void OpenAchievements() {
		// When no player is signed in, control goes to leaderboardManager.Activate instead of
		// opening the achievements screen.
		if (Social.localUser.authenticated){
			Social.ShowAchievementsUI();
		}else{
			Manager.instance.leaderboardManager.Activate();
		}
	}

	public void CompleteAchivements() {
		int scoreValue = Manager.instance.gameManager.GetPlayerScore();
		int totalGames = Manager.instance.gameManager.GetPlayerTotalGames();
		
		// Equality checks fire only on the call where the count equals the milestone, for example
		// when the tenth game is counted.
		if (totalGames == 1) {
			UnlockAchievement(achievementIDs[0]);
			// The analytics event is logged whenever the condition matches, even if
			// UnlockAchievement skips an ID that was already unlocked.
			Manager.instance.analyticsManager.LogEvent("Achievement_1");
		}
		
		if (totalGames == 10) {
			UnlockAchievement(achievementIDs[1]);
			Manager.instance.analyticsManager.LogEvent("Achievement_2");
		}
		
		if (totalGames == 100) {
			UnlockAchievement(achievementIDs[2]);
			Manager.instance.analyticsManager.LogEvent("Achievement_3");
		}
		
		if (totalGames == 500) {
			UnlockAchievement(achievementIDs[3]);
			Manager.instance.analyticsManager.LogEvent("Achievement_4");
		}
		
		if (totalGames == 1000) {
			UnlockAchievement(achievementIDs[4]);
			Manager.instance.analyticsManager.LogEvent("Achievement_5");
		}
		
		if (totalGames == 5000) {
			UnlockAchievement(achievementIDs[5]);
			Manager.instance.analyticsManager.LogEvent("Achievement_6");
		}
		
		if (gameMode == (int)GameModes.CLASSIC) {
			// Bands are half-open and do not overlap, so one score reports at most one score
			// achievement per call: 35 falls only in [30, 50) and reports index 8.
			if (scoreValue >= 10 && scoreValue < 20) {
				UnlockAchievement(achievementIDs[6]);
				Manager.instance.analyticsManager.LogEvent("Achievement_7");
			}
			
			if (scoreValue >= 20 && scoreValue < 30) {
				UnlockAchievement(achievementIDs[7]);
				Manager.instance.analyticsManager.LogEvent("Achievement_8");
			}
			
			if (scoreValue >= 30 && scoreValue < 50) {
				UnlockAchievement(achievementIDs[8]);
				Manager.instance.analyticsManager.LogEvent("Achievement_9");
			}
			
			if (scoreValue >= 50 && scoreValue < 75) {
				UnlockAchievement(achievementIDs[9]);
				Manager.instance.analyticsManager.LogEvent("Achievement_10");
			}
			
			if (scoreValue >= 75 && scoreValue < 100) {
				UnlockAchievement(achievementIDs[10]);
				Manager.instance.analyticsManager.LogEvent("Achievement_11");
			}
			
			// Every score of 100 or more reports index 11; the stored flag in UnlockAchievement
			// keeps it from being sent again.
			if (scoreValue >= 100) {
				UnlockAchievement(achievementIDs[11]);
				Manager.instance.analyticsManager.LogEvent("Achievement_12");
			}
		}else if (gameMode == (int)GameModes.DOOM) {
			if (scoreValue >= 10 && scoreValue < 20) {
				UnlockAchievement(achievementIDs[12]);
				Manager.instance.analyticsManager.LogEvent("Achievement_13");
			}
			
			if (scoreValue >= 20 && scoreValue < 30) {
				UnlockAchievement(achievementIDs[13]);
				Manager.instance.analyticsManager.LogEvent("Achievement_14");
			}
			
			if (scoreValue >= 30 && scoreValue < 50) {
				UnlockAchievement(achievementIDs[14]);
				Manager.instance.analyticsManager.LogEvent("Achievement_15");
			}
			
			if (scoreValue >= 50 && scoreValue < 75) {
				UnlockAchievement(achievementIDs[15]);
				Manager.instance.analyticsManager.LogEvent("Achievement_16");
			}
			
			if (scoreValue >= 75 && scoreValue < 100) {
				UnlockAchievement(achievementIDs[16]);
				Manager.instance.analyticsManager.LogEvent("Achievement_17");
			}
			
			if (scoreValue >= 100) {
				UnlockAchievement(achievementIDs[17]);
				Manager.instance.analyticsManager.LogEvent("Achievement_18");
			}
		}
	}

	//An achievement was completed and now we need to unlock it provided it is a valid id and we haven't unlocked the achievement before.
	void UnlockAchievement(string _achievementId) {
		//Make sure we actually have an ID and if this achievement hasn't been unlocked before
		if (_achievementId != string.Empty && !Manager.instance.storageManager.HasBool(_achievementId)) {
			// send progress to the currently logged in player
			Social.ReportProgress(_achievementId, 100.0f, delegate(bool success) {
				//The achievement was successfully reported.
				if (success) {
					// Saving only on success leaves the flag unset after a failed report, so the
					// next call with this ID tries again.
					Manager.instance.storageManager.SaveBool(_achievementId, true);
				}
			});
		}
	}

}
