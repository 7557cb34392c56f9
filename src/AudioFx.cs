using UnityEngine;

/// <summary>
/// Sound effects: 0 purchase, 1 cone, 2 crash. Silent while the sounds setting
/// (UserPrefs.isMusicMuted(1)) is off; a pause does not cut a sound that plays.
/// </summary>
public class AudioFx : MonoBehaviour {

	public AudioClip[] clips;

	private AudioSource source;

	void Awake () {
		source = GetComponent<AudioSource> ();
	}

	void Start () {
		TempMute (false);
	}

	public void PlaySound (int id) {
		// the setting may have changed since the last call, so read it each time
		TempMute (false);
		if (source.mute) {
			return;
		}
		source.clip = clips [id];
		source.Play ();
	}

	// Pausing or resuming leaves the source playing; it only takes the saved setting again,
	// which the pause's settings may have changed.
	public void TempMute (bool mute) {
		source.mute = UserPrefs.isMusicMuted (1);
	}
}
