/*
 * Turns game and UI events into sound effects and controls background music through
 * AudioController. OnEnable subscribes each handler to a static event of UIManager, RoomScript,
 * CubeScript, GameManager, PlayerScript or BallScript, and OnDisable removes them. Effects play
 * only while the sounds flag is set, and music follows SetMusic; both flags start false until
 * those setters run.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	private bool music;
	private bool sounds;

	void OnEnable() {
		UIManager.OnPlaySoundButtonClick += OnPlaySoundButtonClick;
		UIManager.OnPlaySoundButtonBack += OnPlaySoundButtonBack;
		UIManager.OnPlaySoundButtonOption += OnPlaySoundButtonOption;
		RoomScript.OnRoomTweenIn += OnRoomTweenIn;
		RoomScript.OnRoomTweenOut += OnRoomTweenOut;
		RoomScript.OnCubeShot += OnCubeShot;
		CubeScript.OnCubeMoved += OnCubeMoved;
		RoomScript.OnPlayerActivatedDoorTrigger += OnPlayerActivatedDoorTrigger;
		GameManager.OnColorChange += OnColorChange;
		PlayerScript.OnPlayerExplode += OnPlayerExplode;
		BallScript.OnHitObject += OnHitObject;
	}

	void OnDisable() {
		UIManager.OnPlaySoundButtonClick -= OnPlaySoundButtonClick;
		UIManager.OnPlaySoundButtonBack -= OnPlaySoundButtonBack;
		UIManager.OnPlaySoundButtonOption -= OnPlaySoundButtonOption;
		RoomScript.OnRoomTweenIn -= OnRoomTweenIn;
		RoomScript.OnRoomTweenOut -= OnRoomTweenOut;
		RoomScript.OnCubeShot -= OnCubeShot;
		CubeScript.OnCubeMoved -= OnCubeMoved;
		RoomScript.OnPlayerActivatedDoorTrigger -= OnPlayerActivatedDoorTrigger;
		GameManager.OnColorChange -= OnColorChange;
		PlayerScript.OnPlayerExplode -= OnPlayerExplode;
		BallScript.OnHitObject -= OnHitObject;
	}

	void OnHitObject(Vector3 _position, float _magnitude) {
		if (sounds) {
			// The impact magnitude is scaled by 0.01 before being passed to Play, so a magnitude
			// of 50 becomes 0.5.
			AudioController.Play("BallHitFloor", _position, null, _magnitude * 0.01f, 0f, 0f);
		}
	}

	void OnPlaySoundButtonClick() {
		if (sounds) {
			AudioController.Play("ButtonClick");
		}
	}

	void OnPlaySoundButtonBack() {
		if (sounds) {
			AudioController.Play("ButtonBack");
		}
	}

	void OnPlaySoundButtonOption() {
		if (sounds) {
			AudioController.Play("ButtonOption");
		}
	}

	void OnColorChange() {
		if (sounds) {
			AudioController.Play("ColorChange");
		}
	}

	void OnCubeMoved(Transform _cube) {
		if (sounds) {
			AudioController.Play("CubeSlide", _cube);
		}
	}

	void OnCubeShot(Vector3 _position) {
		if (sounds) {
			AudioController.Play("CubeShoot", _position, null);
		}
	}

	void OnRoomTweenIn(Vector3 _position) {
		if (sounds) {
			AudioController.Play("FloorAppear", _position, null);
		}
	}

	void OnRoomTweenOut(Vector3 _position) {
		if (sounds) {
			AudioController.Play("FloorDisappear", _position, null);
		}
	}

	void OnPlayerActivatedDoorTrigger(Vector3 _position) {
		if (sounds) {
			AudioController.Play("DoorTrigger", _position, null);
		}
	}

	void OnPlayerExplode(Vector3 _position) {
		if (sounds) {
			AudioController.Play("DeathExplosion");
		}
	}

	/// <summary>
	/// Every handler reads this flag as its event arrives, so a change applies from the next event.
	/// </summary>
	public void SetSound(bool _value) {
		sounds = _value;
	}

	public bool GetSound() {
		return sounds;
	}
	
	public void SetMusic(bool _value) {
		music = _value;
		if (music) {
			// The running check keeps repeated SetMusic(true) calls from restarting the playlist.
			if (!AudioController.IsPlaylistPlaying()) {
				AudioController.PlayMusicPlaylist();					
			}
		}else{
			AudioController.StopMusic();
		}
	}

	public void PlayFloorAppear() {
		if (sounds) {
			AudioController.Play("FloorAppear");
		}
	}

	/// <summary>
	/// AdManager calls this pair around video ads; Mute and Unmute act only while music is on and
	/// leave sound unchanged otherwise.
	/// </summary>
	public void Mute() {
		if (music) {
			AudioController.MuteSound(true);
		}
	}

	public void Unmute() {
		if (music) {
			AudioController.MuteSound(false);
		}
	}

}
