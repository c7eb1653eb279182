using UnityEngine;
using Xunit;

public class PlayTests {

	[Fact]
	public void PlayModeOneScoresDoorsAndSavesBestOnFall() {
		using (Run run = new Run()) {
			run.Do("click PlayGameMode1Clicked", "wait 1");
			Assert.True(run.Get<UIManager>().menuInstructions.activeSelf);
			string played = run.Do("click InstructionsOkClicked", "door", "wait 1", "door", "wait 1", "door", "wait 1", "fall", "wait 0.5");
			Assert.Contains("[label] labelInGameTime: 3", played);
			Assert.Contains("[ui] menuGameEnd shown", played);
			Assert.Contains("[analytics] Game_Over score=3", played);
			Assert.Equal(3, run.Saved.LoadInt("bestGamemode1"));
			Assert.Equal(1, run.Saved.LoadInt("gamesGamemode1"));
			Assert.True(run.Saved.LoadBool("instructions1"));
			Assert.Equal(0, run.Get<GameManager>().groupRooms.transform.childCount);
		}
	}
}
