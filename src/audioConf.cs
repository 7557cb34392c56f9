/*
 * Mutes this object's AudioSource from the saved music setting for index 0, and Music flips that
 * setting and saves it.
 */
using UnityEngine;

public class audioConf : MonoBehaviour {

	private AudioSource audio;

	void Start () 
	{
		audio = GetComponent<AudioSource> ();
		audio.mute = UserPrefs.isMusicMuted (0);
	}
	
	private void Music()
	{
		audio.mute = !audio.mute;
		UserPrefs.setMusicMute (0, audio.mute);
	}

}
