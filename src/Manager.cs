using UnityEngine;

/// <summary>
/// Persistent hub for the game's service components. All of them must sit on this same GameObject,
/// and other code reaches them through Manager.instance.
/// </summary>
public class Manager : MonoBehaviour {
	
	private static Manager _instance;
	public PoolManager poolManager;
	public GameManager gameManager;
	public DebugManager debugManager;
	public UIManager uiManager;
	public InputManager inputManager;
	public StorageManager storageManager;
	public AudioManager audioManager;
	public LeaderboardsManager leaderboardManager;
	public AchievementsManager achievementManager;
	public SocialMediaManager socialmediaManager;
	public AnalyticsManager analyticsManager;
	public AdManager adManager;
	public InAppPurchaseManager inAppPurchaseManager;

	public GeneralManager generalManager;

	public static Manager instance {
		get {
			// If _instance hasn't been set yet, we grab it from the scene!
			// This will only happen the first time this reference is used.
			if(_instance == null){
				// The getter can run before this object's Awake, for example from another object's
				// Awake, so it finds the scene copy and sets it up itself. When Awake later runs
				// on that copy, _instance is already this, so nothing is set up twice or
				// destroyed.
				_instance = GameObject.FindObjectOfType<Manager>();

				// Set to not be destroyed
				GameObject.DontDestroyOnLoad(_instance.gameObject);

				_instance.setManagers();

			}
			return _instance;
		}
	}

	// Use this for initialization
	void Awake() {

		if(_instance == null){
			//If I am the first instance, make me the singleton
			_instance = this;
			DontDestroyOnLoad(this);
			setManagers();
		}else{
			//If a Singleton already exists and you find
			//another reference in scene, destroy it!
			if(this != _instance){
				// This removes the whole GameObject, so its duplicate service components go with
				// it and only one set survives scene loads.
				Destroy(this.gameObject);
			}
		}

	}

	/// <summary>
	/// GetComponent only searches this GameObject, so any service not attached here stays null.
	/// </summary>
	void setManagers() {
		poolManager = GetComponent<PoolManager>();
		gameManager = GetComponent<GameManager>();
		debugManager = GetComponent<DebugManager>();
		uiManager = GetComponent<UIManager>();
		inputManager = GetComponent<InputManager>();
		storageManager = GetComponent<StorageManager>();
		audioManager = GetComponent<AudioManager>();
		leaderboardManager = GetComponent<LeaderboardsManager>();
		achievementManager = GetComponent<AchievementsManager>();
		socialmediaManager = GetComponent<SocialMediaManager>();
		analyticsManager = GetComponent<AnalyticsManager>();
		adManager = GetComponent<AdManager>();
		inAppPurchaseManager = GetComponent<InAppPurchaseManager>();
		generalManager = GetComponent<GeneralManager>();
	}

}
