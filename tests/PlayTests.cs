/*
 * Plays both game modes through typed commands and checks scores, saved bests, room placement,
 * difficulty steps, effects and tilt physics. Play starts a mode and closes the instructions.
 * After that, events such as door, fall, land and wall stand in for what the ball does, and waits
 * let the timers run. Rooms lists the RoomScript of each child under groupRooms in hierarchy
 * order, which the tests read as oldest first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests {

	static string Play(Run _run, int _mode) {
		// The one-second wait lets the instructions menu open before it is confirmed. Until then
		// time is frozen at scale 0.
		return _run.Do("click PlayGameMode" + _mode + "Clicked", "wait 1", "click InstructionsOkClicked");
	}

	static List<RoomScript> Rooms(Run _run) {
		return _run.Get<GameManager>().groupRooms.transform.Cast<Transform>().Select(t => t.GetComponent<RoomScript>()).ToList();
	}

	[Fact]
	public void PlayModeOneScoresDoorsAndSavesBestOnFall() {
		using (Run run = new Run()) {
			run.Do("click PlayGameMode1Clicked", "wait 1");
			Assert.True(run.Get<UIManager>().menuInstructions.activeSelf);
			Assert.Equal(0f, Time.timeScale);
			// Three doors and then a fall give a score of 3. On a fresh folder that is a new best,
			// so the new-best title and the leaderboard send both appear.
			string played = run.Do("click InstructionsOkClicked", "door", "wait 1", "door", "wait 1", "door", "wait 1", "fall", "wait 0.5");
			Assert.Contains("[label] labelInGameTime: 3", played);
			Assert.Contains("[fx] FxDoorTrigger(Clone)", played);
			Assert.Contains("[screenshot]", played);
			Assert.Contains("[ui] menuGameEnd shown", played);
			Assert.Contains("[label] labelGameEndTitle: " + Localization.Get("NewBest"), played);
			Assert.Contains("[games] score 3 sent to LEADERBOARD_ID_GAMEMODE_1", played);
			Assert.Contains("[analytics] Game_Over score=3", played);
			Assert.Equal(3, run.Saved.LoadInt("bestGamemode1"));
			Assert.Equal(1, run.Saved.LoadInt("gamesGamemode1"));
			Assert.True(run.Saved.LoadBool("instructions1"));
			GameManager game = run.Get<GameManager>();
			// Once the game has ended, the rooms, cubes and background items must all be cleared.
			Assert.Equal(0, game.groupRooms.transform.childCount + game.groupCubes.transform.childCount + game.groupBackgroundItems.transform.childCount);
		}
	}

	[Fact]
	public void GameEndAfterANewBestShowsTheTextsOfTheLocalizationFile() {
		using (Run run = new Run()) {
			Play(run, 1);
			run.Do("door", "wait 1", "fall", "wait 0.5");
			UIManager ui = run.Get<UIManager>();
			Assert.Equal("New best!", ui.labelGameEndTitle.text);
			// The message must be real text, not the bare key NewBestText.
			Assert.DoesNotContain("NewBestText", ui.labelGameEndMessage.text);
			Assert.True(ui.labelGameEndMessage.text.Length > 0);
		}
	}

	[Fact]
	public void EachRoomRisesOnANeighbouringSideAndTheOlderOneSinksBackToItsPool() {
		using (Run run = new Run()) {
			Play(run, 1);
			for (int door = 1; door <= 12; door++) {
				List<RoomScript> before = Rooms(run);
				run.Do("door", "wait 1");
				List<RoomScript> rooms = Rooms(run);
				// Exactly two rooms may remain after each door. Enumerating a Transform also
				// yields inactive children, so the sunk room must have left groupRooms.
				Assert.Equal(2, rooms.Count);
				Vector3 last = rooms[0].transform.position, next = rooms[1].transform.position;
				// Rooms are compared on the ground plane only: neighbouring centres must be 4.9 to
				// 5.2 apart, and the new room at most 35 from the origin.
				Assert.InRange(Vector3.Distance(new Vector3(last.x, 0, last.z), new Vector3(next.x, 0, next.z)), 4.9f, 5.2f);
				Assert.True(new Vector3(next.x, 0, next.z).magnitude <= 35.0f);
				// The first door can start with fewer than two rooms, so the sunk-room check runs
				// only once a pair existed.
				if (before.Count == 2) {
					// the room left behind has sunk back into its pool, and the new one is not on its side
					Vector3 sunk = before[0].transform.position;
					Assert.False(before[0].gameObject.activeSelf);
					Assert.NotEqual(new Vector3(sunk.x, 0, sunk.z), new Vector3(next.x, 0, next.z));
				}
			}
		}
	}

	[Fact]
	public void EveryFivePointsChangeColoursAndSpeedUpWhileRoomTypesGrow() {
		using (Run run = new Run()) {
			Play(run, 1);
			GameManager game = run.Get<GameManager>();
			Texture colour = game.gameObjectsForColorChange[0].GetComponent<Renderer>().sharedMaterial.mainTexture;
			for (int door = 1; door <= 80; door++) {
				string printed = run.Do("door", "wait 0.6");
				int type = Rooms(run).Last().type;
				// The allowed type range grows with the door count: only 1 up to door 2, 1 to 3 up
				// to door 15, 1 to 4 up to door 30, then 1 to 5. Door 16, for example, allows 1 to
				// 4.
				Assert.InRange(type, 1, door <= 2 ? 1 : door <= 15 ? 3 : door <= 30 ? 4 : 5);
				Texture now = game.gameObjectsForColorChange[0].GetComponent<Renderer>().sharedMaterial.mainTexture;
				// Colour changes fall exactly on multiples of five. Door 10 must print ColorChange
				// and swap the texture; door 11 must do neither.
				Assert.Equal(door % 5 == 0, printed.Contains("[sound] ColorChange"));
				Assert.Equal(door % 5 == 0, now != colour);
				colour = now;
				// At door 5 the value is compared to three decimal places. After 80 doors the
				// durations below must have reached their final values.
				if (door == 5) Assert.Equal(1.9f, game.GetRoomWaitDuration(), 3);
			}
			Assert.Equal(0.5f, game.GetCubeAnimationDuration());
			Assert.Equal(2.5f, game.GetCubeRotationDuration());
			Assert.Equal(0.5f, game.GetRoomWaitDuration());
			Assert.Equal(1.0f, game.GetFloorAnimationStepDuration());
		}
	}

	[Fact]
	public void LandingStartsTheRoomTimerThatBlinksFiveTimesAndSinks() {
		using (Run run = new Run()) {
			Play(run, 1);
			string printed = run.Do("land", "wait 5.5");
			// Within 5.5 seconds of landing, the floor must switch off exactly five times, counted
			// as whole lines, and then sink and leave no room.
			Assert.Equal(5, printed.Split('\n').Count(l => l == "[render] Floor off"));
			Assert.Contains("[sound] FloorDisappear", printed);
			Assert.Empty(Rooms(run));
		}
	}

	[Fact]
	public void ModeTwoWallExplodesTheBallAndEndsTheGameLater() {
		using (Run run = new Run()) {
			Play(run, 2);
			Assert.Equal(0.7f, run.Get<GameManager>().GetCubeAnimationDuration());
			Assert.Equal(1.5f, run.Get<GameManager>().GetRoomWaitDuration());
			string printed = run.Do("wall", "wait 0.8");
			Assert.Contains("[fx] fxPlayerExplode", printed);
			Assert.Contains("[sound] DeathExplosion", printed);
			// The explosion comes at once, but the end menu appears only between 0.8 and 0.9
			// seconds after the hit.
			Assert.False(run.Get<UIManager>().menuGameEnd.activeSelf);
			run.Do("wait 0.1");
			Assert.True(run.Get<UIManager>().menuGameEnd.activeSelf);
			Assert.Equal(1, run.Saved.LoadInt("gamesGamemode2"));
		}
	}

	[Fact]
	public void ModeOneWallOnlySounds() {
		using (Run run = new Run()) {
			Play(run, 1);
			string printed = run.Do("wall", "wait 1");
			Assert.Contains("[sound] BallHitFloor", printed);
			Assert.DoesNotContain("DeathExplosion", printed);
			Assert.False(run.Get<UIManager>().menuGameEnd.activeSelf);
		}
	}

	[Fact]
	public void PlayAgainKeepsTheModeAndALowerScoreLeavesTheBest() {
		using (Run run = new Run()) {
			Play(run, 2);
			run.Do("door", "wait 1", "fall", "wait 0.5");
			// The second game scores 0, below the best of 1. So the plain score title shows,
			// nothing goes to the leaderboard and only the games count rises.
			string again = run.Do("click PlayAgainClicked", "wait 1", "click InstructionsOkClicked", "fall", "wait 0.5");
			Assert.Contains("[analytics] Play_Again_Mode_2", again);
			Assert.Contains("[label] labelGameEndTitle: " + Localization.Get("Score"), again);
			Assert.Contains("[label] labelGameEndMessage: " + Localization.Get("Best") + ": 1", again);
			Assert.DoesNotContain("sent to LEADERBOARD", again);
			Assert.Equal(1, run.Saved.LoadInt("bestGamemode2"));
			Assert.Equal(2, run.Saved.LoadInt("gamesGamemode2"));
			run.Do("click GameEndReturnToMainMenuClicked");
			Assert.True(run.Get<UIManager>().menuMain.activeSelf);
			Assert.Equal("1", run.Get<UIManager>().labelMainMenuHighscoreGameMode2.text);
		}
	}

	[Fact]
	public void TiltPushesTheBallFromTheCalibratedZeroScaledBySensitivity() {
		using (Run run = new Run()) {
			Play(run, 1);
			Rigidbody ball = run.scene.ball.GetComponent<Rigidbody>();
			run.Do("land", "tilt 0.02 0.02 -1", "wait 1");
			Assert.Equal(0f, ball.velocity.x);
			Assert.Equal(0f, ball.velocity.z);
			run.Do("tilt 0.2 0 -0.98", "wait 1");
			// 0.2 matches the x tilt and 0.5 is the default sensitivity saved on first run. The
			// product is 6.2 × 1.375 × about 5.278, close to 45, and the 1% band allows for float
			// rounding.
			float expected = 31 * 0.2f * (1 + 0.75f * 0.5f) * 4750f / 900f;
			Assert.InRange(ball.velocity.x, expected * 0.99f, expected * 1.01f);
			Assert.Equal(0f, ball.velocity.z);
			Quaternion lean = UnityEngine.Object.FindObjectOfType<PlayerScript>().cameraContainer.transform.localRotation;
			Assert.NotEqual(1f, lean.w);
		}
	}
}
