/*
 * Drives the menus through typed commands and checks the live widgets and the values left in
 * storage. Each test starts from a fresh data folder. Tests that need a second launch call Next,
 * which disposes the scene and starts another on the same folder, so whatever they assert there
 * must have been saved. Output checks use the text that each Do call returns, which holds only
 * what those commands printed.
 */
using UnityEngine;
using Xunit;

public class MenuTests {

	[Fact]
	public void SettingsFadeInPageTitlesAndBackSavesSensitivity() {
		using (Run run = new Run()) {
			UIManager ui = run.Get<UIManager>();
			UIPanel panel = ui.menuMenu.GetComponent<UIPanel>();
			// After 0.2 seconds the settings panel is still fading in, so its alpha must lie
			// strictly between 0 and 1. The extra 0.5 seconds below lets the fade end at exactly
			// 1.
			string opened = run.Do("click MenuClicked", "wait 0.2");
			Assert.Contains("[ad] banner hidden", opened);
			Assert.False(ui.menuMain.activeSelf);
			Assert.InRange(panel.alpha, 0.01f, 0.99f);
			run.Do("wait 0.5");
			Assert.Equal(1f, panel.alpha);
			run.Do("swipe Settings2");
			Assert.Equal(Localization.Get("Credits"), ui.labelMenuTitle.text);
			Assert.False(ui.menuMenuSwipeForMore.activeSelf);
			// Reaching the second settings page hides the swipe hint and saves instructionsswipe2.
			// The 11-second wait at the end checks that the hint does not come back later.
			Assert.True(run.Saved.LoadBool("instructionsswipe2"));
			run.Do("swipe Settings3");
			Assert.Equal(Localization.Get("Soundtrack"), ui.labelMenuTitle.text);
			run.Do("swipe Settings4");
			Assert.Equal(Localization.Get("MoreGames"), ui.labelMenuTitle.text);
			// The slider gets its value before Back is clicked, and Back must both save 0.8 and
			// pass it to the input manager.
			string back = run.Do("set sliderSensitivity 0.8", "click MenuBackClicked", "wait 1");
			Assert.Equal(0.8f, run.Saved.LoadFloat("settingsSensitivity"));
			Assert.Equal(0.8f, run.Get<InputManager>().GetSensitivity());
			Assert.True(ui.menuMain.activeSelf);
			Assert.False(ui.menuMenu.activeSelf);
			Assert.Contains("[ad] banner shown", back);
			run.Do("wait 11");
			Assert.False(ui.menuMenuSwipeForMore.activeSelf);
		}
	}

	[Fact]
	public void TogglesApplyAtOnceAndLastIntoTheNextRun() {
		using (Run run = new Run()) {
			UIManager ui = run.Get<UIManager>();
			// Each button gets its off value before its click command, so every handler sees the
			// switched-off state.
			string off = run.Do("set buttonMusic false", "click ToggleMusic", "set buttonSound false", "click ToggleSounds",
				"set buttonShadows false", "click ToggleShadows", "set buttonBackground false", "click ToggleBackground");
			Assert.Contains("[music] stopped", off);
			Assert.Equal(LightShadows.None, ui.mainLight.shadows);
			Assert.False(ui.fxParticles.activeSelf);
			// The game is played with sounds off, so no sound line may appear, and with the
			// background off no background items may be created.
			string game = run.Do("click PlayGameMode1Clicked", "wait 1", "click InstructionsOkClicked", "door", "wait 1");
			Assert.DoesNotContain("[sound]", game);
			Assert.Equal(0, run.Get<GameManager>().groupBackgroundItems.transform.childCount);
			// The next run can only take these settings from storage, so music must not start and
			// each widget must come up off.
			using (Run next = run.Next()) {
				Assert.DoesNotContain("[music] playlist playing", next.Printed);
				Assert.False(next.Get<UIManager>().buttonSound.value);
				Assert.Equal(LightShadows.None, next.Get<UIManager>().mainLight.shadows);
				Assert.False(next.Get<UIManager>().fxParticles.activeSelf);
			}
		}
	}

