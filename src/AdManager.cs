/*
 * Decides when banner, interstitial and rewarded video ads appear across AdMob, Chartboost and
 * Vungle. Start counts launches and restores the last interstitial and video timestamps from
 * storageManager. Unless removeads is held, it then initializes Chartboost and requests the first
 * interstitial and banner. Game events hide or show the banner and call ShowInterstitial at game
 * over, and the gameStart flag shows the first interstitial to load after launch. A video watched
 * to 90% suppresses banners and interstitials for videoAdDisableTime, which every gate checks
 * through IsVideoDisableAdsActive.
 */
using UnityEngine;
using System.Collections;

using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour {

	public delegate void VideoAdViewed();
	public delegate void VideoAdDisableTimeEnded();
	
	public static event VideoAdViewed OnVideoAdViewed;
	public static event VideoAdDisableTimeEnded OnVideoAdDisableTimeEnded;
	
	private bool gameStart;
	
	/// <summary>
	/// Minimum gap between interstitials, compared against UnixTimeNow differences: with the
	/// previous ad at 1000 and now 1100, the gap of 100 blocks; at 1180 it passes.
	/// </summary>
	private long interstitialAdInterval = 180;
	private long timePreviousInterstitialAd;
	
	/// <summary>
	/// Ad-free period after a qualifying video; GetVideoDisableTimeText divides it by 60 for a
	/// minutes label, so 1800 displays as 30.
	/// </summary>
	private long videoAdDisableTime = 1800;
	private long timePreviousVideoAd;
	
	private bool disableAds;
	
	/// <summary>
	/// Holds the launch count read before Start stores the increment, so it is 0 on the very first
	/// launch, which blocks interstitials in OkToShowInterstitial.
	/// </summary>
	private long bootUps;
	
	private bool gameCameToFront;
	
	private int interstitialsShown;
	
	private int interstitialLimitBeforePopup = 2;
	
	//Chartboost
	private string chartboostId = "YOUR_CHARTBOOST_APP_ID";
	private string chartboostSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";
	private string chartboostAdId = "MainMenu";
	
	//Admob
	private string admobBannerId = "YOUR_ADMOB_BANNER_UNIT_ID";
	private BannerView admobBanner;
	
	private string admobInterstitialId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
	private InterstitialAd admobInterstitial;
	
	//Vungle
	private string vungleAndroidId = "YOUR_VUNGLE_ANDROID_APP_ID";
	private string vungleIOSId = "YOUR_VUNGLE_IOS_APP_ID";

	void OnEnable() {
		InAppPurchaseManager.OnPurchaseCompleted += OnPurchaseCompleted;
		GameManager.OnOrientationChanged += OnOrientationChanged;
		GameManager.OnGameOverCompleted += OnGameOverCompleted;
		UIManager.OnGameStarted += OnGameStarted;
		UIManager.OnMenuOpened += OnMenuOpened;
		UIManager.OnMenuClosed += OnMenuClosed;
		ChartboostAndroidManager.didCacheInterstitialEvent += OnDidCacheInterstitial;
		ChartboostAndroidManager.didFinishInterstitialEvent += OnDidFinishInterstitial;
		CacheBanner();
		Vungle.onAdViewedEvent += OnVungleAdViewed;
	}

	void OnDisable() {
		InAppPurchaseManager.OnPurchaseCompleted -= OnPurchaseCompleted;
		GameManager.OnOrientationChanged -= OnOrientationChanged;
		GameManager.OnGameOverCompleted -= OnGameOverCompleted;
		UIManager.OnGameStarted -= OnGameStarted;
		UIManager.OnMenuOpened -= OnMenuOpened;
		UIManager.OnMenuClosed -= OnMenuClosed;
		ChartboostAndroidManager.didCacheInterstitialEvent -= OnDidCacheInterstitial;
		ChartboostAndroidManager.didFinishInterstitialEvent -= OnDidFinishInterstitial;
		
		
		// The interstitial exists only after CacheInterstitial has run, so its handlers are
		// detached only when it was created.
		if (admobInterstitial != null) {
			admobInterstitial.AdLoaded -= OnAdmobInterstitialLoaded;
			admobInterstitial.AdClosed -= OnAdmobInterstitialClosed;
		}
		
		Vungle.onAdViewedEvent -= OnVungleAdViewed;
	}

	void Start() {
		bootUps = Manager.instance.storageManager.LoadLong("bootups");
		Manager.instance.storageManager.SaveLong("bootups", bootUps+1);
		
		timePreviousInterstitialAd = Manager.instance.storageManager.LoadLong("timepreviousinterstitialad");
		timePreviousVideoAd = Manager.instance.storageManager.LoadLong("timepreviousvideoad");
		disableAds = Manager.instance.inAppPurchaseManager.HasPurchased("removeads");
		
		// Vungle is initialized even with ads removed; OkToShowVideo does not read disableAds, so
		// video stays available.
		Vungle.init(vungleAndroidId, vungleIOSId);
		
		if (!disableAds) {
			// Armed once per launch: whichever network first reports a loaded interstitial clears
			// it and may show that ad straight away.
			gameStart = true;
			ChartboostAndroid.init(chartboostId, chartboostSignature, true);
			CacheInterstitial();
			LoadBanner();
		}
	}

	void OnApplicationQuit() {
		if (!disableAds) {
			admobBanner.Destroy();
			admobInterstitial.Destroy();
		}
	}

	void OnOrientationChanged() {
		admobBanner.Destroy();
		
		// The coroutine is started by name, so renaming WaitBeforeShowingAd breaks this without a
		// compile error; it re-creates the destroyed banner and then loads it, 0.1 s apart.
		StartCoroutine("WaitBeforeShowingAd");
	}

	IEnumerator WaitBeforeShowingAd() {
		yield return new WaitForSeconds(0.1f);
		CacheBanner();
		yield return new WaitForSeconds(0.1f);
		LoadBanner();
	}

	void OnGameStarted() {
		HideBanner();
	}

	void OnGameOverCompleted() {

		if (OkToShowBanner()) {
			ShowBanner();
		}
		
		ShowInterstitial();
	}

	void OnMenuOpened() {
		HideBanner();
	}

	void OnMenuClosed() {
		if (OkToShowBanner()) {
			ShowBanner();
		}
	}

	void OnAdmobInterstitialLoaded(object sender, System.EventArgs args) {
		if (gameStart) {
			gameStart = false;
			if (OkToShowInterstitial()) {
				ShowInterstitial();
			}
		}
	}

	/// <summary>
	/// Same close path as the Chartboost handler: the no-ads button returns after 1.5 s, the close
	/// is recorded, and a new AdMob object replaces the used one.
	/// </summary>
	void OnAdmobInterstitialClosed(object sender, System.EventArgs args) {

		StartCoroutine("WaitAndEnableNoAdsButton");
		
		InterstitialClosed();
		CacheInterstitial();
	}

	void OnAdmobAdClicked(object sender, System.EventArgs args) {
		StartCoroutine("WaitAndEnableNoAdsButton");
	}

	void OnAdmobExit(object sender, System.EventArgs args) {
		StartCoroutine("WaitAndEnableNoAdsButton");
	}

	IEnumerator  WaitAndEnableNoAdsButton() {
		yield return new WaitForSeconds(1.5f);
		
		Manager.instance.uiManager.EnableNoAdsButton();
	}

	void OnVungleAdViewed(double _watched, double _total) {
		Manager.instance.audioManager.Unmute();
		
		// At least 90% must be watched: 27 of 30 seconds gives 0.9 and starts the ad-free period,
		// while 26 of 30 does not; the analytics event is logged either way.
		double watchedPercentage = _watched / _total;
		if (watchedPercentage >= 0.9) {
			
			long timeNow = Manager.instance.generalManager.UnixTimeNow();
			Manager.instance.storageManager.SaveLong("timepreviousvideoad", timeNow);
			timePreviousVideoAd = timeNow;
			
			HideBanner();
			
			if (OnVideoAdViewed != null) {
				OnVideoAdViewed();
			}
			
			Manager.instance.uiManager.HideMenuWatchVideo();
			
			Manager.instance.uiManager.ShowMessage(Localization.Get("AdsDisabledFor") + " " + GetVideoDisableTimeText() + " " + Localization.Get("Minutes"));
			Manager.instance.uiManager.HideMessage(3f);
		}
		
		Manager.instance.analyticsManager.LogEvent("Vungle_Ad_Watched");
	}

	void OnPurchaseCompleted(string _id) {
		if (_id != string.Empty) {
			// When ads were off from the start, no interstitial was made to destroy.
			if (!disableAds && Manager.instance.inAppPurchaseManager.HasPurchased(_id)) {
				// Setting disableAds makes every banner and interstitial gate refuse from now on,
				// and the guard above keeps the objects from being destroyed twice.
				disableAds = true;
				admobBanner.Destroy();
				admobInterstitial.Destroy();
			}
		}
	}

	void OnDidCacheInterstitial(string _location) {
		if (gameStart) {
			gameStart = false;
			if (OkToShowInterstitial()) {
				ShowInterstitial();
			}
		}
	}

	void OnDidFinishInterstitial(string _location, string _reason) {

		StartCoroutine("WaitAndEnableNoAdsButton");
		
		InterstitialClosed();
		CacheInterstitial();
	}

	void InterstitialClosed() {
		long timeNow = Manager.instance.generalManager.UnixTimeNow();
		Manager.instance.storageManager.SaveLong("timepreviousinterstitialad", timeNow);
		timePreviousInterstitialAd = timeNow;
		
		// Every second close resets the counter and shows one of two menus at even odds: two
		// closes give 1 and then 2, which triggers the menu and returns the counter to 0.
		interstitialsShown++;
		
		if (interstitialsShown >= interstitialLimitBeforePopup) {
			interstitialsShown = 0;
			
			if (Random.value < 0.5f) {
				Manager.instance.uiManager.ShowMenuWatchVideo();
			}else{
				Manager.instance.uiManager.ShowMenuInApp();
			}
		}
		
		Manager.instance.analyticsManager.LogEvent("Interstitial_Viewed");
	}

	public void CacheInterstitial() {
		
		NoodleNews.CheckPopupAsync(null);
		
		ChartboostAndroid.cacheInterstitial(chartboostAdId);
		
		// Old handlers are removed before Destroy so the spent object cannot call back into this
		// component; the new object's AdLoaded then reaches OnAdmobInterstitialLoaded.
		if (admobInterstitial != null) {
			admobInterstitial.AdLoaded -= OnAdmobInterstitialLoaded;
			admobInterstitial.AdClosed -= OnAdmobInterstitialClosed;
			admobInterstitial.Destroy();
		}
		admobInterstitial = new InterstitialAd(admobInterstitialId);
		admobInterstitial.AdLoaded += OnAdmobInterstitialLoaded;
		admobInterstitial.AdClosed += OnAdmobInterstitialClosed;
		AdRequest adRequest = new AdRequest.Builder().Build();
		admobInterstitial.LoadAd(adRequest);
	}

	public void ShowInterstitial() {
		
		// A pending NoodleNews popup takes precedence and bypasses OkToShowInterstitial entirely.
		if (NoodleNews.HasPopup()) {
		
			NoodleNews.ShowPopup();
		
		}else if (OkToShowInterstitial()) {
		
			int gameState = Manager.instance.gameManager.gameState;
			if (gameState != (int)GameStates.INIT && gameState != (int)GameStates.TUTORIAL) {
				
				// Chartboost wins when it has a cached ad and AdMob has none; with both ready a
				// coin flip picks, and with neither ready nothing is shown.
				if (ChartboostAndroid.hasCachedInterstitial(chartboostAdId) && (!admobInterstitial.IsLoaded() || Random.value < 0.5f)) {
					// The no-ads button is disabled before showing and comes back through
					// WaitAndEnableNoAdsButton when the ad closes.
					Manager.instance.uiManager.DisableNoAdsButton();
					ChartboostAndroid.showInterstitial(chartboostAdId);
				}else{
					if (admobInterstitial.IsLoaded()) {
						Manager.instance.uiManager.DisableNoAdsButton();
						admobInterstitial.Show();
					}
				}
			}
		}		
	}

	public void CacheBanner() {
		admobBanner = new BannerView(admobBannerId, AdSize.SmartBanner, AdPosition.Bottom);
	}
	
	public void LoadBanner() {
		if (OkToShowBanner()) {
			AdRequest request = new AdRequest.Builder().Build();
			admobBanner.LoadAd(request); 
		}
	}

	public void ShowBanner() {
		admobBanner.Show();
	}

	public void HideBanner() {
		admobBanner.Hide();
	}

	bool IsVideoDisableAdsActive() {
		if (timePreviousVideoAd <= 0) {
			return false;
		}
		
		long timeNow = Manager.instance.generalManager.UnixTimeNow();
		// Active only while previous <= now < previous + 1800: a video watched at 1000 keeps ads
		// off until 2800, while an expired or future timestamp falls through.
		if ((timePreviousVideoAd + videoAdDisableTime) > timeNow && timePreviousVideoAd <= timeNow) {
			return true;
		}
		
		// Raised on every call that finds a stored time outside the window, not only once, and the
		// banner, interstitial and video gates can each trigger it.
		if (OnVideoAdDisableTimeEnded != null) {
			OnVideoAdDisableTimeEnded();
		}
		return false;
	}

	bool OkToShowBanner() {
		if (disableAds) {
			return false;
		}
		if (IsVideoDisableAdsActive()) {
			return false;
		}
		return true;
	}

	bool OkToShowInterstitial() {
		if (disableAds) {
			return false;
		}
		if (IsVideoDisableAdsActive()) {
			return false;
		}
		if (gameCameToFront) {
			gameCameToFront = false;
			return true;
		}
		if (bootUps == 0) {
			return false;
		}
		
		long timeNow = Manager.instance.generalManager.UnixTimeNow();
		// A missing record, or a record at or past the current time such as after a clock set
		// back, counts as due.
		if (timePreviousInterstitialAd <= 0 || timePreviousInterstitialAd >= timeNow || (timeNow - timePreviousInterstitialAd) >= interstitialAdInterval) {
			return true;
		}
		return false;
	}

	bool OkToShowVideo() {
		if (IsVideoDisableAdsActive()) {
			return false;
		}
		return true;
	}
	
	public void WatchVideoAd() {
		if (OkToShowVideo()) {
			if (Vungle.isAdvertAvailable()) {
				// Music is muted before playback and restored in OnVungleAdViewed; with no advert
				// available nothing happens.
				Manager.instance.audioManager.Mute();
				Vungle.playAd(true, string.Empty);
			}
		}
	}
	
	public string GetVideoDisableTimeText() {
		// Integer division, so 1800 gives "30" and a value not divisible by 60 is rounded down.
		return (videoAdDisableTime / 60) + string.Empty;
	}
	
}
