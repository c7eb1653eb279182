/*
 * Exercises sign-in, leaderboards, achievements, sharing, links, purchases and adverts through the
 * UI, and checks what each prints and saves. Game plays one full round: it starts a mode, passes
 * the given number of doors and then falls, so the final score equals the door count. It returns
 * everything printed along the way. Two tests use reflection on private fields to force the
 * store's answer or the time of the last interstitial.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ServiceTests {

	static string Game(Run _run, int _mode, int _doors) {
		string printed = _run.Do("click PlayGameMode" + _mode + "Clicked", "wait 1", "click InstructionsOkClicked");
		for (int i = 0; i < _doors; i++) printed += _run.Do("door", "wait 0.6");
		return printed + _run.Do("fall", "wait 0.5");
	}

	// Test code alone switches the store stand-in to paid.
	static void StorePaid() {
		// The field is static, so SetValue is given null as its target.
		typeof(GoogleIAB).GetField("paid", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
	}

	[Fact]
	public void SignInAndOutChangeTheLabelAndASecondPendingSignInIsIgnored() {
		using (Run run = new Run()) {
			UIManager ui = run.Get<UIManager>();
			// A fresh run starts signed in, so the label offers LogOut and the first click signs
			// out.
			Assert.Equal(Localization.Get("LogOut"), ui.labelLogIn.text);
			Assert.Contains("[games] signed out", run.Do("click MenuLogInClicked"));
			Assert.Equal(Localization.Get("LogIn"), ui.labelLogIn.text);
			// Two sign-ins start before any time passes, yet only one signed-in line may follow.
			ui.MenuLogInClicked();
			ui.MenuLogInClicked();
			string printed = run.Do("wait 0.1");
			Assert.Single(printed.Split('\n').Where(l => l == "[games] signed in"));
			Assert.Equal(Localization.Get("LogOut"), ui.labelLogIn.text);
		}
	}

	[Fact]
	public void LeaderboardsOpenThePageModesBoardOrOnlySignIn() {
		using (Run run = new Run()) {
			Game(run, 2, 1);
			run.Do("click GameEndReturnToMainMenuClicked", "swipe GameMode2");
			// Swiping to mode 2 makes the button open that mode's board, which holds the score of
			// 1 from the game above.
			Assert.Contains("[games] leaderboard LEADERBOARD_ID_GAMEMODE_2: 1", run.Do("click LeaderboardsClicked"));
			run.Do("click MenuLogInClicked");
			// When signed out, the button only starts a sign-in and opens no board.
			string signedOut = run.Do("click LeaderboardsClicked");
			Assert.DoesNotContain("[games] leaderboard", signedOut);
			Assert.Contains("[games] signed in", signedOut);
		}
	}

	[Fact]
	public void AchievementsUnlockOnceByGamesAndScoreBandsPerMode() {
		using (Run run = new Run()) {
			Assert.Contains("[games] achievements: none", run.Do("click AchievementsClicked"));
			string first = Game(run, 1, 10);
			// Ten points in mode 1 unlock these two achievements. Each unlocked ID is saved under
			// its own name, so a second ten-point game reports it no more.
			Assert.Contains("[games] achievement YOUR_ACHIEVEMENT_ID_01 100%", first);
			Assert.Contains("[games] achievement YOUR_ACHIEVEMENT_ID_07 100%", first);
			Assert.True(run.Saved.LoadBool("YOUR_ACHIEVEMENT_ID_07"));
			run.Do("click PlayAgainClicked");
			string second = Game(run, 1, 10);
			Assert.DoesNotContain("YOUR_ACHIEVEMENT_ID_07", second);
			// The same score in mode 2 unlocks a different achievement and not the mode-1 one, so
			// the score bands are kept per mode.
			string blind = Game(run, 2, 10);
			Assert.Contains("[games] achievement YOUR_ACHIEVEMENT_ID_13 100%", blind);
			Assert.DoesNotContain("YOUR_ACHIEVEMENT_ID_07", blind);
			run.Do("click GameEndReturnToMainMenuClicked", "click MenuLogInClicked");
			string signedOut = run.Do("click AchievementsClicked");
			Assert.Contains("[games] signed in", signedOut);
			Assert.DoesNotContain("[games] achievements:", signedOut);
		}
	}

	[Fact]
	public void TwitterShareLogsInAndPostsTheScoreWithTheScreenshotButNothingBeforeAGame() {
		using (Run run = new Run()) {
			// Before any game there is no score, so sharing must print nothing from Twitter.
			Assert.DoesNotContain("[twitter]", run.Do("click TwitterShareClicked", "wait 1"));
			Game(run, 1, 2);
			string shared = run.Do("click TwitterShareClicked", "wait 0.5");
			Assert.Contains("[twitter] logged in", shared);
			string tweet = shared.Split('\n').Single(l => l.StartsWith("[twitter] posted: "));
			// The tweet joins the start text, the score 2 and the mode-1 text, and must end in
			// "bytes)".
			Assert.Contains(Localization.Get("TwitterScoreMessageStart") + " 2 " + Localization.Get("TwitterScoreMessageGameMode1"), tweet);
			Assert.EndsWith("bytes)", tweet);
			Assert.Equal(Localization.Get("SendingTwitterTweetOk"), run.Get<UIManager>().labelMessage.text);
			run.Do("wait 3");
			Assert.False(run.Get<UIManager>().panelMessage.activeSelf);
		}
	}

	[Fact]
	public void FacebookShareOpensASessionAndPostsTitleMessageCaptionPictureAndLink() {
		using (Run run = new Run()) {
			Game(run, 2, 1);
			string shared = run.Do("click FacebookShareClicked", "wait 0.5");
			Assert.Contains("[facebook] session opened", shared);
			string post = shared.Split('\n').Single(l => l.StartsWith("[facebook] stream.publish: "));
			// The post is one line of key=value fields. Its name joins the title start, the score
			// 1 and the mode-2 text.
			Assert.Contains("name=" + Localization.Get("FacebookScoreTitleStart") + " 1 " + Localization.Get("FacebookScoreTitleGameMode2"), post);
			Assert.Contains("description=" + Localization.Get("FacebookScoreMessage1"), post);
			Assert.Contains("caption=", post);
			Assert.Contains("picture=http://", post);
			Assert.Contains("link=http://", post);
			Assert.Equal(Localization.Get("SendingFacebookPostOk"), run.Get<UIManager>().labelMessage.text);
		}
	}

	[Fact]
	public void LinksOpenTheirAddressesAndScoreChallengeLogs() {
		using (Run run = new Run()) {
			foreach (string link in new[] { "TwitterClicked", "FacebookClicked", "WebsiteClicked", "Soundcloud1Clicked", "Soundcloud2Clicked", "MoreGames1Clicked", "MoreGames2Clicked" }) {
				string printed = run.Do("click " + link);
				Assert.Contains("[url] http://", printed);
				Assert.Contains("[analytics] ", printed);
			}
			Assert.Contains("[analytics] Score_Challenge", run.Do("click ScoreChallengeClicked"));
		}
	}

	[Fact]
	public void RemoveAdsIsRefusedUnpaidAndLastsForGoodWhenPaid() {
		using (Run run = new Run()) {
			UIManager ui = run.Get<UIManager>();
			string refused = run.Do("click RemoveAdsClicked", "wait 0.5");
			// With the store unpaid, the purchase is refused: the connecting message shows, then
			// PurchaseFailed, and removeads stays 0.
			Assert.Contains("[label] labelMessage: " + Localization.Get("ConnectingToStore"), refused);
			Assert.Equal(Localization.Get("PurchaseFailed"), ui.labelMessage.text);
			Assert.Equal(0, run.Saved.LoadLong("removeads"));
			StorePaid();
			ui.ShowMenuInApp();
			string paid = run.Do("click RemoveAdsClicked", "wait 0.5");
			Assert.Equal(Localization.Get("AdsRemovedForever"), ui.labelMessage.text);
			// A paid purchase removes the banner and the interstitial at once and hides both the
			// menu and the no-ads button.
			Assert.Contains("[ad] banner destroyed", paid);
			Assert.Contains("[ad] admob interstitial destroyed", paid);
			Assert.False(ui.menuNoAdsButton.activeSelf);
			Assert.False(ui.menuInApp.activeSelf);
			using (Run next = run.Next()) {
				Assert.True(next.Get<InAppPurchaseManager>().HasPurchased("removeads"));
				Assert.False(next.Get<UIManager>().menuNoAdsButton.activeSelf);
				// In the next run the purchase comes back from storage, so no banner loads,
				// neither at start-up nor during a whole game.
				Assert.DoesNotContain("[ad] banner loaded", next.Printed + next.Do("click PlayGameMode1Clicked", "wait 1", "click InstructionsOkClicked", "fall", "wait 1"));
				Assert.False(next.Get<UIManager>().menuNoAdsButton.activeSelf);
			}
		}
	}

	[Fact]
	public void RestorePurchasesAsksTheStoreAgainAndHidesTheMessage() {
		using (Run run = new Run()) {
			UIManager ui = run.Get<UIManager>();
			StorePaid();
			// Buying first and waiting 3.5 seconds lets the messages finish. Clearing removeads
			// and showing the button again then gives restore something to bring back.
			run.Do("click RemoveAdsClicked", "wait 3.5");
			run.Saved.SaveLong("removeads", 0);
			ui.ShowMenuNoAdsButton();
			string restored = run.Do("click RestorePurchasesClicked", "wait 0.5");
			Assert.Contains("[store] inventory asked: removeads", restored);
			Assert.True(run.Get<InAppPurchaseManager>().HasPurchased("removeads"));
			Assert.False(ui.menuNoAdsButton.activeSelf);
			Assert.Equal(Localization.Get("ConnectingToStore"), ui.labelMessage.text);
			// Counted from the click, the message is still shown at 2.9 seconds and gone by 3.1.
			run.Do("wait 2.4");
			Assert.True(ui.panelMessage.activeSelf);
			run.Do("wait 0.2");
			Assert.False(ui.panelMessage.activeSelf);
		}
	}

	[Fact]
	public void WatchingTheVideoMutesThenTurnsAdsOffForThirtyMinutes() {
		using (Run run = new Run()) {
			UIManager ui = run.Get<UIManager>();
			ui.ShowMenuWatchVideo();
			run.Do("click WatchVideoNoClicked");
			Assert.False(ui.menuWatchVideo.activeSelf);
			ui.ShowMenuWatchVideo();
			// Vungle.playAd raises onAdViewedEvent only on a later frame, so the unmute and the
			// result appear after the wait. Both of its values are 30, the number the message then
			// shows.
			string muted = run.Do("click WatchVideoYesClicked");
			Assert.Contains("[sound] muted", muted);
			Assert.Contains("[ad] video playing", muted);
			string watched = run.Do("wait 0.5");
			Assert.Contains("[sound] unmuted", muted + watched);
			Assert.Contains("[ad] banner hidden", muted + watched);
			Assert.Equal(Localization.Get("Activated"), ui.labelButtonWatch.text);
			Assert.False(ui.buttonWatch.isEnabled);
			Assert.False(ui.menuWatchVideo.activeSelf);
			Assert.Equal(Localization.Get("AdsDisabledFor") + " 30 " + Localization.Get("Minutes"), ui.labelMessage.text);
			Assert.DoesNotContain("[ad] banner shown", Game(run, 1, 1));
		}
	}

	[Fact]
	public void InterstitialsNeverOnTheFirstRunAtMostOneIn180SecondsAndAnOfferAfterEverySecond() {
		using (Run run = new Run()) {
			// The first run must show no interstitial, neither at start-up nor after a game.
			Assert.DoesNotContain("interstitial shown", run.Printed + Game(run, 1, 0));
			using (Run next = run.Next()) {
				Assert.Contains("interstitial shown", next.Printed);
				Assert.Contains("[analytics] Interstitial_Viewed", next.Printed);
				Assert.True(next.Saved.LoadLong("timepreviousinterstitialad") > 0);
				FieldInfo previous = typeof(AdManager).GetField("timePreviousInterstitialAd", BindingFlags.NonPublic | BindingFlags.Instance);
				long now = next.Get<GeneralManager>().UnixTimeNow();
				// Moving the last interstitial 100 seconds back keeps it inside the 180-second
				// gap, so this game end shows none. Moving it 181 seconds back passes the gap, so
				// the next game end shows one.
				previous.SetValue(next.Get<AdManager>(), now - 100);
				Assert.DoesNotContain("interstitial shown", Game(next, 1, 0));
				previous.SetValue(next.Get<AdManager>(), now - 181);
				next.Do("click PlayAgainClicked");
				string second = Game(next, 1, 0) + next.Do("wait 0.5");
				Assert.Contains("interstitial shown", second);
				UIManager ui = next.Get<UIManager>();
				// After that interstitial, one of the two offers, the video or the in-app menu,
				// must be open.
				Assert.True(ui.menuWatchVideo.activeSelf || ui.menuInApp.activeSelf);
			}
		}
	}
}
