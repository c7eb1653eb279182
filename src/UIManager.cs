/*
 * Drives the game's NGUI front end from one MonoBehaviour. It shows and hides the main menu,
 * settings pages, calibration screen, in-app and video offers, instructions and the game-end
 * screen, and raises static events so other components can react to clicks and state changes.
 * InitSettings reads settings from Manager.instance.storageManager during Start, applies them to
 * input, audio, light and particles, and writes them back whenever a toggle or the slider is
 * applied. On rotation, widgets are re-anchored and the paging grids resized, and a
 * one-frame-delayed coroutine scrolls back to the current page. Fades between main menu, settings
 * and calibration are LeanTween alpha tweens guarded by the MenuAnimating flag, which only the
 * tween completion callbacks clear.
 */
using System;
using System.Collections;
using System.IO;

using UnityEngine;

public class UIManager : MonoBehaviour
{
	// static events
	public delegate void CalibrationSet(int _mode);
	/// <summary>
	/// Raised with 1 for automatic or 2 for manual calibration, from InitSettings at startup and
	/// from the two calibration buttons. Every event here is static, so subscribers need no
	/// reference to this component. Each raise is null-checked because an event with no subscribers
	/// is null.
	/// </summary>
	public static event CalibrationSet OnCalibrationSet;
	
	public delegate void GameModeChange(int _mode);
	/// <summary>
	/// Raised with the chosen mode, 1 or 2, just before PlayGame starts a round from the main menu.
	/// </summary>
	public static event GameModeChange OnGameModeChanged;
	
	public delegate void GameStart();
	/// <summary>
	/// Raised by PlayGame and PlayAgainClicked after the menus are hidden and the time label has
	/// been reset to 0.
	/// </summary>
	public static event GameStart OnGameStarted;
	
	public delegate void PlaySoundButtonClick();
	/// <summary>
	/// Raised on forward actions such as opening settings or starting a round; the Back and Option
	/// events below cover back navigation and settings changes.
	/// </summary>
	public static event PlaySoundButtonClick OnPlaySoundButtonClick;
	
	public delegate void PlaySoundButtonBack();
	public static event PlaySoundButtonBack OnPlaySoundButtonBack;
	
	public delegate void PlaySoundButtonOption();
	public static event PlaySoundButtonOption OnPlaySoundButtonOption;
	
	public delegate void ManualCalibrationStart();
	/// <summary>
	/// Raised by CalibrateManualClicked when settings start fading toward the calibration screen;
	/// OnManualCalibrationEnded is raised by CalibrationExitClicked when leaving it.
	/// </summary>
	public static event ManualCalibrationStart OnManualCalibrationStarted;
	
	public delegate void ManualCalibrationSetClick();
	public static event ManualCalibrationSetClick OnManualCalibrationSetClicked;
	
	public delegate void ManualCalibrationEnd();
	public static event ManualCalibrationEnd OnManualCalibrationEnded;
	
	public delegate void MenuOpened();
	/// <summary>
	/// Raised when the settings menu starts to open in MenuClicked and, through OnMenuClosed, when
	/// it starts to close in MenuBackClicked, not when the fades finish.
	/// </summary>
	public static event MenuOpened OnMenuOpened;
	
	public delegate void MenuClosed();
	public static event MenuClosed OnMenuClosed;
	
	// manager state enum
	private enum ManagerState
	{
		/// <summary>
		/// Each member indexes one flag in managerState, and Awake sizes that array from the number
		/// of names here, so a new member gets a flag automatically. MenuAnimating is true from the
		/// start of a fade until its LeanTween completion callback runs.
		/// </summary>
		MenuAnimating
	}
	
	// managerstate
	private bool[] managerState;
	
	// public properties
	// screenshot file name
	private string screenshotFileName = "tiltagon-screenshot.png";
	
	// time for ui animtion
	private float timeMenuAnimation = 0.5f;
	
	public UIRoot uiRoot;
	
	public GameObject menuMain;
	
	public GameObject menuMenu;
	/// <summary>
	/// Cached in Awake; its alpha is the value the fade tweens drive through UpdateMenuMenu.
	/// </summary>
	private UIPanel panelMenuMenu;
	
	public GameObject menuGameEnd;
	
	public GameObject menuCalibration;
	
	public GameObject menuNoAdsButton;
	public UIButton btnNoAdsButton;
	
	public UIButton buttonAchievements;
	public UIButton buttonLeaderboards;
	
	public GameObject menuInApp;
	
	public UIButton buttonBuy;
	public UILabel labelIconButtonBuy;
	public UILabel labelButtonBuy;
	public UIButton buttonWatch;
	public UILabel labelButtonWatch;
	public GameObject menuInAppRestoreButton;
	
	public GameObject menuWatchVideo;
	public UILabel labelMenuWatchVideoMessage;
	
	public GameObject menuInstructions;
	public UILabel labelInstructionsText;
	
	public UIScrollView menuMainScrollView;
	public UICenterOnChild menuMainCenterOnchild;
	
	public UIScrollView menuMenuScrollView;
	public UICenterOnChild menuMenuCenterOnchild;
	
	public UISprite spriteMainMenuTitle;
	public UILabel labelMainMenuTitleGameMode;
	
	public UILabel labelMainMenuTitleHighScoreGameMode1;
	public UILabel labelMainMenuTitleHighScoreGameMode2;
	
	public UILabel labelMainMenuHighscoreGameMode1;
	public UILabel labelMainMenuHighscoreGameMode2;
	
	public UIWidget groupGameEndSocialButtons;
	public GameObject buttonGameEndTwitter;
	public GameObject buttonGameEndGameCenter;
	public GameObject buttonGameEndFacebook;
	
	public UIButton btnGameEndPlay;
	public UISprite spriteBtnGameEndPlay;
	
	public UILabel labelInGameTime;
	public GameObject labelCalibrating;
	
	public UILabel labelGameEndTitle;
	public UILabel labelGameEndTime;
	public UILabel labelGameEndMessage;
	
	public GameObject groupMenuMainBottomItems;
	public GameObject groupMenuMainPagingDots;
	/// <summary>
	/// Main menu paging dots, one per game mode page; setMenuMainPage writes indices 0 and 1.
	/// </summary>
	public UISprite[] spritesMenuMainPagingDots;
	
	public GameObject groupMenuMenuPagingDots;
	/// <summary>
	/// Settings paging dots; setMenuMenuPage writes indices 0 to 3, so this array needs at least
	/// four entries.
	/// </summary>
	public UISprite[] spritesMenuMenuPagingDots;
	
	/// <summary>
	/// True while animateSwipeMessages runs; StopSwipeMessageAnimation checks it so the coroutine
	/// is stopped only once.
	/// </summary>
	private bool swipeMessageAnimationRunning = false;
	
	public UILabel labelMenuTitle;
	
	public GameObject menuMainSwipeForMore;
	public GameObject menuMenuSwipeForMore;
	
	public GameObject buttonLogIn;
	public UISprite spriteLogIn;
	public UILabel labelLogIn;
	
	public UIToggle buttonMusic;
	public UIToggle buttonSound;
	public UIToggle buttonShadows;
	public UIToggle buttonBackground;
	
	public GameObject buttonCalibrationAutomaticIndicator;
	public GameObject buttonCalibrationManualIndicator;
	public UISlider sliderSensitivity;
	
	public Light mainLight;
	
	public GameObject fxParticles;
	
	// nost best highscore bar
	public GameObject groupInGameNextHighscore;
	public UILabel labelNextHighscore;
	
	public GameObject panelMessage;
	public UILabel labelMessage;
	
	/// <summary>
	/// Loaded from storage in Start and set by InstructionsOkClicked; GetPlayerHasSeenInstructions
	/// picks one of them by gameMode.
	/// </summary>
	private bool playerHasSeenInstructions1 = false;
	private bool playerHasSeenInstructions2 = false;
	
	/// <summary>
	/// Whether the player has reached page 2 of the main menu (1) or of settings (2); once true,
	/// the matching swipe hint is never shown again.
	/// </summary>
	private bool playerHasSeenSwipeMessage1 = false;
	private bool playerHasSeenSwipeMessage2 = false;
	
	
	public UIGrid gridMenuMain;
	public UIGrid gridMenuMenu;
	
	public GameObject positionSprite;
	
	// current scroll position
	private int currentMenuMenuPage = 1;
	/// <summary>
	/// Pages are 1-based, with page 1 the leftmost grid cell. WaitAndRefreshUI and
	/// LeaderboardsClicked read these values to restore the scroll position and to pick a
	/// leaderboard.
	/// </summary>
	private int currentMenuMainPage = 1;
	
