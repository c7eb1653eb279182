/*
 * Posts a message to Twitter or Facebook through the Prime31 plugin classes, logging in first when
 * needed and finishing the post from the login callback. Progress is tracked in a bool array
 * indexed by ManagerState; Awake allocates it and every other method reads it, so Awake must run
 * first. The text and title to post are kept in fields so a callback can send them after login
 * completes. Plugin events are subscribed in OnEnable and removed in OnDisable. Each outcome shows
 * a localized message, calls HideMessage(3) and logs an analytics event.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Prime31;

public class SocialMediaManager : MonoBehaviour {

	/// <summary>
	/// Each value is cast to an int index into managerState, so the order of the values fixes which
	/// slot each flag uses.
	/// </summary>
	private enum ManagerState {
		TwitterLoggingIn,
		TwitterPosting,
		FacebookLoggingIn,
		FacebookPosting,
		FacebookReauthorizing
	}
	
	/// <summary>
	/// One flag per ManagerState value, true while that login or post is in progress.
	/// </summary>
	private bool[] managerState;
	/// <summary>
	/// Both services share this field: it holds the text from the latest PostToTwitter or
	/// PostToFacebook call, and the login callbacks read it.
	/// </summary>
	private string textToPost = string.Empty;
	private string titleToPost = string.Empty;

	/// <summary>
	/// Returns true as soon as any flag is set, for example while a Twitter login is pending; it
	/// returns false only when every flag is clear.
	/// </summary>
	public bool IsStateActive() {
		for (int i=0, max=managerState.Length; i<max; i++)
			if (managerState[i]) return true;	
		return false;
	}
	
	/// <summary>
	/// The plugin events are static, so this pairing with OnDisable stops them from calling into a
	/// disabled component.
	/// </summary>
	void OnEnable() {
		// twitter events
		TwitterManager.loginSucceededEvent += OnTwitterLoginSucceeded;				
		TwitterManager.loginFailedEvent += OnTwitterLoginFailed;
		TwitterManager.requestDidFinishEvent += OnTwitterRequestDidFinishEvent;
		TwitterManager.requestDidFailEvent += OnTwitterRequestDidFailEvent;		
		TwitterManager.tweetSheetCompletedEvent += OnTwitterTweetSheetCompletedEvent;	
	
		// facebook events	
		FacebookManager.sessionOpenedEvent += OnFacebookSessionOpenedEvent;
		FacebookManager.loginFailedEvent += OnFacebookLoginFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent += OnFacebookDialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent += OnFacebookDialogFailedEvent;
	}
	
	
	void OnDisable() {
		// twitter events
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;				
		TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
		TwitterManager.requestDidFinishEvent -= OnTwitterRequestDidFinishEvent;
		TwitterManager.requestDidFailEvent -= OnTwitterRequestDidFailEvent;		
		TwitterManager.tweetSheetCompletedEvent -= OnTwitterTweetSheetCompletedEvent;	
	
		// facebook events	
		FacebookManager.sessionOpenedEvent -= OnFacebookSessionOpenedEvent;
		FacebookManager.loginFailedEvent -= OnFacebookLoginFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent -= OnFacebookDialogCompletedWithUrlEvent;						
		FacebookManager.dialogFailedEvent -= OnFacebookDialogFailedEvent;		
	}
	
	/// <summary>
	/// A login started by PostToTwitter leaves TwitterPosting true, so the stored text is tweeted
	/// now. A login started directly through LoginToTwitter leaves it false, and nothing is sent.
	/// </summary>
	void OnTwitterLoginSucceeded( string username ) {

		managerState[(int) ManagerState.TwitterLoggingIn] = false;
		
		if (managerState[(int) ManagerState.TwitterPosting])
			Tweet(textToPost);
		
	}

	void OnTwitterLoginFailed( string error ) {
		
		Manager.instance.uiManager.ShowMessage(Localization.Get("SendingTwitterTweetFailed"));
		Manager.instance.uiManager.HideMessage(3);
		
		// Both flags are cleared, so a later PostToTwitter can start a new login.
		managerState[(int) ManagerState.TwitterLoggingIn] = managerState[(int) ManagerState.TwitterPosting] = false;

		Manager.instance.analyticsManager.LogEvent("Twitter_Share_Score_Failed");
	}
	
	void OnTwitterRequestDidFinishEvent( object result ) {
		
		Manager.instance.uiManager.ShowMessage(Localization.Get("SendingTwitterTweetOk"));
		Manager.instance.uiManager.HideMessage(3);
		
		managerState[(int) ManagerState.TwitterPosting] = false;
		
		Manager.instance.analyticsManager.LogEvent("Twitter_Share_Score_Sent");
	}
	
	void OnTwitterRequestDidFailEvent( string error ) {
		
		Manager.instance.uiManager.ShowMessage(Localization.Get("SendingTwitterTweetFailed"));
		Manager.instance.uiManager.HideMessage(3);
		
		managerState[(int) ManagerState.TwitterPosting] = false;

		Manager.instance.analyticsManager.LogEvent("Twitter_Share_Score_Failed");
	}
	
	/// <summary>
	/// The tweet sheet reports success or failure in one callback, and the result picks which event
	/// is logged and which message is shown.
	/// </summary>
	void OnTwitterTweetSheetCompletedEvent( bool didSucceed ) {

		if (didSucceed) {
			Manager.instance.analyticsManager.LogEvent("Twitter_Share_Score_Sent");	
			Manager.instance.uiManager.ShowMessage(Localization.Get("SendingTwitterTweetOk"));
		}
		else {
			Manager.instance.analyticsManager.LogEvent("Twitter_Share_Score_Failed");	
			Manager.instance.uiManager.ShowMessage(Localization.Get("SendingTwitterTweetFailed"));			
		}
		
		Manager.instance.uiManager.HideMessage(3);

		managerState[(int) ManagerState.TwitterPosting] = false;

	}

	void OnFacebookSessionOpenedEvent() {
		// The post waits until the session opens. FacebookPosting stays true after Share and is
		// cleared only by the dialog's completed or failed event.
		if (managerState[(int)ManagerState.FacebookPosting]) {
			Share(titleToPost, textToPost);
		}
		managerState[(int)ManagerState.FacebookLoggingIn] = false;
	}
	
	void OnFacebookLoginFailedEvent(P31Error error) 
	{
		Manager.instance.uiManager.ShowMessage(Localization.Get("SendingFacebookPostFailed"));
		Manager.instance.uiManager.HideMessage(3);
		
		// Both flags are cleared, so a later PostToFacebook starts a fresh login.
		managerState[(int)ManagerState.FacebookLoggingIn] = managerState[(int)ManagerState.FacebookPosting] = false;

		Manager.instance.analyticsManager.LogEvent("Facebook_Share_Score_Failed");
	}
	
	void OnFacebookDialogCompletedWithUrlEvent(string url) 
	{
		Manager.instance.uiManager.ShowMessage(Localization.Get("SendingFacebookPostOk"));
		Manager.instance.uiManager.HideMessage(3);
			
		managerState[(int)ManagerState.FacebookPosting] = false;
		
		Manager.instance.analyticsManager.LogEvent("Facebook_Share_Score_Sent");	
	}

	void OnFacebookDialogFailedEvent(P31Error error) 
	{
		Manager.instance.uiManager.ShowMessage(Localization.Get("SendingFacebookPostFailed"));
		Manager.instance.uiManager.HideMessage(3);
			
		managerState[(int)ManagerState.FacebookPosting] = false;

		Manager.instance.analyticsManager.LogEvent("Facebook_Share_Score_Failed");
	}
	
	void Awake() {
		// The array length comes from the enum's name count, so the five values give five flags
		// and a new value gets a slot automatically.
		int states = System.Enum.GetNames(typeof(ManagerState)).Length;
		managerState = new bool[states];
		for (int i=0; i<managerState.Length; i++) managerState[i] = false;
	}
	
	void Start()
	{
		// init twitter with our app id and secret
		TwitterAndroid.init( "YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", "YOUR_TWITTER_CALLBACK_TOKEN" );
		
		// init Facebook
		FacebookAndroid.init(false);
		
	}
	
	public void LoginToTwitter() {
		
		// No second dialog opens while a login is pending or when the user is already logged in.
		if(!TwitterAndroid.isLoggedIn() && !managerState[(int) ManagerState.TwitterLoggingIn]) {
			managerState[(int) ManagerState.TwitterLoggingIn] = true;
			TwitterAndroid.showLoginDialog(false);
		}

	}
	
	public void PostToTwitter(string _text) 
	{
		// A call made while a post is in flight is ignored, so two quick taps send only the first
		// text.
		if (!managerState[(int) ManagerState.TwitterPosting]) {
			
			managerState[(int) ManagerState.TwitterPosting] = true;
			
			Manager.instance.uiManager.ShowMessage(Localization.Get("ConnectingToTwitter"));
			textToPost = _text;

			// If a login is already pending, LoginToTwitter does nothing, but that login's
			// callback will still tweet, because TwitterPosting is now true.
			if(!TwitterAndroid.isLoggedIn()) {	
				LoginToTwitter();		
			} else {		
				Tweet(_text);
			}
		}
		
	}
	
	private void Tweet( string _text ) {
		
		// this way we can attach an image to the tweet
		string path = string.Empty;
		// With a saved screenshot, its file bytes are attached to the tweet; otherwise the path
		// stays empty and a text-only status is sent.
		if (Manager.instance.uiManager.HasScreenshot()) {
			path = Manager.instance.uiManager.GetScreenshotPath();
		}
		
		if (path != string.Empty)
		{
			byte[] imageData = File.ReadAllBytes(path);
			TwitterAndroid.postStatusUpdate(_text, imageData);
		}
		else
		{
			TwitterAndroid.postStatusUpdate(_text);
		}		
	}

	public void PostToFacebook(string _title, string _message) {

		if (!managerState[(int) ManagerState.FacebookPosting]) {
			managerState[(int) ManagerState.FacebookPosting] = true;
			
			Manager.instance.uiManager.ShowMessage(Localization.Get("ConnectingToFacebook"));
			titleToPost = _title;
			textToPost = _message;

			// Without a valid session, the post goes out later from OnFacebookSessionOpenedEvent.
			// The login asks only for read permissions, and only one login is started at a time.
			if(!FacebookAndroid.isSessionValid()) {			
				if(!managerState[(int) ManagerState.FacebookLoggingIn]) {				
					managerState[(int) ManagerState.FacebookLoggingIn] = true;				
					string[] permissions = new string[]{"email"};								
					FacebookAndroid.loginWithReadPermissions(permissions);	
				}
			} else {
				Share(titleToPost, textToPost);
			}
		}
				
	}
	
	/// <summary>
	/// Opens a stream.publish dialog that uses the title as its name and the message as its
	/// description, with a fixed caption, picture and link. The dialog events report how it ends.
	/// </summary>
	private void Share( string _title, string _message ) {
		string facebookFirstLine = "Tilt. Fall. Repeat. Tiltagon.";
		string facebookUrl = string.Empty;
		
		facebookUrl = "http://www.share-site.example?f=2";
		
		var properties = new Dictionary<string, string>
		{
			{ "name", _title },
			{ "description", _message },
			{ "caption", facebookFirstLine },
			{ "picture", "http://www.share-site.example/share/facebook-score.png" },
			{ "link", facebookUrl }
		};
		
		FacebookAndroid.showDialog("stream.publish", properties);
	}

}
