using UnityEngine;

/// <summary>
/// Sound effects: 0 purchase, 1 cone, 2 crash. Silent while the sounds setting
/// (UserPrefs.isMusicMuted(1)) is off or while the game is paused.
/// </summary>
public class AudioFx : MonoBehaviour {

	public AudioClip[] clips;

	private AudioSource source;
	private bool pauseMuted;

	void Awake () {
		source = GetComponent<AudioSource> ();
	}

	public void PlaySound (int id) {
		// the setting may have changed since the last call, so read it each time
		source.mute = pauseMuted || UserPrefs.isMusicMuted (1);
		if (source.mute) {
			return;
		}
		source.clip = clips [id];
		source.Play ();
	}

	// Mutes while paused; unmuting gives the saved setting back.
	public void TempMute (bool mute) {
		pauseMuted = mute;
		source.mute = mute || UserPrefs.isMusicMuted (1);
	}
}