	// text variables
	private int textSmallHeight = 33;
	
	// twitter text
	private string textTwitter = string.Empty;
	
	// chosen gamemode 1 or 2
	private int gameMode = 1;

	// calibration setting 1 = automatic 2 = manual
	private int calibration = 1;
	
	/*
	 * Game logic
	 */
	void Awake()
	{
		// initialize manager states
		int managerStates = Enum.GetNames(typeof(ManagerState)).Length;
		// Awake runs before OnEnable and Start, so the flags exist before any handler can read
		// them. All flags start false, meaning no transition is running.
		managerState = new bool[managerStates];
		for (int i = 0; i < managerState.Length; i++)
		{
			managerState[i] = false;
		}
		
		// cache
		panelMenuMenu = menuMenu.GetComponent<UIPanel>();
		
		// disable achievements and leaderboard buttons
		DisableAchievementButtons();
	}
	
	// Use this for initialization
	void Start()
	{
		// enable autorotation on
		EnableOrientationChange();
		
		// init settings
		InitSettings();
		
		// menu menu navigation
		menuMenuCenterOnchild.onCenter = OnCenterMenuMenu;
		
		// main menu nagivation
		menuMainCenterOnchild.onCenter = OnCenterMenuMain;
		
		// set current UI orientation
		if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
		{
			// The initial layout follows the current orientation. Any value other than the two
			// landscape ones, such as face up or unknown, gets the portrait layout.
			SetOrientationToLandscape();
		}
		else
		{
			SetOrientationToPortrait();
		}
		
		// set language
		Localization.language = "English";
		
		// tutorial
		playerHasSeenInstructions1 = Manager.instance.storageManager.LoadBool("instructions1");
		playerHasSeenInstructions2 = Manager.instance.storageManager.LoadBool("instructions2");
		
		playerHasSeenSwipeMessage1 = Manager.instance.storageManager.LoadBool("instructionsswipe1");
		playerHasSeenSwipeMessage2 = Manager.instance.storageManager.LoadBool("instructionsswipe2");
		
		// A hint already seen stays hidden. The coroutine starts only while at least one hint is
		// unseen, and it is started by name so StopSwipeMessageAnimation can stop it with
		// StopCoroutine(string).
		if (playerHasSeenSwipeMessage1) menuMainSwipeForMore.SetActive(false);
		if (playerHasSeenSwipeMessage2) menuMenuSwipeForMore.SetActive(false);
		
		if (!playerHasSeenSwipeMessage1 || !playerHasSeenSwipeMessage2)
		{
			swipeMessageAnimationRunning = true;
			StartCoroutine("animateSwipeMessages");
		}
		
		// video
		string timeText = Manager.instance.adManager.GetVideoDisableTimeText();
		// The same duration text feeds the watch button and the offer message; the bracketed pair
		// around the duration in the message is an NGUI color tag.
		labelButtonWatch.text = timeText + " " + Localization.Get("Minutes");
		labelMenuWatchVideoMessage.text = Localization.Get("WatchVideoMessageStart") + "\n[ff5e3a]" + timeText + " " + Localization.Get("Minutes") + "?[-]";
		
		// hide no ads button if player has bought ads
		if (Manager.instance.inAppPurchaseManager.HasPurchased("removeads"))
		{
			// The purchase is checked only once here at startup; a later purchase hides the button
			// through OnPurchaseCompleted.
			HideMenuNoAdsButton();
		}
		
		// hide restore button
		NGUITools.SetActive(menuInAppRestoreButton, false);
		
		// deactivate game center button
		NGUITools.SetActive(buttonGameEndGameCenter, false);
		
		// reposition social buttons
		buttonGameEndTwitter.transform.localPosition = new Vector3(-50, 0.0f, 0.0f);
		// With the third game-end button deactivated just above, the two remaining share buttons
		// are placed symmetrically at x -50 and 50.
		buttonGameEndFacebook.transform.localPosition = new Vector3(50, 0.0f, 0.0f);
	}
	
	/// <summary>
	/// Subscriptions are added here and removed in OnDisable, so the static events of other
	/// managers do not reach this component while it is disabled. OnEnable runs after Awake but
	/// before Start.
	/// </summary>
	void OnEnable()
	{
		// PlayerScript events
		PlayerScript.OnGameOver += OnGameOver;
		
		// gamemanager events
		GameManager.OnOrientationChanged += OnOrientationChanged;
		
		// inapppurchasemanager
		InAppPurchaseManager.OnPurchaseCompleted += OnPurchaseCompleted;
		InAppPurchaseManager.OnRemoveAdsInAppLoaded += OnRemoveAdsInAppLoaded;
		
		// adManager
		AdManager.OnVideoAdViewed += OnVideoAdViewed;
		AdManager.OnVideoAdDisableTimeEnded += OnVideoAdDisableTimeEnded;
		
		// leaderboardmanager
		LeaderboardsManager.OnLeaderboardLoggedIn += OnLeaderboardLoggedIn;
		LeaderboardsManager.OnLeaderboardLoggedOut += OnLeaderboardLoggedOut;
		
		// backbutton
		GameManager.OnBackButtonClicked += OnBackButtonClicked;
	}
	
	void OnDisable()
	{
		// PlayerScript events
		PlayerScript.OnGameOver -= OnGameOver;

		// gamemanager events
		GameManager.OnOrientationChanged -= OnOrientationChanged;
		
		// inapppurchasemanager
		InAppPurchaseManager.OnPurchaseCompleted -= OnPurchaseCompleted;
		InAppPurchaseManager.OnRemoveAdsInAppLoaded -= OnRemoveAdsInAppLoaded;
		
		// adManager
		AdManager.OnVideoAdViewed -= OnVideoAdViewed;
		AdManager.OnVideoAdDisableTimeEnded -= OnVideoAdDisableTimeEnded;
		
		// leaderboardmanager
		LeaderboardsManager.OnLeaderboardLoggedIn -= OnLeaderboardLoggedIn;
		LeaderboardsManager.OnLeaderboardLoggedOut -= OnLeaderboardLoggedOut;
		
		// backbutton
		GameManager.OnBackButtonClicked -= OnBackButtonClicked;
	}
	
	/// <summary>
	/// Callback for the settings scroll view's UICenterOnChild. It maps the centered child names
	/// Settings1 to Settings4 onto pages 1 to 4 and ignores any other name.
	/// </summary>
	private void OnCenterMenuMenu(GameObject centerObject)
	{
		if (centerObject.name == "Settings1")
		{
			setMenuMenuPage(1);
		}
		else if (centerObject.name == "Settings2")
		{
			setMenuMenuPage(2);
			
			// hide credits swipe message
			if (!playerHasSeenSwipeMessage2)
			{
				// The first time page 2 is centered, the hint is retired for good: the flag is
				// saved so Start hides the hint on the next launch, the paging dots come back, and
				// the shared animation stops only if the main menu hint was already seen too.
				Manager.instance.storageManager.SaveBool("instructionsswipe2", true);
				menuMenuSwipeForMore.SetActive(false);
				groupMenuMenuPagingDots.SetActive(true);
				playerHasSeenSwipeMessage2 = true;
				
				if (playerHasSeenSwipeMessage1) StopSwipeMessageAnimation();
			}
		}
		else if (centerObject.name == "Settings3")
		{
			setMenuMenuPage(3);
		}
		else if (centerObject.name == "Settings4")
		{
			setMenuMenuPage(4);
		}
	}
	
	/// <summary>
	/// Same scheme for the main menu: GameMode1 and GameMode2 map to pages 1 and 2, and reaching
	/// page 2 retires the main menu swipe hint.
	/// </summary>
	private void OnCenterMenuMain(GameObject centerObject)
	{
		if (centerObject.name == "GameMode1")
		{
			setMenuMainPage(1);
		}
		else if (centerObject.name == "GameMode2")
		{
			setMenuMainPage(2);
			
			// hide swipe message
			if (!playerHasSeenSwipeMessage1)
			{
				Manager.instance.storageManager.SaveBool("instructionsswipe1", true);
				menuMainSwipeForMore.SetActive(false);
				groupMenuMainPagingDots.SetActive(true);
				playerHasSeenSwipeMessage1 = true;
				
				if (playerHasSeenSwipeMessage2) StopSwipeMessageAnimation();
			}
		}
	}
	
	/// <summary>
	/// Any non-empty product id counts, so the remove-ads button and in-app dialog are hidden
	/// whichever item was bought.
	/// </summary>
	void OnPurchaseCompleted(string _id)
	{
		if (_id != string.Empty)
		{
			HideMenuNoAdsButton();
			HideMenuInApp();
		}
	}
	
