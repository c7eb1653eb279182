/*
 * Runs each round of the game. It reacts to static events from UIManager, PlayerScript and
 * RoomScript, keeps the score and the best score per mode, and holds timing state that other
 * scripts read through getters. OnGameStarted resets counters and timings and places the first
 * room. Each door trigger adds a point, and every fifth point cycles the color theme and shortens
 * the timings. Each door activation places a pooled room in a free neighboring hex slot and
 * retires the older room once two are live. OnGameOver saves and reports results, deactivates the
 * pooled objects found under the three group objects, then raises OnGameOverCompleted.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	public delegate void OrientationChange();
	public static event OrientationChange OnOrientationChanged;
	public delegate void BackButtonClick();
	public static event BackButtonClick OnBackButtonClicked;
	public delegate void ColorChange();
	public static event ColorChange OnColorChange;
	public delegate void GameOverComplete();
	public static event GameOverComplete OnGameOverCompleted;

	private bool newPlayerBest;
	private int playerScore;
	private int playerGamesGameMode1;
	private int playerGamesGameMode2;
	private int roomsActivated;
	private float roomSizeX;
	private float roomSizeY;
	private float backgroundSizeX;
	private float backgroundSizeZ;
	private int gameMode = 1; // 1 = Normal / 2 = Blind
	/// <summary>
	/// Best score per mode, indexed by mode minus one; loaded in Start and raised in OnGameOver.
	/// </summary>
	private int[] playerBest = new int[2];
	public GameObject groupRooms;
	public GameObject groupCubes;
	public GameObject groupBackgroundItems;
	private GameObject activeRoom1;
	private GameObject activeRoom2;
	/// <summary>
	/// Holds a GameStates value cast to int; Update and the calibration handlers compare and assign
	/// it through that cast.
	/// </summary>
	public int gameState;
	/* gameStates
		 * 0 MENU
		 * 1 GAMEPLAY
		 * 2 GAMEOVER
		 * 3 PAUSED
		 * 4 LOADING
		 * 5 TUTORIAL
		 * 6 MANUALCALIBRATION
		 */
	private float newRoomPositionY = -30.0f;
	/// <summary>
	/// Rooms are only placed where their horizontal distance from the origin is at most this minus
	/// 5, which is 35.
	/// </summary>
	private float gameAreaLimit = 40.0f;
	private float deactivateLimit = -30.5f;
	private float backgroundInitY = -65.0f;
	private float limitBackgroundItemYMin = -53.0f;
	private float limitBackgroundItemYMax = -48.0f;
	/// <summary>
	/// Holds the slot opposite the last placement, or 0 before the first one. OnPlayerActivatedDoor
	/// refuses it, so the next room is not put back onto the room just left.
	/// </summary>
	private int previousRoomSlot;
	private float screenResolutionDecreasePercent;
	private ScreenOrientation screenOrientation;
	private int currentColorTexture = 1;
	/// <summary>
	/// Starts with length 1 so the first OnGameStarted shuffles a full order; after that it holds
	/// one index per color texture.
	/// </summary>
	private int[] colorTextureOrder = new int[1];
	/// <summary>
	/// Every this many points the theme changes and the timings shrink.
	/// </summary>
	private int colorChangeFrequency = 5;
	public GameObject[] gameObjectsForColorChange;
	public Texture[] colorTextures;
	private Texture[] gameColorThemes;
	public GameObject groupCalibration;
	public GameObject fxPlayerExplode;

	// time variables
	private float timeRoomWait;
	/// <summary>
	/// Set per mode by SetTimeVariables and shortened in OnPlayerActivatedDoorTrigger; other
	/// scripts read them through the duration getters.
	/// </summary>
	private float timeCubeMovement;
	private float timeCubeRotation;
	private float timeFloorAnimationStep;

	/// <summary>
	/// Each subscription here is removed in OnDisable, so a disabled or destroyed manager stops
	/// receiving these static events.
	/// </summary>
	void OnEnable() {
		// Ui Manager Listeners
		UIManager.OnGameStarted += OnGameStarted;
		UIManager.OnManualCalibrationStarted += OnManualCalibrationStarted;
		UIManager.OnManualCalibrationEnded += OnManualCalibrationEnded;
		UIManager.OnGameModeChanged += OnGameModeChanged;

		// Player Script Listeners
		PlayerScript.OnGameOver += OnGameOver;
		PlayerScript.OnPlayerExplode += OnPlayerExplode;

		// Room Script Listeners
		RoomScript.OnPlayerActivatedDoor += OnPlayerActivatedDoor;
		RoomScript.OnPlayerActivatedDoorTrigger += OnPlayerActivatedDoorTrigger;
	}

	void OnDisable() {
		// Ui Manager Listeners
		UIManager.OnGameStarted -= OnGameStarted;
		UIManager.OnManualCalibrationStarted -= OnManualCalibrationStarted;
		UIManager.OnManualCalibrationEnded -= OnManualCalibrationEnded;
		UIManager.OnGameModeChanged -= OnGameModeChanged;

		// Player Script Listeners
		PlayerScript.OnGameOver -= OnGameOver;
		PlayerScript.OnPlayerExplode -= OnPlayerExplode;

		// Room Script Listeners
		RoomScript.OnPlayerActivatedDoor -= OnPlayerActivatedDoor;
		RoomScript.OnPlayerActivatedDoorTrigger -= OnPlayerActivatedDoorTrigger;
	}

	// Use this for initialization
	void Start () {
		// Set the target frame rate to 30
		Application.targetFrameRate = 30; 

		// Save the current screen orientation
		screenOrientation = Screen.orientation;

		// Resize Screen Resolution if screenResolutionDecreasePercent > 0
		if(screenResolutionDecreasePercent > 0) {
			ResizeScreenResolution();
		}

		// Activate Leaderboard Manager
		Manager.instance.leaderboardManager.Activate();

		// Load High scores
		for(int i = 0; i < 2; i++) {
			// The keys are bestGamemode1 and bestGamemode2, the same keys OnGameOver writes with
			// bestGamemode plus the mode number.
			playerBest[i] = Manager.instance.storageManager.LoadInt("bestGamemode" + (i+1));
		}
		// Play counts per mode; GetPlayerTotalGames sums them.
		playerGamesGameMode1 = Manager.instance.storageManager.LoadInt("gamesGamemode1");
		playerGamesGameMode2 = Manager.instance.storageManager.LoadInt("gamesGamemode2");

		// Show Menu
		Manager.instance.uiManager.ShowMenuMain();
		Manager.instance.uiManager.ShowMenuNoAdsButton();
	}
	
	// Update is called once per frame
	void Update () {
		// Check if orientation changed
		if(gameState != (int)GameStates.GAMEOVER && Screen.orientation != screenOrientation) { 
			// Changes are not reported while the state is GAMEOVER. The stored orientation only
			// updates when a change is reported, so a change made during that state is announced
			// once the state leaves it.
			screenOrientation = Screen.orientation;
			if(OnOrientationChanged != null) OnOrientationChanged();
		}

		// On Android the back button arrives as Escape; the event fires on release, once per
		// press.
		if(Input.GetKeyUp(KeyCode.Escape)) {
			if(OnBackButtonClicked != null) OnBackButtonClicked();
		}
	}

	/// <summary>
	/// Takes effect for timings at the next OnGameStarted, where SetTimeVariables reads it; during
	/// a round it also changes which counter and best OnGameOver updates.
	/// </summary>
	private void OnGameModeChanged( int _mode ) {
		gameMode = _mode;
	}

	/// <summary>
	/// Switches to calibration state and shows the calibration objects; OnManualCalibrationEnded
	/// hides them and returns to MENU.
	/// </summary>
	private void OnManualCalibrationStarted() {
		gameState = (int)GameStates.MANUALCALIBRATION;
		groupCalibration.SetActive( true );
	}

	private void OnManualCalibrationEnded() {
		groupCalibration.SetActive( false );
		gameState = (int)GameStates.MENU;
	}

	private void OnGameStarted() {
		// True only before the first round, while the order still has its initial single entry;
		// later rounds use the order reshuffled by OnGameOver.
		if(colorTextureOrder.Length <= 1) ResetColors();

		// Clearing both slots means the first door activation keeps this room as room 1 instead of
		// tweening it out.
		activeRoom1 = activeRoom2 = null;

		newPlayerBest = false;

		// The background grid is only laid out when the UI manager reports the background as
		// enabled.
		if(Manager.instance.uiManager.GetBackground()) InitBackground();

		gameState = (int)GameStates.GAMEPLAY;
		// Zeroing previousRoomSlot lets the first new room take any of the six neighboring slots.
		playerScore = previousRoomSlot = roomsActivated = 0;

		// Timings restart from the mode's base values, undoing the previous round's speed-ups.
		SetTimeVariables();

		// The opening room is always type 1. It sits at the origin in x and z, gets index 1 and is
		// activated with 0 as its second argument.
		GameObject go = CreateRoom(1);
		RoomScript rs = go.GetComponent<RoomScript>();
		go.transform.position = new Vector3(0.0f, newRoomPositionY, 0.0f);
		activeRoom1 = go;
		rs.SetIndex( 1 );
		rs.Activate(1, 0);
		rs.TweenIn();

		// Room size is measured once from the first floor's renderer bounds, with 0.1 added as a
		// gap, and is reused for every later placement. GetNewRoomPosition needs it before the
		// first door opens.
		if(roomSizeX == 0 || roomSizeY == 0){
			Vector3 boundsSize = rs.Floor.GetComponent<Renderer> ().bounds.size;
			roomSizeX = boundsSize.x + 0.1f;
			roomSizeY = boundsSize.z + 0.1f;
		}
	}

	/// <summary>
	/// Sets the state to MENU, not GAMEOVER. The steps run in order: play count, color reshuffle,
	/// best check, achievements, pooled-object reset, analytics, and then OnGameOverCompleted.
	/// Listeners therefore see the updated best and isNewBestScore.
	/// </summary>
	private void OnGameOver( int _reason ) {
		gameState = (int)GameStates.MENU;

		// Save how many games has been played
		if( gameMode == 1 ) {
			playerGamesGameMode1++;
			Manager.instance.storageManager.SaveInt( "gamesGamemode1", playerGamesGameMode1 );
		}
		else if( gameMode == 2 ) {
			playerGamesGameMode2++;
			Manager.instance.storageManager.SaveInt( "gamesGamemode2", playerGamesGameMode2 );
		}

		ResetColors();
		roomsActivated = 0;

		// A stored best of 0 always counts as beaten, so the first round in a mode records its
		// score even when that score is 0. Otherwise the score must be strictly higher: with a
		// best of 12, a score of 12 takes the else branch.
		if(playerBest[gameMode-1] == 0 || (playerBest[gameMode-1] != 0 && playerScore > playerBest[gameMode-1])) {
			newPlayerBest = true;
			Manager.instance.storageManager.SaveInt( "bestGamemode" + gameMode, playerScore );
			playerBest[gameMode-1] = playerScore;

			// On a new best, both score arguments are the new best.
			Manager.instance.uiManager.updateGameEndMenu( true, playerBest[gameMode-1], playerBest[gameMode-1] );

			// Sent only on a new best; LeaderboardsManager skips it unless the player is signed
			// in.
			Manager.instance.leaderboardManager.SendScore( gameMode, playerBest[gameMode-1] );
		} else {
			newPlayerBest = false;
			Manager.instance.uiManager.updateGameEndMenu( false, playerScore, playerBest[gameMode-1] );
		}

		Manager.instance.achievementManager.CompleteAchivements();

		// Deactivates every room, cube and background item still parented under the groups.
		ResetRooms();

		fxPlayerExplode.SetActive( false );

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add( "score", playerScore.ToString() );
		Manager.instance.analyticsManager.LogEvent( "Game_Over", parameters );

		if( OnGameOverCompleted != null ) OnGameOverCompleted();

		System.GC.Collect();
	}

	/// <summary>
	/// Moves the single explosion effect to where the player exploded and shows it; it stays active
	/// until OnGameOver hides it.
	/// </summary>
	private void OnPlayerExplode( Vector3 _position ) {
		fxPlayerExplode.transform.position = _position;
		fxPlayerExplode.SetActive( true );
	}

	private void OnPlayerActivatedDoorTrigger( Vector3 _position ) {
		playerScore++;
		Manager.instance.uiManager.updateScore( playerScore );

		// In mode 1, timeCubeMovement starts at 0.75 and loses 0.025 at scores 5, 10, 15 and so
		// on, reaching its 0.5 floor at score 50. timeCubeRotation drops from 4.0 by 0.1 per step
		// and reaches 2.5 at score 75.
		if(playerScore % colorChangeFrequency == 0) {
			// Listeners are notified before the textures switch.
			if(OnColorChange != null) OnColorChange();

			ChangeColors();

			if(gameMode == 1) {
				timeCubeMovement -= 0.025f;
				timeCubeRotation -= 0.1f;
				timeRoomWait -= 0.1f;
				timeFloorAnimationStep -= 0.05f;
			} else if(gameMode == 2) {
				timeCubeMovement -= 0.03f;
				timeCubeRotation -= 0.15f;
				timeRoomWait -= 0.1f;
				timeFloorAnimationStep -= 0.05f;
			}
			// These floors stop the timings from shrinking further; values already at a floor stay
			// there.
			if(timeCubeMovement < 0.5f) timeCubeMovement = 0.5f;
			if(timeCubeRotation < 2.5f) timeCubeRotation = 2.5f;
			if(timeRoomWait < 0.5f) timeRoomWait = 0.5f;
			if(timeFloorAnimationStep < 1.0f) timeFloorAnimationStep = 1.0f;
		}
	}

	private void OnPlayerActivatedDoor( int _roomIndex ) {
		roomsActivated++;
		// The type is chosen from roomsActivated after this increment, so the first two
		// activations always give type 1.
		int randomIndex = GetRandomRoomType();

		// From the second activation on, the older room tweens out and the previous new room is
		// renumbered to 1. The new room is then placed next to it as room 2.
		if(activeRoom2 != null) {
			RoomScript roomScript1 = activeRoom1.GetComponent<RoomScript>();
			roomScript1.TweenOut();
			activeRoom1 = activeRoom2;
			RoomScript roomActive1 = activeRoom1.GetComponent<RoomScript>();
			roomActive1.SetIndex( 1 );
		}

		GameObject go = CreateRoom( randomIndex );
		activeRoom2 = go;
		RoomScript rs = go.GetComponent<RoomScript>();

		int slot = 0;
		bool slotOk = false;

		Vector3 newPos = Vector3.zero;

		// Random.Range with ints excludes the upper bound, so slots are 1 to 6. A slot is accepted
		// when it differs from previousRoomSlot and its x-z point lies within 35 units of the
		// origin; otherwise another slot is drawn.
		while(!slotOk) {
			slot = UnityEngine.Random.Range(1, 7);
			// Get the new position
			newPos = GetNewRoomPosition(slot, activeRoom1.transform.position);
			if(previousRoomSlot == 0 || (previousRoomSlot != 0 && slot != previousRoomSlot)) {
				// Now check that the position is inside game area just to be sure
				if(Vector3.Distance(new Vector3(newPos.x, 0, newPos.z), Vector3.zero) <= gameAreaLimit - 5.0f) {
					slotOk = true;
				}
			}
		}

		// Stores the opposite slot, since 1 and 4, 2 and 5, and 3 and 6 face each other in
		// GetNewRoomPosition. Seen from the new room, that slot points back at the room just left,
		// so the next draw cannot place a room there.
		switch(slot) {
			case 1: previousRoomSlot = 4; break;
			case 2: previousRoomSlot = 5; break;
			case 3: previousRoomSlot = 6; break;
			case 4: previousRoomSlot = 1; break;
			case 5: previousRoomSlot = 2; break;
			case 6: previousRoomSlot = 3; break;
		}

		// Move the room in place with proper slot
		go.transform.position = newPos;

		// Set the proper index for the room activated
		rs.SetIndex( 2 );

		// Activate the room
		rs.Activate(1, UnityEngine.Random.Range(1, 13));
		rs.TweenIn();
	}

	/// <summary>
	/// The vertical band for background items and the y limit for deactivation are fixed values
	/// that other scripts read.
	/// </summary>
	public float getBackgroundLimitYMin() {
		return limitBackgroundItemYMin;
	}

	public float getBackgroundLimitYMax() {
		return limitBackgroundItemYMax;
	}

	public float getDeactivateLimit() {
		return deactivateLimit;
	}

	/// <summary>
	/// True only after OnGameOver recorded a new best; OnGameStarted clears it.
	/// </summary>
	public bool isNewBestScore() {
		return newPlayerBest;
	}

	/// <summary>
	/// Shuffles the indices 0 to n-1 of colorTextures and restarts at the first entry, so each
	/// round walks through all themes in a fresh order before repeating.
	/// </summary>
	private void ResetColors(){
		int[] colorOrder = new int[colorTextures.Length];
		for(int i = 0; i < colorTextures.Length; i++) colorOrder[i] = i;
		colorOrder = ShuffleArray( colorOrder );

		colorTextureOrder = colorOrder;
		currentColorTexture = 0;

		UpdateColorTextures();
	}

	/// <summary>
	/// Range(0, i + 1) includes i, so every order is equally likely. The array is shuffled in place
	/// and also returned.
	/// </summary>
	private int[] ShuffleArray( int[] _array ) {
		// Loops through array backwards
		for (int i = _array.Length - 1; i > 0; i--)
		{
			// Randomize a number between 0 and i (so that the range decreases each time)
			int rnd = UnityEngine.Random.Range(0,i+1);

			// Save the value of the current i, otherwise it'll overright when we swap the values
			int temp = _array[i];

			// Swap the new and old values
			_array[i] = _array[rnd];
			_array[rnd] = temp;
		}

		return _array;
	}

	/// <summary>
	/// Advances one step and wraps around; with four textures, index 3 goes back to 0.
	/// </summary>
	private void ChangeColors() {
		currentColorTexture ++;
		if(currentColorTexture >= colorTextureOrder.Length) currentColorTexture = 0;

		UpdateColorTextures();
	}

	/// <summary>
	/// Writes the texture into each object's shared material, so every renderer using that material
	/// changes with it.
	/// </summary>
	private void UpdateColorTextures() {
		for(int i = 0; i < gameObjectsForColorChange.Length; i++) {
			gameObjectsForColorChange[i].GetComponent<Renderer>().sharedMaterial.mainTexture = colorTextures[colorTextureOrder[currentColorTexture]];
		}
	}

	private void ResizeScreenResolution() {
		// With a 1080 by 1920 screen at 50 percent, the width becomes 540 and the height 540 /
		// 0.5625 = 960, which keeps the aspect ratio. The third argument requests fullscreen.
		float aspectRatio = (float)Screen.width / Screen.height;

		int newWidth = Mathf.FloorToInt(Screen.width * ( screenResolutionDecreasePercent / 100.0f ));
		int newHeight = Mathf.FloorToInt(newWidth / aspectRatio);

		Screen.SetResolution (newWidth, newHeight, true);
	}

	// background
	private void InitBackground() {
		GameObject bgItem = null;

		BackgroundItemScript bgItemScript = null;

		// Lays out a 9 by 9 hex grid: rows are 0.75 item depths apart and every other row shifts
		// by half a width.
		float limitRows = 9.0f;
		float limitCols = 9.0f;

		// These offsets center the grid on the group's origin. Until the item sizes are known they
		// are 0, and they are recomputed from the first item's bounds inside the loop. With a 2 by
		// 2 item, initX = -9 + 1 = -8, so columns run from -8 to 8, and initZ = -4.5 - 1.5 = -6,
		// so rows run from -6 to 6.
		float initZ = backgroundSizeZ != 0 ? -(backgroundSizeZ * limitRows*0.25f)-backgroundSizeZ*0.75f : 0.0f;
		float initX = backgroundSizeX != 0 ? -(backgroundSizeX * limitCols*0.5f)+backgroundSizeX*0.5f : 0.0f;

		float posX = 0.0f;
		float posZ = 0.0f;

		bool hexOffset = false;

		for(int row = 0; row < limitRows; row++) {
			for(int col = 0; col < limitCols; col++) {
				// Each cell takes a fresh pooled item; the sizes are measured only once, from the
				// first item.
				bgItem = Manager.instance.poolManager.getBackgroundItem1();
				if(backgroundSizeX == 0 || backgroundSizeZ == 0) {
					Vector3 boundsSize = bgItem.GetComponent<Renderer>().bounds.size;
					backgroundSizeX = boundsSize.x;
					backgroundSizeZ = boundsSize.z;
					initZ = -(backgroundSizeZ * limitRows*0.25f)-backgroundSizeZ*0.75f;
					initX = -(backgroundSizeX * limitCols*0.5f)+backgroundSizeX*0.5f;
				}

				bgItemScript = bgItem.GetComponent<BackgroundItemScript>();
				bgItemScript.Activate();

				// The item is parented before positioning because localPosition is relative to the
				// group, and parenting is also how ResetRooms finds it.
				bgItem.transform.parent = groupBackgroundItems.transform;
				posX = initX+col*backgroundSizeX;
				posZ = initZ+row*backgroundSizeZ*0.75f;
				// Rows 1, 3, 5 and 7 shift right by half a width.
				if(hexOffset) {
					posX += backgroundSizeX*0.5f;
				}

				bgItem.transform.localPosition = new Vector3(posX, backgroundInitY, posZ);
			}
			if(hexOffset) {
				hexOffset = false;
			} else {
				hexOffset = true;
			}
		}
	}

	/// <summary>
	/// Unlocks room types as play goes on: only type 1 for the first two activations, 1 to 3 up to
	/// 15, 1 to 4 up to 30, then 1 to 5. The upper bound of Range is exclusive.
	/// </summary>
	private int GetRandomRoomType() {
		if(roomsActivated <= 2) {
			return 1;
		} else if (roomsActivated > 2 && roomsActivated <= 15) {
			return UnityEngine.Random.Range(1, 4);
		} else if (roomsActivated > 15 && roomsActivated <= 30) {
			return UnityEngine.Random.Range(1, 5);
		} else {
			return UnityEngine.Random.Range(1, 6);
		}
	}

	/// <summary>
	/// Returns the best for the current mode; the overload takes a 1-based mode number.
	/// </summary>
	public int GetPlayerBest() {
		return playerBest[gameMode-1];
	}

	public int GetPlayerBest(int _gamemode) {
		return playerBest[_gamemode-1];
	}

	public int GetPlayerTotalGames() {
		return playerGamesGameMode1 + playerGamesGameMode2;
	}

	/// <summary>
	/// Callers pass 1 to 5, the range that GetRandomRoomType and OnGameStarted produce. The room is
	/// parented under groupRooms so that ResetRooms reaches it.
	/// </summary>
	private GameObject CreateRoom( int _type ) {
		GameObject go = null;
		switch( _type ) {
			case 1: 
				go = Manager.instance.poolManager.getRoom1(); 
				break;
			case 2: 
				go = Manager.instance.poolManager.getRoom2();  
				break;
			case 3: 
				go = Manager.instance.poolManager.getRoom3(); 
				break;
			case 4: 
				go = Manager.instance.poolManager.getRoom4(); 
				break;
			case 5: 
				go = Manager.instance.poolManager.getRoom5(); 
				break;
		}

		go.transform.parent = groupRooms.transform;

		return go;
	}

	/// <summary>
	/// Each group's children are copied into a list before deactivating, so the walk is not
	/// affected if Deactivate changes the group's children.
	/// </summary>
	private void ResetRooms() {
		List<Transform> list = new List<Transform>(groupRooms.transform.childCount);

		foreach(Transform child in groupRooms.transform)
		{
			list.Add(child);
		}

		foreach(Transform t in list)
		{
			RoomScript rs = t.GetComponent<RoomScript>();
			rs.Deactivate();
		}

		list = new List<Transform>(groupCubes.transform.childCount);

		foreach(Transform child in groupCubes.transform)
		{
			list.Add(child);
		}

		foreach(Transform t in list)
		{
			CubeScript cs = t.GetComponent<CubeScript>();
			cs.Deactivate();
		}

		list = new List<Transform>(groupBackgroundItems.transform.childCount);

		foreach(Transform child in groupBackgroundItems.transform)
		{
			list.Add(child);
		}

		foreach(Transform t in list)
		{
			BackgroundItemScript bs = t.GetComponent<BackgroundItemScript>();
			bs.Deactivate();
		}
	}

	/// <summary>
	/// The six slots are the hex neighbors of the previous room. Slots 2 and 5 lie a full room
	/// width to the right and left; slots 1, 3, 4 and 6 lie half a width across and 0.75 of a depth
	/// forward or back. The y offset is added to the previous room's y each time, and unknown slots
	/// fall through to case 1.
	/// </summary>
	private Vector3 GetNewRoomPosition( int _slot, Vector3 _previousRoomPosition ) {
		Vector3 position = Vector3.zero;

		switch( _slot ) {
			default:
			case 1: position = _previousRoomPosition + new Vector3(roomSizeX*0.5f, newRoomPositionY, roomSizeY*0.75f); break;
			case 2: position = _previousRoomPosition + new Vector3(roomSizeX, newRoomPositionY, 0.0f); break;
			case 3: position = _previousRoomPosition + new Vector3(roomSizeX*0.5f, newRoomPositionY, -roomSizeY*0.75f); break;
			case 4: position = _previousRoomPosition + new Vector3(-roomSizeX*0.5f, newRoomPositionY, -roomSizeY*0.75f); break;
			case 5: position = _previousRoomPosition + new Vector3(-roomSizeX, newRoomPositionY, 0.0f); break;
			case 6: position = _previousRoomPosition + new Vector3(-roomSizeX*0.5f, newRoomPositionY, roomSizeY*0.75f); break;
		}

		return position;
	}

	public int GetPlayerScore() {
		return playerScore;
	}

	private void SetTimeVariables() {
		// Normal GameMode
		if(gameMode == 1) {
			timeCubeMovement = 0.75f;
			timeCubeRotation = 4.0f;
			timeRoomWait = 2.0f;
			timeFloorAnimationStep = 1.5f;
		// Blind GameMode
		} else if(gameMode == 2) {
			timeCubeMovement = 0.7f;
			timeCubeRotation = 3.5f;
			timeRoomWait = 1.5f;
			timeFloorAnimationStep = 1.4f;
		}
	}

	public float GetCubeAnimationDuration() {
		return timeCubeMovement;
	}

	public float GetRoomWaitDuration() {
		return timeRoomWait;
	}

	public float GetFloorAnimationStepDuration() {
		return timeFloorAnimationStep;
	}

	/// <summary>
	/// Fixed per mode and not shortened by score: 2.0 in mode 1, 1.5 otherwise.
	/// </summary>
	public float GetRoom5WaitDuration() {
		if(gameMode == 1) return 2.0f;
		return 1.5f;
	}

	public float GetCubeRotationDuration() {
		return timeCubeRotation;
	}
}
