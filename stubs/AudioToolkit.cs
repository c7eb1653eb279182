// Audio toolkit (sound library): a stand-in for the sound device, printing what would be heard.
using UnityEngine;

public class AudioObject {
	string soundName;

	internal AudioObject(string _name) => soundName = _name;

	public float volumeItem { get; set; } = 1f;

	public void Stop() {
		Engine.Log("[sound] " + soundName + " stopped");
	}

	/// <summary>
	/// The delay is ignored and the line is printed at once, whereas Audio Toolkit starts the sound
	/// after the delay.
	/// </summary>
	public void Play(float _delay) {
		Engine.Log("[sound] " + soundName);
	}
}

public static class AudioController {
	static bool playlistPlaying;

	static AudioController() {
		Engine.Resetting += () => playlistPlaying = false;
	}

	public static AudioObject Play(string _name) {
		Engine.Log("[sound] " + _name);
		return new AudioObject(_name);
	}

	public static AudioObject Play(string _name, Transform _parent) => Play(_name);
	public static AudioObject Play(string _name, Vector3 _position, Transform _parent) => Play(_name);
	/// <summary>
	/// Position, parent, volume, delay and start time are all ignored; each overload only prints
	/// the name.
	/// </summary>
	public static AudioObject Play(string _name, Vector3 _position, Transform _parent, float _volume, float _delay, float _startTime) => Play(_name);

	public static void PlayMusicPlaylist() {
		Engine.Log("[music] playlist playing");
		playlistPlaying = true;
	}

	public static void StopMusic() {
		Engine.Log("[music] stopped");
		playlistPlaying = false;
	}

	public static bool IsPlaylistPlaying() => playlistPlaying;

	/// <summary>
	/// Only prints; no sound is actually muted.
	/// </summary>
	public static void MuteSound(bool _mute) {
		Engine.Log(_mute ? "[sound] muted" : "[sound] unmuted");
	}
}

public class PoolableReference<T> where T : class {
	T item;

	public PoolableReference(T _item) => item = _item;

	public T Get() => item;
}