	/// <summary>
	/// Shows the price string exactly as received on the buy button's icon label.
	/// </summary>
	void OnRemoveAdsInAppLoaded(string _price)
	{
		labelIconButtonBuy.text = _price;
	}
	
	/// <summary>
	/// The watch button stays disabled until AdManager raises OnVideoAdDisableTimeEnded, which
	/// re-enables it and restores the duration text.
	/// </summary>
	void OnVideoAdViewed()
	{
		buttonWatch.isEnabled = false;
		labelButtonWatch.text = Localization.Get("Activated");
	}
	
	void OnVideoAdDisableTimeEnded()
	{
		buttonWatch.isEnabled = true;
		string activationTimeText = Manager.instance.adManager.GetVideoDisableTimeText();
		labelButtonWatch.text = activationTimeText + " " + Localization.Get("Minutes");
	}
	
	/// <summary>
	/// Sign-in state sets the log-in button label and calls the achievement and leaderboard button
	/// helpers.
	/// </summary>
	void OnLeaderboardLoggedIn()
	{
		labelLogIn.text = Localization.Get("LogOut");
		EnableAchievementButtons();
	}
	
	void OnLeaderboardLoggedOut()
	{
		labelLogIn.text = Localization.Get("LogIn");
		DisableAchievementButtons();
	}
	
	/// <summary>
	/// Back-button priority: an open in-app dialog closes first. Otherwise the first active screen
	/// among settings, game end, calibration and main menu handles it, and only the main menu quits
	/// the application. If none of these is active, nothing happens.
	/// </summary>
	void OnBackButtonClicked()
	{
		if (menuInApp.activeSelf)
		{
			HideMenuInApp();
		}
		else
		{
			if (menuMenu.activeSelf)
			{
				MenuBackClicked();
			}
			else if (menuGameEnd.activeSelf)
			{
				GameEndReturnToMainMenuClicked();
			}
			else if (menuCalibration.activeSelf)
			{
				CalibrationExitClicked();
			}
			else if (menuMain.activeSelf)
			{
				Application.Quit();
			}
		}
	}
	