	[Fact]
	public void ManualCalibrationSavesTheTiltAsZeroForTheNextRun() {
		using (Run run = new Run()) {
			UIManager ui = run.Get<UIManager>();
			run.Do("click MenuClicked", "wait 1", "click CalibrateManualClicked", "wait 1");
			Assert.True(ui.menuCalibration.activeSelf);
			Assert.Equal(6, run.Get<GameManager>().gameState);
			run.Do("tilt 0.1 0.5 -0.8", "click CalibrationSetClicked");
			Assert.Equal(new Vector3(0.1f, 0.5f, -0.8f), run.Saved.LoadVector3("settingsZeroCalibration"));
			run.Do("click CalibrationExitClicked", "wait 1");
			Assert.False(ui.menuCalibration.activeSelf);
			Assert.True(ui.menuMenu.activeSelf);
			// The calibration mode is stored as 2 after a manual set and as 1 after automatic,
			// which is also the first-run default.
			Assert.Equal(2, run.Saved.LoadInt("settingsCalibration"));
			using (Run next = run.Next()) {
				Assert.Equal(new Vector3(0.1f, 0.5f, -0.8f), next.Get<InputManager>().GetZeroAcceleration());
				Assert.True(next.Get<UIManager>().buttonCalibrationManualIndicator.activeSelf);
				next.Do("click MenuClicked", "wait 1", "click CalibrateAutomaticClicked");
				Assert.Equal(1, next.Saved.LoadInt("settingsCalibration"));
			}
		}
	}

	[Fact]
	public void MainMenuPagingShowsModeTwoAndHidesTheSwipeHintForGood() {
		using (Run run = new Run()) {
			UIManager ui = run.Get<UIManager>();
			run.Do("swipe GameMode2");
			Assert.Equal(Localization.Get("GameMode2"), ui.labelMainMenuTitleGameMode.text);
			// The Color32 is cast to Color so that both sides compare as floats, each channel
			// divided by 255.
			Assert.Equal((Color)new Color32(255, 94, 58, 255), ui.btnGameEndPlay.defaultColor);
			Assert.False(ui.menuMainSwipeForMore.activeSelf);
			Assert.True(run.Saved.LoadBool("instructionsswipe1"));
			run.Do("swipe GameMode1");
			Assert.Equal(Localization.Get("GameMode1"), ui.labelMainMenuTitleGameMode.text);
		}
	}

	[Fact]
	public void BackKeyClosesEachMenuAndQuitsFromTheMainMenu() {
		using (Run run = new Run()) {
			UIManager ui = run.Get<UIManager>();
			ui.ShowMenuInApp();
			run.Do("back");
			Assert.False(ui.menuInApp.activeSelf);
			run.Do("click MenuClicked", "wait 1", "back", "wait 1");
			Assert.True(ui.menuMain.activeSelf);
			run.Do("click MenuClicked", "wait 1", "click CalibrateManualClicked", "wait 1", "back", "wait 1");
			Assert.True(ui.menuMenu.activeSelf);
			// From the game-end screen after a fall, back returns to the main menu. One more back
			// there prints the quit line and sets Engine.quit.
			run.Do("back", "wait 1", "click PlayGameMode1Clicked", "wait 1", "click InstructionsOkClicked", "fall", "wait 0.5", "back");
			Assert.True(ui.menuMain.activeSelf);
			Assert.Contains("[app] quit", run.Do("back"));
			Assert.True(Engine.quit);
		}
	}

	[Fact]
	public void TurningTheDeviceSwitchesMenuLayoutsButNotDuringPlay() {
		using (Run run = new Run()) {
			UIManager ui = run.Get<UIManager>();
			string turned = run.Do("rotate landscape", "wait 0.5");
			// Landscape expects a manual height of 700 and a field of view of 38, and portrait
			// expects 960 and 50. The banner is rebuilt on each turn.
			Assert.Equal(700, ui.uiRoot.manualHeight);
			Assert.Equal(38f, Camera.main.fieldOfView);
			Assert.Contains("[ad] banner destroyed", turned);
			Assert.Contains("[ad] banner loaded", turned);
			run.Do("rotate portrait");
			Assert.Equal(960, ui.uiRoot.manualHeight);
			Assert.Equal(50f, Camera.main.fieldOfView);
			// Once play has begun the turn is refused and logged, so the height stays at the
			// portrait 960.
			Assert.Contains("[device] orientation locked", run.Do("click PlayGameMode1Clicked", "rotate landscape"));
			Assert.Equal(960, ui.uiRoot.manualHeight);
		}
	}

	[Fact]
	public void MessagesHideAfterTheirTimeAndDebugTextShows() {
		using (Run run = new Run()) {
			UIManager ui = run.Get<UIManager>();
			ui.ShowMessage("Hello");
			ui.HideMessage(2f);
			// HideMessage(2f) is checked on both sides of its time: still visible at 1.9 seconds,
			// gone by 2.1.
			run.Do("wait 1.9");
			Assert.True(ui.panelMessage.activeSelf);
			Assert.Equal("Hello", ui.labelMessage.text);
			run.Do("wait 0.2");
			Assert.False(ui.panelMessage.activeSelf);
			run.Get<DebugManager>().printDebug("fps 30");
			Assert.Equal("fps 30", run.Get<DebugManager>().labelDebug.text);
			run.Get<DebugManager>().logDebug("checked");
			Assert.Contains("[log] checked", run.Printed);
		}
	}
}
