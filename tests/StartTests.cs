/*
 * Checks what a first launch saves and shows, then that a second launch on the same folder reads
 * it back.
 */
using Xunit;

public class StartTests {

	[Fact]
	public void FirstRunSavesDefaultsAndShowsMainMenuWithBests() {
		using (Run run = new Run()) {
			string shown = run.Printed + run.Do("wait 0.5");
			UIManager ui = run.Get<UIManager>();
			Assert.True(ui.menuMain.activeSelf);
			// No purchase exists yet, so the no-ads button shows and the price label reads $0.99.
			Assert.True(ui.menuNoAdsButton.activeSelf);
			Assert.Equal("0", ui.labelMainMenuHighscoreGameMode1.text);
			Assert.True(run.Saved.LoadBool("settingsMusic") && run.Saved.LoadBool("settingsSound"));
			Assert.True(run.Saved.LoadBool("settingsShadows") && run.Saved.LoadBool("settingsBackground"));
			Assert.Equal(1, run.Saved.LoadInt("settingsCalibration"));
			Assert.Equal(0.5f, run.Saved.LoadFloat("settingsSensitivity"));
			// bootups counts launches: 1 here and 2 after Next.
			Assert.Equal(1, run.Saved.LoadLong("bootups"));
			Assert.Equal(UnityEngine.LightShadows.Hard, ui.mainLight.shadows);
			Assert.True(ui.fxParticles.activeSelf);
			Assert.Contains("[music] playlist playing", shown);
			Assert.Contains("[analytics] Start", shown);
			Assert.Contains("[ad] banner loaded", shown);
			Assert.Contains("[label] labelIconButtonBuy: $0.99", shown);
			Assert.Equal(Localization.Get("LogOut"), ui.labelLogIn.text);
			// A best written straight to storage must appear as 7 on the next launch's main menu.
			run.Saved.SaveInt("bestGamemode2", 7);

			using (Run second = run.Next()) {
				Assert.Equal("7", second.Get<UIManager>().labelMainMenuHighscoreGameMode2.text);
				Assert.Equal(2, second.Saved.LoadLong("bootups"));
			}
		}
	}
}