	/// <summary>
	/// Page 1 is re-applied even when it is already current, so InitMenu's reset always repaints
	/// the dots and title; any other unchanged page returns early. _page must be 1 to 4, since the
	/// dot index is _page-1. Example: on page 3, a call with 3 returns at once, while a call with 2
	/// dims all four dots and lights index 1.
	/// </summary>
	void setMenuMenuPage(int _page)
	{
		if (_page != 1 && currentMenuMenuPage == _page) return;
		
		currentMenuMenuPage = _page;
		
		// Chained assignment gives all four dots the same dim color, alpha 64 of 255, before the
		// current dot is set to opaque white.
		spritesMenuMenuPagingDots[0].color =
		spritesMenuMenuPagingDots[1].color =
		spritesMenuMenuPagingDots[2].color =
		spritesMenuMenuPagingDots[3].color = new Color32(255,255,255,64);
		
		spritesMenuMenuPagingDots[_page-1].color = Color.white;
		
		// menu title
		switch (_page)
		{
			case 1:
				labelMenuTitle.text = Localization.Get("Settings");
				break;
			case 2:
				labelMenuTitle.text = Localization.Get("Credits");
				break;
			case 3:
				labelMenuTitle.text = Localization.Get("Soundtrack");
				break;
			case 4:
				labelMenuTitle.text = Localization.Get("MoreGames");
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Two-page main menu version with the same early return. Besides the dots and mode title, it
	/// recolors the game-end message and play button (default, hover and pressed) to the mode's
	/// colors, so the game-end screen matches the mode page last selected.
	/// </summary>
	void setMenuMainPage(int _page)
	{
		if (_page != 1 && currentMenuMainPage == _page) return;
		
		currentMenuMainPage = _page;
		
		// set paging dots
		spritesMenuMainPagingDots[0].color =
		spritesMenuMainPagingDots[1].color = new Color32(255,255,255,64);
		
		spritesMenuMainPagingDots[_page-1].color = Color.white;
		
		switch (_page)
		{
			case 1:
				labelMainMenuTitleGameMode.text = Localization.Get("GameMode1");
				labelMainMenuTitleGameMode.color = new Color32(86, 174, 255, 255);
				labelGameEndMessage.color = spriteBtnGameEndPlay.color = new Color32(86, 174, 255, 255);
				btnGameEndPlay.defaultColor = new Color32(86, 174, 255, 255);
				btnGameEndPlay.hover = new Color32(86, 174, 255, 255);
				btnGameEndPlay.pressed = new Color32(42, 113, 178, 255);
				break;
			case 2:
				labelMainMenuTitleGameMode.text = Localization.Get("GameMode2");
				labelMainMenuTitleGameMode.color = new Color32(255, 94, 58, 255);
				labelGameEndMessage.color = spriteBtnGameEndPlay.color = new Color32(255, 94, 58, 255);
				btnGameEndPlay.defaultColor = new Color32(255, 94, 58, 255);
				btnGameEndPlay.hover = new Color32(255, 94, 58, 255);
				btnGameEndPlay.pressed = new Color32(178, 51, 23, 255);
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Called when GameManager reports a rotation; it uses the same landscape test as Start.
	/// </summary>
	void OnOrientationChanged()
	{
		if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
		{
			SetOrientationToLandscape();
		}
		else
		{
			SetOrientationToPortrait();
		}
	}
	
	/// <summary>
	/// Portrait layout. Each anchored widget gets new absolute offsets, ResetAnchors and
	/// UpdateAnchors apply them at once, and MakePixelPerfect then snaps the widget to its native
	/// size.
	/// </summary>
	void SetOrientationToPortrait()
	{
		// anchors for title
		spriteMainMenuTitle.topAnchor.absolute = -175;
		spriteMainMenuTitle.ResetAnchors();
		
		// update
		spriteMainMenuTitle.UpdateAnchors();
		
		// set pixelperfect
		spriteMainMenuTitle.MakePixelPerfect();
		
		// anchors for labelTitle
		labelMainMenuTitleGameMode.topAnchor.absolute = -30;
		// Label height is held at textSmallHeight: a top of -30 gives a bottom of -30 - 33 = -63.
		labelMainMenuTitleGameMode.bottomAnchor.absolute = labelMainMenuTitleGameMode.topAnchor.absolute - textSmallHeight;
		labelMainMenuTitleGameMode.ResetAnchors();
		
		// update
		labelMainMenuTitleGameMode.UpdateAnchors();
		
		// set pixelperfect
		labelMainMenuTitleGameMode.MakePixelPerfect();
		
		
		// high score title
		labelMainMenuTitleHighScoreGameMode1.gameObject.transform.localPosition = new Vector3(labelMainMenuTitleHighScoreGameMode1.gameObject.transform.localPosition.x, -120.0f, labelMainMenuTitleHighScoreGameMode1.gameObject.transform.localPosition.z);
		// The high score titles move only vertically; x and z are copied from their current
		// positions.
		labelMainMenuTitleHighScoreGameMode2.gameObject.transform.localPosition = new Vector3(labelMainMenuTitleHighScoreGameMode2.gameObject.transform.localPosition.x, -120.0f, labelMainMenuTitleHighScoreGameMode2.gameObject.transform.localPosition.z);
		
		// twitter, fb, leaderboard button
		groupMenuMainBottomItems.transform.localPosition = new Vector3(groupMenuMainBottomItems.transform.localPosition.x, 110.0f, groupMenuMainBottomItems.transform.localPosition.z);
		
		
		// anchors for gameend title
		labelGameEndTitle.topAnchor.absolute = -150;
		labelGameEndTitle.bottomAnchor.absolute = labelGameEndTitle.topAnchor.absolute - textSmallHeight;
		labelGameEndTitle.ResetAnchors();
		
		// update
		labelGameEndTitle.UpdateAnchors();
		
		// set pixelperfect
		labelGameEndTitle.MakePixelPerfect();
		
		
		// game end social buttons
		groupGameEndSocialButtons.bottomAnchor.absolute = 190;
		// The social button group is kept 20 units tall above its bottom anchor: a bottom of 190
		// gives a top of 210.
		groupGameEndSocialButtons.topAnchor.absolute = groupGameEndSocialButtons.bottomAnchor.absolute + 20;
		groupGameEndSocialButtons.ResetAnchors();
		
		// update
		groupGameEndSocialButtons.UpdateAnchors();
		
		// set pixelperfect
		groupGameEndSocialButtons.MakePixelPerfect();
		
		
		// anchors for settings title
		labelMenuTitle.topAnchor.absolute = -150;
		labelMenuTitle.bottomAnchor.absolute = labelMenuTitle.topAnchor.absolute - textSmallHeight;
		labelMenuTitle.ResetAnchors();
		
		// update
		labelMenuTitle.UpdateAnchors();
		
		// set pixelperfect
		labelMenuTitle.MakePixelPerfect();
		
		// refresh uiroot
		
		uiRoot.manualHeight = 960;
		// The UI root's virtual height has just been set to 960. BroadcastMessage then calls
		// Refresh on components under the root so the new height takes effect before the grids are
		// sized from pixelSizeAdjustment.
		uiRoot.BroadcastMessage("Refresh");
		
		// Grid cells take the screen size in UI units, meaning screen pixels times
		// pixelSizeAdjustment, and the width is doubled. Example: 540 pixels wide at an adjustment
		// of 2 gives cells 2160 wide.
		gridMenuMain.cellWidth = gridMenuMenu.cellWidth = Screen.width * uiRoot.pixelSizeAdjustment * 2;
		gridMenuMain.cellHeight = gridMenuMenu.cellHeight = Screen.height * uiRoot.pixelSizeAdjustment;
		
		// Started by name. It repositions both grids and, one frame later, scrolls back to the
		// current pages.
		StartCoroutine("WaitAndRefreshUI");
		
		// Portrait uses a field of view of 50 and landscape uses 38.
		Camera.main.fieldOfView = 50;
	}
	
	/// <summary>
	/// Landscape counterpart of SetOrientationToPortrait, with smaller offsets, a virtual height of
	/// 700 and a field of view of 38. Both methods set the same widgets, so they must be changed
	/// together.
	/// </summary>
	void SetOrientationToLandscape()
	{
		// anchors for title
		spriteMainMenuTitle.topAnchor.absolute = -80;
		spriteMainMenuTitle.ResetAnchors();
		
		// update
		spriteMainMenuTitle.UpdateAnchors();
		
		// set pixelperfect
		spriteMainMenuTitle.MakePixelPerfect();
		
		// anchors for labelTitle
		labelMainMenuTitleGameMode.topAnchor.absolute = -15;
		// Example: a top of -15 gives a bottom of -15 - 33 = -48.
		labelMainMenuTitleGameMode.bottomAnchor.absolute = labelMainMenuTitleGameMode.topAnchor.absolute - textSmallHeight;
		labelMainMenuTitleGameMode.ResetAnchors();
		
		// update
		labelMainMenuTitleGameMode.UpdateAnchors();
		
		// set pixelperfect
		labelMainMenuTitleGameMode.MakePixelPerfect();
		
		
		// high score title
		labelMainMenuTitleHighScoreGameMode1.gameObject.transform.localPosition = new Vector3(labelMainMenuTitleHighScoreGameMode1.gameObject.transform.localPosition.x, -90.0f, labelMainMenuTitleHighScoreGameMode1.gameObject.transform.localPosition.z);
		labelMainMenuTitleHighScoreGameMode2.gameObject.transform.localPosition = new Vector3(labelMainMenuTitleHighScoreGameMode2.gameObject.transform.localPosition.x, -90.0f, labelMainMenuTitleHighScoreGameMode2.gameObject.transform.localPosition.z);
		
		// twitter, fb, leaderboard button
		groupMenuMainBottomItems.transform.localPosition = new Vector3(groupMenuMainBottomItems.transform.localPosition.x, 70.0f, groupMenuMainBottomItems.transform.localPosition.z);
		
		
		// anchors for gameend title
		labelGameEndTitle.topAnchor.absolute = -50;
		labelGameEndTitle.bottomAnchor.absolute = labelGameEndTitle.topAnchor.absolute - textSmallHeight;
		labelGameEndTitle.ResetAnchors();
		
		// update
		labelGameEndTitle.UpdateAnchors();
		
		// set pixelperfect
		labelGameEndTitle.MakePixelPerfect();
		
		
		// game end social buttons
		groupGameEndSocialButtons.bottomAnchor.absolute = 155;
		// A bottom of 155 gives a top of 175.
		groupGameEndSocialButtons.topAnchor.absolute = groupGameEndSocialButtons.bottomAnchor.absolute + 20;
		groupGameEndSocialButtons.ResetAnchors();
		
		// update
		groupGameEndSocialButtons.UpdateAnchors();
		
		// set pixelperfect
		groupGameEndSocialButtons.MakePixelPerfect();
		
		
		// anchors for settings title
		labelMenuTitle.topAnchor.absolute = -50;
		labelMenuTitle.bottomAnchor.absolute = labelMenuTitle.topAnchor.absolute - textSmallHeight;
		labelMenuTitle.ResetAnchors();
		
		// update
		labelMenuTitle.UpdateAnchors();
		
		// set pixelperfect
		labelMenuTitle.MakePixelPerfect();
		
		// refresh uiroot
		uiRoot.manualHeight = 700;
		uiRoot.BroadcastMessage("Refresh");
		
		
		gridMenuMain.cellWidth = gridMenuMenu.cellWidth = Screen.width * uiRoot.pixelSizeAdjustment * 2;
		gridMenuMain.cellHeight = gridMenuMenu.cellHeight = Screen.height * uiRoot.pixelSizeAdjustment;
		
		StartCoroutine("WaitAndRefreshUI");
		
		Camera.main.fieldOfView = 38;
	}
	
	/// <summary>
	/// The grids are repositioned at once, but the scroll correction waits one frame (yield return
	/// null) so the refreshed layout and cell sizes are in place. Only active menus away from page
	/// 1 are moved: SpringPanel eases the panel to x = -cellWidth times (page - 1) at strength 20.
	/// Example: page 3 with 2160-wide cells targets -4320.
	/// </summary>
	IEnumerator WaitAndRefreshUI()
	{
		gridMenuMain.Reposition();
		gridMenuMenu.Reposition();
		
		yield return null;
		
		if (menuMain.activeInHierarchy && currentMenuMainPage == 2)
		{
			SpringPanel.Begin(menuMainScrollView.panel.cachedGameObject, new Vector3(-gridMenuMain.cellWidth, 0.0f, 0.0f), 20.0f);
		}
		
		if (menuMenu.activeInHierarchy && currentMenuMenuPage > 1)
		{
			SpringPanel.Begin(menuMenuScrollView.panel.cachedGameObject, new Vector3(-gridMenuMenu.cellWidth * (currentMenuMenuPage-1), 0.0f, 0.0f), 20.0f);
		}
	}
	
	/// <summary>
	/// Keeps Screen.orientation on AutoRotation and enables all four rotation directions. Called at
	/// startup, after game over and when leaving calibration.
	/// </summary>
	public void EnableOrientationChange()
	{
		Screen.orientation = ScreenOrientation.AutoRotation;
		
		bool enabled = true;
		
		Screen.autorotateToLandscapeRight = enabled;
		Screen.autorotateToLandscapeLeft = enabled;
		Screen.autorotateToPortraitUpsideDown = enabled;
		Screen.autorotateToPortrait = enabled;
	}
	
	/// <summary>
	/// Clears all four rotation flags while leaving AutoRotation set. Called when a round starts
	/// and when manual calibration opens.
	/// </summary>
	public void DisableOrientationChange()
	{
		Screen.orientation = ScreenOrientation.AutoRotation;
		
		bool enabled = false;
		
		Screen.autorotateToLandscapeRight = enabled;
		Screen.autorotateToLandscapeLeft = enabled;
		Screen.autorotateToPortraitUpsideDown = enabled;
		Screen.autorotateToPortrait = enabled;
	}

	/// <summary>
	/// Loads each setting from storage and saves the default when a key is missing. It then pushes
	/// the results to the UI controls and to input, audio, the main light and the particles. Start
	/// calls it before any settings handler can run.
	/// </summary>
	private void InitSettings()
	{
		// defaults
		calibration = 1;
		float sensitivity = 0.5f;
		bool music = false;
		bool sound = false;
		bool shadows = false;
		bool background = false;
		
		// calibration
		if (!Manager.instance.storageManager.HasInt("settingsCalibration"))
		{
			// defaults
			Manager.instance.storageManager.SaveInt("settingsCalibration", calibration);
			// First launch: automatic mode is saved, and the current device tilt becomes the zero
			// point.
			Manager.instance.inputManager.SetZeroAcceleration(Input.acceleration);
		}
		else
		{
			int state = Manager.instance.storageManager.LoadInt("settingsCalibration");
			
			// A stored 1 re-zeros on the current tilt. A stored 2 switches to manual mode only if
			// a zero vector is stored; without one, calibration stays 1 for this session and no
			// zero is set, though the stored mode remains 2. Any other stored value also leaves
			// calibration at 1 without a zero.
			if (state == 1) // automatic
			{
				Manager.instance.inputManager.SetZeroAcceleration(Input.acceleration);
			}
			else if (state == 2) // manual
			{
				if (Manager.instance.storageManager.HasVector3("settingsZeroCalibration"))
				{
					calibration = 2; // manual
					
					Manager.instance.inputManager.SetZeroAcceleration(Manager.instance.storageManager.LoadVector3("settingsZeroCalibration"));
				}
			}
		}
		
		// set calibration setting
		if (OnCalibrationSet != null) OnCalibrationSet(calibration);
		
		// setting up the visual indicators
		if (calibration == 1)
		{
			// The two indicators are exclusive, and only calibration 1 shows the automatic one.
			buttonCalibrationAutomaticIndicator.SetActive(true);
			buttonCalibrationManualIndicator.SetActive(false);
		}
		else
		{
			buttonCalibrationAutomaticIndicator.SetActive(false);
			buttonCalibrationManualIndicator.SetActive(true);
		}
		
		// sensitivity
		if (!Manager.instance.storageManager.HasFloat("settingsSensitivity"))
		{
			// defaults
			Manager.instance.storageManager.SaveFloat("settingsSensitivity", sensitivity);
		}
		else
		{
			// A missing key saves 0.5. The slider and the input sensitivity both get the same
			// value in either branch.
			sensitivity = Manager.instance.storageManager.LoadFloat("settingsSensitivity");
		}
		
		// set slider value
		sliderSensitivity.value = sensitivity;
		
		// set input sensitivity
		Manager.instance.inputManager.SetSensitivity(sensitivity);
		
		// set music
		if (!Manager.instance.storageManager.HasBool("settingsMusic"))
		{
			// defaults
			music = true;
			// A missing key means on, and true is saved. Otherwise the local starts false and
			// becomes true only if the stored value is true; sound, shadows and background follow
			// the same rule.
			Manager.instance.storageManager.SaveBool("settingsMusic", music);
		}
		else
		{
			if (Manager.instance.storageManager.LoadBool("settingsMusic"))
			{
				music = true;
			}
		}
		
		// set sound fx
		if (!Manager.instance.storageManager.HasBool("settingsSound"))
		{
			// defaults
			sound = true;
			Manager.instance.storageManager.SaveBool("settingsSound", sound);
		}
		else
		{
			if (Manager.instance.storageManager.LoadBool("settingsSound"))
			{
				sound = true;
			}
		}
		
		// set shadows
		if (!Manager.instance.storageManager.HasBool("settingsShadows"))
		{
			// defaults
			shadows = true;
			Manager.instance.storageManager.SaveBool("settingsShadows", shadows);
		}
		else
		{
			if (Manager.instance.storageManager.LoadBool("settingsShadows"))
			{
				shadows = true;
			}
			else
			{
				shadows = false;
			}
		}
		
		// set BackgroundFX
		if (!Manager.instance.storageManager.HasBool("settingsBackground"))
		{
			// defaults
			background = true;
			Manager.instance.storageManager.SaveBool("settingsBackground", background);
		}
		else
		{
			if (Manager.instance.storageManager.LoadBool("settingsBackground"))
			{
				background = true;
			}
			else
			{
				background = false;
			}
		}
		
		// now update the setting ui elements
		buttonMusic.value = music;
		buttonSound.value = sound;
		buttonShadows.value = shadows;
		buttonBackground.value = background;
		
		// update setting logic
		SetMusicState(music);
		SetSoundState(sound);
		SetShadowsState(shadows);
		SetBackgroundState(background);
	}
	
	/// <summary>
	/// Saves first, then applies. The Toggle handlers pass the toggle's current value here.
	/// </summary>
	private void SetMusicState(bool _state)
	{
		Manager.instance.storageManager.SaveBool("settingsMusic", _state);
		Manager.instance.audioManager.SetMusic(_state);
	}
	
	private void SetSoundState(bool _state)
	{
		Manager.instance.storageManager.SaveBool("settingsSound", _state);
		Manager.instance.audioManager.SetSound(_state);
	}
	
	private void SetShadowsState(bool _state)
	{
		Manager.instance.storageManager.SaveBool("settingsShadows", _state);
		
		if (_state)
		{
			// Enabled shadows are hard shadows; no soft-shadow option is used here.
			mainLight.shadows = LightShadows.Hard;
		}
		else
		{
			mainLight.shadows = LightShadows.None;
		}
	}
	
	private void SetBackgroundState(bool _state)
	{
		// save setting
		Manager.instance.storageManager.SaveBool("settingsBackground", _state);
		
		if (_state)
		{
			// Background effects are the whole fxParticles object switched on or off.
			fxParticles.SetActive(true);
		}
		else
		{
			fxParticles.SetActive(false);
		}
	}
	
	/// <summary>
	/// Reads the toggle instead of storage; after InitSettings and the Toggle handlers, the two
	/// hold the same value.
	/// </summary>
	public bool GetBackground()
	{
		return buttonBackground.value;
	}
	
	/// <summary>
	/// Leaves the calibration screen. It hides that screen, activates settings on page 1 at alpha 0
	/// through InitMenu, re-enables rotation, raises the end and back events, and fades settings in
	/// over timeMenuAnimation (0.5 s). It is ignored while another fade runs, and
	/// MenuCalibrationToMenuMenuTweenInFinished releases the lock.
	/// </summary>
	public void CalibrationExitClicked()
	{
		if (managerState[(int)ManagerState.MenuAnimating]) return;
		
		managerState[(int)ManagerState.MenuAnimating] = true;

		HideCalibration();
		InitMenu();
		
		EnableOrientationChange();
		
		if (OnManualCalibrationEnded != null) OnManualCalibrationEnded();
		if (OnPlaySoundButtonBack != null) OnPlaySoundButtonBack();
		
		LeanTween.value(gameObject, UpdateMenuMenu, 0.0f, 1.0f, timeMenuAnimation).
			setOnComplete(MenuCalibrationToMenuMenuTweenInFinished).
			setEase(LeanTweenType.easeInOutCubic);
		
		Manager.instance.analyticsManager.LogEvent("Calibration_Exit");
	}
	
	/// <summary>
	/// Re-zeros through inputManager each time it is pressed and then notifies subscribers. It does
	/// not change the stored calibration mode.
	/// </summary>
	public void CalibrationSetClicked()
	{
		Manager.instance.inputManager.CalibrateAccelerometer();
		if (OnManualCalibrationSetClicked != null) OnManualCalibrationSetClicked();
	}

	/// <summary>
	/// gameMode is set before PlayGame and the event are called. Later game-end texts, instructions
	/// and play-again analytics all use this mode.
	/// </summary>
	public void PlayGameMode1Clicked()
	{
		gameMode = 1;
		if (OnGameModeChanged != null) OnGameModeChanged(1);

		PlayGame();
		
		Manager.instance.analyticsManager.LogEvent("Play_Mode_1");
	}
	
	public void PlayGameMode2Clicked()
	{
		gameMode = 2;
		if (OnGameModeChanged != null) OnGameModeChanged(2);
		
		PlayGame();
		
		Manager.instance.analyticsManager.LogEvent("Play_Mode_2");
	}
	
	/// <summary>
	/// Shared start sequence: lock rotation, hide the main menu and no-ads button, show the
	/// calibrating label only in automatic mode, reset the time label to 0 and show it, then raise
	/// the start and click events.
	/// </summary>
	private void PlayGame()
	{
		DisableOrientationChange();
		HideMenuMain();
		HideMenuNoAdsButton();
		if (calibration == 1) ShowCalibratingLabel();
		labelInGameTime.text = "0";
		ShowGameHud();
		
		if (OnGameStarted != null) OnGameStarted();
		if (OnPlaySoundButtonClick != null) OnPlaySoundButtonClick();
	}

    public void ShowCalibratingLabel()
    {
        NGUITools.SetActive(labelCalibrating, true);
    }

    public void HideCalibratingLabel()
    {
        NGUITools.SetActive(labelCalibrating, false);
    }	
	
	/// <summary>
	/// Same steps as PlayGame, but it hides the game-end screen instead, keeps the current gameMode
	/// and raises no OnGameModeChanged.
	/// </summary>
	public void PlayAgainClicked()
	{
		DisableOrientationChange();
		HideMenuGameEnd();
		HideMenuNoAdsButton();
		if (calibration == 1) ShowCalibratingLabel();
		labelInGameTime.text = "0";
		ShowGameHud();
		
		if (OnGameStarted != null) OnGameStarted();
		if (OnPlaySoundButtonClick != null) OnPlaySoundButtonClick();
		
		Manager.instance.analyticsManager.LogEvent("Play_Again_Mode_" + gameMode);
	}
	
	/// <summary>
	/// Also reached through the back button while the game-end screen is active.
	/// </summary>
	public void GameEndReturnToMainMenuClicked()
	{
		HideMenuGameEnd();
		ShowMenuMain();
		
		if (OnPlaySoundButtonBack != null) OnPlaySoundButtonBack();
		
		Manager.instance.analyticsManager.LogEvent("Main_Menu");
	}
	
	/// <summary>
	/// Resets the scroll view to page 1 before activating the menu. It reads both modes' bests from
	/// gameManager on each call, so the labels show the latest scores.
	/// </summary>
	public void ShowMenuMain()
	{
		menuMainScrollView.ResetPosition();
		setMenuMainPage(1);
		
		// update high scores
		labelMainMenuHighscoreGameMode1.text = Manager.instance.gameManager.GetPlayerBest(1).ToString();
		labelMainMenuHighscoreGameMode2.text = Manager.instance.gameManager.GetPlayerBest(2).ToString();
		
		// show menu
		NGUITools.SetActive(menuMain, true);
	}
	
	private void HideMenuMain()
	{
		NGUITools.SetActive(menuMain, false);
	}
	
	public void ShowMenuNoAdsButton()
	{
		NGUITools.SetActive(menuNoAdsButton, true);
	}

	public void HideMenuNoAdsButton()
	{
		NGUITools.SetActive(menuNoAdsButton, false);
	}
	
	public void DisableNoAdsButton()
	{
		btnNoAdsButton.isEnabled = false;
	}
	
	public void EnableNoAdsButton()
	{
		btnNoAdsButton.isEnabled = true;
	}
	
	private void ShowMenuGameEnd()
	{
		NGUITools.SetActive(menuGameEnd, true);
	}
	
	private void HideMenuGameEnd()
	{
		NGUITools.SetActive(menuGameEnd, false);
	}
	
	/// <summary>
	/// Activates settings fully transparent so the tween that follows can fade them in, and returns
	/// them to page 1.
	/// </summary>
	private void InitMenu()
	{
		panelMenuMenu.alpha = 0.0f;
		NGUITools.SetActive(menuMenu, true);
		menuMenuScrollView.ResetPosition();
		setMenuMenuPage(1);
	}
	
	private void HideMenuMenu()
	{
		NGUITools.SetActive(menuMenu, false);
	}
	
	public void CalibrateClicked()
	{
		Manager.instance.inputManager.CalibrateAccelerometer();
	}
	
	public void ShowMenuInApp()
	{
		NGUITools.SetActive(menuInApp, true);
		
		Manager.instance.analyticsManager.LogEvent("RemoveAds_Menu");
	}
	
	public void HideMenuInApp()
	{
		NGUITools.SetActive(menuInApp, false);
	}
	
	public void ShowMenuWatchVideo()
	{
		NGUITools.SetActive(menuWatchVideo, true);
		
		Manager.instance.analyticsManager.LogEvent("WatchVideoAd_Menu");

	}
	
	public void HideMenuWatchVideo()
	{
		NGUITools.SetActive(menuWatchVideo, false);
	}
	
	public void WatchVideoClicked()
	{
		Manager.instance.adManager.WatchVideoAd();
		
		Manager.instance.analyticsManager.LogEvent("Watch_Video");
	}
	
	public void WatchVideoYesClicked()
	{
		Manager.instance.adManager.WatchVideoAd();
		
		Manager.instance.analyticsManager.LogEvent("Watch_Video_Yes");
	}
	
	public void WatchVideoNoClicked()
	{
		HideMenuWatchVideo();
		
		Manager.instance.analyticsManager.LogEvent("Watch_Video_No");
	}
	
	/// <summary>
	/// Shows a connecting message before calling the store. The message stays up until HideMessage
	/// is called.
	/// </summary>
	public void RemoveAdsClicked()
	{
		// connecting to store dialog
		Manager.instance.uiManager.ShowMessage(Localization.Get("ConnectingToStore"));
		
		Manager.instance.inAppPurchaseManager.BuyItem("removeads");
		
		Manager.instance.analyticsManager.LogEvent("Remove_Ads");
	}
	
	public void RestorePurchasesClicked()
	{
		// connecting to store dialog
		Manager.instance.uiManager.ShowMessage(Localization.Get("ConnectingToStore"));
		
		Manager.instance.inAppPurchaseManager.RestorePurchases();
		
		Manager.instance.analyticsManager.LogEvent("Restore_Purchases");
	}

	/// <summary>
	/// Main menu to settings. It takes the animation lock, raises OnMenuOpened, hides the main menu
	/// and no-ads button, activates settings at alpha 0, and tweens alpha from 0 to 1 with cubic
	/// ease-in-out. MenuMainToMenuMenuTweenInFinished releases the lock.
	/// </summary>
	public void MenuClicked()
	{
		if (managerState[(int)ManagerState.MenuAnimating]) return;
		
		managerState[(int)ManagerState.MenuAnimating] = true;
		
		// menu opened event
		if (OnMenuOpened != null) OnMenuOpened();
		
		HideMenuMain();
		HideMenuNoAdsButton();
		InitMenu();
		
		if (OnPlaySoundButtonClick != null) OnPlaySoundButtonClick();
		
		LeanTween.value(gameObject, UpdateMenuMenu, 0.0f, 1.0f, timeMenuAnimation).
			setOnComplete(MenuMainToMenuMenuTweenInFinished).
			setEase(LeanTweenType.easeInOutCubic);
		
		Manager.instance.analyticsManager.LogEvent("Settings");
	}

	/// <summary>
	/// LeanTween callback; it receives the eased value between the tween's start and end on each
	/// update.
	/// </summary>
	void UpdateMenuMenu(float _value)
	{
		panelMenuMenu.alpha = _value;
	}
	
	void MenuMainToMenuMenuTweenInFinished()
	{
		managerState[(int)ManagerState.MenuAnimating] = false;
	}
	
	void MenuCalibrationToMenuMenuTweenInFinished()
	{
		managerState[(int)ManagerState.MenuAnimating] = false;
	}
	
	/// <summary>
	/// Runs after settings have faded to 0 from CalibrateManualClicked. It swaps settings for the
	/// calibration screen and releases the lock.
	/// </summary>
	void MenuMenuToMenuCalibrationTweenInFinished()
	{
		HideMenuMenu();
		ShowCalibration();
		managerState[(int)ManagerState.MenuAnimating] = false;
	}
	
	/// <summary>
	/// Runs after settings have faded out. The main menu page is read first because ShowMenuMain
	/// resets it to 1. If it was 2, page 2 is selected again and the scroll view springs one cell
	/// left, so the player returns to the same mode.
	/// </summary>
	void MenuMenuToMenuMainTweenInFinished()
	{
		int page = currentMenuMainPage;
		HideMenuMenu();
		ShowMenuMain();
		
		if (!Manager.instance.inAppPurchaseManager.HasPurchased("removeads"))
		{
			ShowMenuNoAdsButton();
		}
		
		setMenuMenuPage(currentMenuMenuPage);
		
		managerState[(int)ManagerState.MenuAnimating] = false;
		
		if (page == 2)
		{
			setMenuMainPage(2);
			SpringPanel.Begin(menuMainScrollView.panel.cachedGameObject, new Vector3(-gridMenuMain.cellWidth, 0.0f, 0.0f), 20.0f);
		}
	}

	/// <summary>
	/// Settings to main menu. It saves the slider sensitivity before closing, raises the closed and
	/// back events at the start of the fade, and tweens alpha from 1 to 0. The main menu is shown
	/// only in the completion callback.
	/// </summary>
	public void MenuBackClicked()
	{
		if (managerState[(int)ManagerState.MenuAnimating]) return;

		managerState[(int)ManagerState.MenuAnimating] = true;
		
		// store and apply sensitivity from the slider
		SetSensitivity();
		
		// menu closed event
		if (OnMenuClosed != null) OnMenuClosed();
		
		if (OnPlaySoundButtonBack != null) OnPlaySoundButtonBack();
		
		LeanTween.value(gameObject, UpdateMenuMenu, 1.0f, 0.0f, timeMenuAnimation).
			setOnComplete(MenuMenuToMenuMainTweenInFinished).
			setEase(LeanTweenType.easeInOutCubic);
		
		Manager.instance.analyticsManager.LogEvent("Main_Menu");
	}
	
	/// <summary>
	/// ToggleLogIn chooses between sign-in and sign-out. The label and buttons update later through
	/// OnLeaderboardLoggedIn or OnLeaderboardLoggedOut.
	/// </summary>
	public void MenuLogInClicked()
	{
		Manager.instance.leaderboardManager.ToggleLogIn();
	}
	
	// logic
	void OnGameOver(int _reason)
	{
		// Game over from PlayerScript: clears and hides the time label, re-enables rotation and
		// shows the game-end screen, whose texts are set by updateGameEndMenu. _reason is not read
		// here.
		labelInGameTime.text = string.Empty;
		HideGameHud();
		
		EnableOrientationChange();
		
		ShowMenuGameEnd();
		
		if (!Manager.instance.inAppPurchaseManager.HasPurchased("removeads"))
		{
			ShowMenuNoAdsButton();
		}
	}
	
	public void ShowGameHud()
	{
		labelInGameTime.gameObject.SetActive(true);
	}
	
	public void HideGameHud()
	{
		labelInGameTime.gameObject.SetActive(false);
	}
	
	// calibration menu
	public void ShowCalibration()
	{
		NGUITools.SetActive(menuCalibration, true);
	}
	
	public void HideCalibration()
	{
		NGUITools.SetActive(menuCalibration, false);
	}
	
	/// <summary>
	/// Formats milliseconds as mm:ss.cc using TimeSpan components, so the minutes wrap at 60.
	/// Example: 83450 gives 01:23.45.
	/// </summary>
	private string FormatTime(long _time)
	{
		// Convert from miliseconds to TimeSpan format.
		TimeSpan ts = TimeSpan.FromMilliseconds(_time);
		
		// Return a formatted string.
		return string.Format("{0:00}:{1:00}.{2:00}", ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
	}
	
	public void updateScore(int _score)
	{
		labelInGameTime.text = _score.ToString();
	}
	
	/*
	 * Menus
	 */
	public void updateGameEndMenu(bool _newHighscore, int _playerScore, int _playerBest)
	{
		// Random.Range with int arguments excludes the upper bound, so randomMessage is 1 to 5. It
		// picks NewBestText1 to NewBestText5 together with the matching share-text key. A new best
		// shows _playerBest as the large number; otherwise the score is shown with the best
		// underneath.
		if (_newHighscore)
		{
			int randomMessage = UnityEngine.Random.Range(1, 6);
			
			labelGameEndTitle.text = Localization.Get("NewBest");
			labelGameEndTime.text = _playerBest.ToString();
			labelGameEndMessage.text = Localization.Get("NewBestText" + randomMessage);
			
			// set twitter message
			textTwitter = Localization.Get("TwitterScoreMessageNewBestText" + randomMessage) + " " + Localization.Get("TwitterScoreMessageStart") + " " + _playerBest.ToString() + " " + Localization.Get("TwitterScoreMessageGameMode" + gameMode) + " ";
        	textTwitter += Localization.Get("TwitterScoreMessageEndAndroid");
		}
		else
		{
			labelGameEndTitle.text = Localization.Get("Score");
			labelGameEndTime.text = _playerScore.ToString();
			labelGameEndMessage.text = Localization.Get("Best") + ": " + _playerBest.ToString();
			
			// set twitter message
			textTwitter = Localization.Get("TwitterScoreMessageStart") + " " + _playerScore.ToString() + " " + Localization.Get("TwitterScoreMessageGameMode" + gameMode) + " ";
        	textTwitter += Localization.Get("TwitterScoreMessageEndAndroid");
		}
		
		// Hides the time label, shows the game-end screen and, unless ads were removed, the no-ads
		// button, ending in the same screen state as OnGameOver.
		HideGameHud();
		ShowMenuGameEnd();
		
		if (!Manager.instance.inAppPurchaseManager.HasPurchased("removeads"))
		{
			ShowMenuNoAdsButton();
		}
	}
	
	// score challenge
	public void ScoreChallengeClicked()
	{
		Manager.instance.analyticsManager.LogEvent("Score_Challenge");
	}
	
	public void LeaderboardsClicked()
	{
		// currentMenuMainPage is also used as the leaderboard index, so the leaderboard for the
		// mode page last shown opens.
		Manager.instance.leaderboardManager.OpenLeaderboard(currentMenuMainPage);
		
		Manager.instance.analyticsManager.LogEvent("Leaderboards");
	}
	
	public void AchievementsClicked()
	{
		Manager.instance.achievementManager.OpenAchievements();
		
		Manager.instance.analyticsManager.LogEvent("Achievements");
	}

	public void TwitterShareClicked()
	{
		// textTwitter is filled only by updateGameEndMenu, so nothing is posted before the first
		// game end. The click is logged either way.
		if (textTwitter != string.Empty)
		{
			Manager.instance.socialmediaManager.PostToTwitter(textTwitter);
		}

		Manager.instance.analyticsManager.LogEvent("Twitter_Share_Score");
	}
	
	public void FacebookShareClicked()
	{
		// Reads the score from gameManager at click time. The title keys use the current gameMode.
		int playerScore = Manager.instance.gameManager.GetPlayerScore();
		Manager.instance.socialmediaManager.PostToFacebook(Localization.Get("FacebookScoreTitleStart") + " " + playerScore + " " + Localization.Get("FacebookScoreTitleGameMode" + gameMode),
		                                                   Localization.Get("FacebookScoreMessage1"));
	
		Manager.instance.analyticsManager.LogEvent("Facebook_Share_Score");
	}
	
	/// <summary>
	/// Each link handler logs an analytics event and then opens a fixed external page.
	/// </summary>
	public void TwitterClicked()
	{
		Manager.instance.analyticsManager.LogEvent("Twitter_Link");
		
		Application.OpenURL("http://www.twitter.com/example_developer");
	}
	
	public void FacebookClicked()
	{
		Manager.instance.analyticsManager.LogEvent("Facebook_Link");
		
		Application.OpenURL("http://www.facebook.com/example_game");
	}

	public void WebsiteClicked()
	{
		Manager.instance.analyticsManager.LogEvent("Website_Link");
		
		Application.OpenURL("http://www.game-website.example");
	}
	
	public void Soundcloud1Clicked()
	{
		Manager.instance.analyticsManager.LogEvent("Soundcloud_Link_1");
		
		Application.OpenURL("http://www.soundcloud.com/example-artist-1");
	}
	
	public void Soundcloud2Clicked()
	{
		Manager.instance.analyticsManager.LogEvent("Soundcloud_Link_2");
		
		Application.OpenURL("http://www.soundcloud.com/example-artist-2");
	}
	
	public void MoreGames1Clicked()
	{
		Manager.instance.analyticsManager.LogEvent("MoreGames_Link_1");
		
		Application.OpenURL("http://more-games.example/more_games/?bundle_id=com.example.game&platform=android");
	}
	
	public void MoreGames2Clicked()
	{
		Manager.instance.analyticsManager.LogEvent("MoreGames_Link_2");
		
		Application.OpenURL("http://developer-site.example/moregames/?a=1&s=2");
	}
	
	/// <summary>
	/// The Toggle handlers read the toggle's new value, save and apply it through the matching
	/// Set...State, raise the option-sound event and log an On or Off event.
	/// </summary>
	public void ToggleMusic()
	{
		SetMusicState(buttonMusic.value);
		if (OnPlaySoundButtonOption != null) OnPlaySoundButtonOption();

		if (buttonMusic.value)
		{
			Manager.instance.analyticsManager.LogEvent("Music_On");
		}
		else
		{
			Manager.instance.analyticsManager.LogEvent("Music_Off");
		}
	}
	
	public void ToggleSounds()
	{
		SetSoundState(buttonSound.value);
		if (OnPlaySoundButtonOption != null) OnPlaySoundButtonOption();

		if (buttonSound.value)
		{
			Manager.instance.analyticsManager.LogEvent("Sound_On");
		}
		else
		{
			Manager.instance.analyticsManager.LogEvent("Sound_Off");
		}
	}
	
	public void ToggleShadows()
	{
		SetShadowsState(buttonShadows.value);
		if (OnPlaySoundButtonOption != null) OnPlaySoundButtonOption();

		if (buttonShadows.value)
		{
			Manager.instance.analyticsManager.LogEvent("Shadows_On");
		}
		else
		{
			Manager.instance.analyticsManager.LogEvent("Shadows_Off");
		}
	}
	
	public void ToggleBackground()
	{
		SetBackgroundState(buttonBackground.value);
		if (OnPlaySoundButtonOption != null) OnPlaySoundButtonOption();
		
		if (buttonBackground.value)
		{
			Manager.instance.analyticsManager.LogEvent("Backgrounds_On");
		}
		else
		{
			Manager.instance.analyticsManager.LogEvent("Backgrounds_Off");
		}
	}
	
	/// <summary>
	/// Saves and applies the slider value. Called when leaving settings and when entering manual
	/// calibration.
	/// </summary>
	public void SetSensitivity()
	{
		Manager.instance.storageManager.SaveFloat("settingsSensitivity", sliderSensitivity.value);
		Manager.instance.inputManager.SetSensitivity(sliderSensitivity.value);
	}
	
	// automatic calibration click
	public void CalibrateAutomaticClicked()
	{
		// set setting variables
		calibration = 1;
		
		// set event
		if (OnCalibrationSet != null) OnCalibrationSet(1);
		
		// set save state
		Manager.instance.storageManager.SaveInt("settingsCalibration", 1); // automatic
		
		// setting the indicator
		buttonCalibrationAutomaticIndicator.SetActive(true);
		buttonCalibrationManualIndicator.SetActive(false);
		
		if (OnPlaySoundButtonOption != null) OnPlaySoundButtonOption();
		
		// Automatic mode takes no animation lock and leaves the zero point unchanged here. With
		// calibration at 1, PlayGame shows the calibrating label at each start.
		Manager.instance.analyticsManager.LogEvent("Calibrate_Automatic");
	}
	
	/// <summary>
	/// Switches to manual mode and opens the calibration screen. It saves mode 2 and the slider
	/// sensitivity, locks rotation, and loads the stored zero vector, or stores the current tilt as
	/// that vector if none exists yet. It then fades settings out, and
	/// MenuMenuToMenuCalibrationTweenInFinished swaps the screens and releases the lock.
	/// </summary>
	public void CalibrateManualClicked()
	{
		if (managerState[(int)ManagerState.MenuAnimating]) return;
		
		managerState[(int)ManagerState.MenuAnimating] = true;
		
		calibration = 2;
		
		// set event
		if (OnCalibrationSet != null) OnCalibrationSet(2);
		
		// set save state
		Manager.instance.storageManager.SaveInt("settingsCalibration", 2); // manual
		
		SetSensitivity();
		
		DisableOrientationChange();
		
		if (!Manager.instance.storageManager.HasVector3("settingsZeroCalibration"))
		{
			// defaults
			Manager.instance.storageManager.SaveVector3("settingsZeroCalibration", Input.acceleration);
			Manager.instance.inputManager.SetZeroAcceleration(Input.acceleration);
		}
		else
		{
			Manager.instance.inputManager.SetZeroAcceleration(Manager.instance.storageManager.LoadVector3("settingsZeroCalibration"));
		}
		
		// setting up the visual indicators
		buttonCalibrationAutomaticIndicator.SetActive(false);
		buttonCalibrationManualIndicator.SetActive(true);
		
		if (OnManualCalibrationStarted != null) OnManualCalibrationStarted();

		if (OnPlaySoundButtonOption != null) OnPlaySoundButtonOption();
		
		LeanTween.value(gameObject, UpdateMenuMenu, 1.0f, 0.0f, timeMenuAnimation).
			setOnComplete(MenuMenuToMenuCalibrationTweenInFinished).
				setEase(LeanTweenType.easeInOutCubic);
		
		Manager.instance.analyticsManager.LogEvent("Calibrate_Manual");
	}
	
	// instructions
	public bool GetPlayerHasSeenInstructions()
	{
		// Any gameMode other than 1 reads the mode 2 flag.
		if (gameMode == 1)
		{
			return playerHasSeenInstructions1;
		}
		else
		{
			return playerHasSeenInstructions2;
		}
	}
	
	/// <summary>
	/// Pauses by setting Time.timeScale to 0 and marks the game state as tutorial.
	/// InstructionsOkClicked restores timeScale 1 and the gameplay state, so the two calls must be
	/// paired. The text key is InstructionsText plus the mode, for example InstructionsText2.
	/// </summary>
	public void ShowInstructions()
	{
		Time.timeScale = 0;
		Manager.instance.gameManager.gameState = (int)GameStates.TUTORIAL;
		
		labelInstructionsText.text = Localization.Get("InstructionsText" + gameMode);
		
		NGUITools.SetActive(menuInstructions, true);
		
		Manager.instance.analyticsManager.LogEvent("Instructions_Mode_" + gameMode);

	}

	public void InstructionsOkClicked()
	{
		// The seen flag is saved only for modes 1 and 2. In every case the dialog closes and play
		// resumes.
		if (gameMode == 1)
		{
			Manager.instance.storageManager.SaveBool("instructions1", true);
			playerHasSeenInstructions1 = true;
		}
		else if (gameMode == 2)
		{
			Manager.instance.storageManager.SaveBool("instructions2", true);
			playerHasSeenInstructions2 = true;
		}
		
		NGUITools.SetActive(menuInstructions, false);
		
		Manager.instance.gameManager.gameState = (int)GameStates.GAMEPLAY;
		Time.timeScale = 1;
		
		Manager.instance.analyticsManager.LogEvent("Instructions_Ok");
	}
	
	// messaging Start
	public void ShowMessage(string _message)
	{
		labelMessage.text = _message;
		NGUITools.SetActive(panelMessage, true);
	}
	
	public void HideMessage()
	{
		NGUITools.SetActive(panelMessage, false);
	}
	
	/// <summary>
	/// A positive delay hides the message after that many seconds; zero or a negative value hides
	/// it at once. WaitForSeconds counts scaled time, so the delay does not elapse while
	/// Time.timeScale is 0.
	/// </summary>
	public void HideMessage(float _time)
	{
		if (_time > 0)
		{
			StartCoroutine(HideMessageTimer(_time));
		}
		else
		{
			HideMessage();
		}
	}
	
	IEnumerator HideMessageTimer(float _time)
	{
		yield return new WaitForSeconds(_time);
		HideMessage();
	}
	
	/// <summary>
	/// Looks for the screenshot under persistentDataPath, using the same file name that
	/// TakeScreenshot passes to CaptureScreenshot.
	/// </summary>
	public bool HasScreenshot()
	{
		if (File.Exists(GetScreenshotPath()))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public string GetScreenshotPath()
	{
		return Application.persistentDataPath + "/" + screenshotFileName;
	}
	
	public void TakeScreenshot()
	{
		Application.CaptureScreenshot(screenshotFileName);
	}
	
	// swipe message
	IEnumerator animateSwipeMessages()
	{
		// Ten-second cycle: after 5 s, each unseen hint replaces its paging dots, and after 5 s
		// more the dots return. The running flag is checked only between cycles, so
		// StopSwipeMessageAnimation also stops the coroutine directly.
		while (swipeMessageAnimationRunning)
		{
			// swipe message
			yield return new WaitForSeconds(5.0f);
			
			if (!playerHasSeenSwipeMessage1)
			{
				menuMainSwipeForMore.SetActive(true);
				groupMenuMainPagingDots.SetActive(false);
			}
			
			if (!playerHasSeenSwipeMessage2)
			{
				menuMenuSwipeForMore.SetActive(true);
				groupMenuMenuPagingDots.SetActive(false);
			}

			yield return new WaitForSeconds(5.0f);
			
			if (!playerHasSeenSwipeMessage1)
			{
				menuMainSwipeForMore.SetActive(false);
				groupMenuMainPagingDots.SetActive(true);
			}
			
			if (!playerHasSeenSwipeMessage2)
			{
				menuMenuSwipeForMore.SetActive(false);
				groupMenuMenuPagingDots.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Called once both hints have been seen. It hides both hints and shows both dot groups even if
	/// the coroutine was already stopped, so no hint remains on screen from a partly finished
	/// cycle.
	/// </summary>
	private void StopSwipeMessageAnimation()
	{
		if (swipeMessageAnimationRunning)
		{
			swipeMessageAnimationRunning = false;
			StopCoroutine("animateSwipeMessages");
		}
		
		menuMainSwipeForMore.SetActive(false);
		groupMenuMainPagingDots.SetActive(true);
		menuMenuSwipeForMore.SetActive(false);
		groupMenuMenuPagingDots.SetActive(true);
	}
	
	// -= disable / enable button
	private void DisableAchievementButtons()
	{
		buttonAchievements.isEnabled = buttonLeaderboards.isEnabled = true;
	}
	
	private void EnableAchievementButtons()
	{
		buttonAchievements.isEnabled = buttonLeaderboards.isEnabled = true;
	}
}
