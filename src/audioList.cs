/*
 * Plays the clips in order on the AudioSource attached to the same object, moving to the next clip
 * once summed frame time passes the current clip's length, then wrapping or stopping at the end
 * depending on loop. The playing position and the mute flag are saved per sourceIndex through
 * UserPrefs. Start must run before the other methods, because it fetches the source they all use.
 */
using UnityEngine;

public class audioList : MonoBehaviour
{

    private AudioSource controlledAudioSource;

    public AudioClip[] audioClips;
    public bool loop = true;
    private float timer;
    private float currentAudioClipLength;
    private int iterator;

    // Update stays idle until PlayFromIndex starts the playlist.
    private bool playlistEnded = true;

    /// <summary>
    /// Key under which this player's position and mute flag are saved in UserPrefs.
    /// </summary>
    public int sourceIndex;

    // Use this for initialization
    void Start()
    {
        controlledAudioSource = GetComponent<AudioSource>();
    }

    private int Index
    {
        get { return UserPrefs.getMusicIndex(sourceIndex); }
        set { UserPrefs.setMusicIndex(sourceIndex, value); }
    }

    public bool LoadMute()
    {
        bool muted = UserPrefs.isMusicMuted(sourceIndex);
        controlledAudioSource.mute = muted;
        return muted;
    }

    public void SwitchMute()
    {
        if (controlledAudioSource.mute)
        {
            controlledAudioSource.mute = false; // unmute
            // Unmuting restarts playback from the saved position instead of carrying on from where
            // muting stopped it.
            PlayFromIndex(Index);

            UserPrefs.setMusicMute(sourceIndex, false);
        } else
        {
            controlledAudioSource.mute = true; //mute
            Stop();

            UserPrefs.setMusicMute(sourceIndex, true);
        }
    }

    public void Play()
    {
        PlayFromIndex(Index);
    }

    public void Stop()
    {
        controlledAudioSource.Stop();
    }

    // Update is called once per frame
    void Update()
    {
        if (audioClips.Length > 0 && playlistEnded == false)
        {
            // Clip end comes from summed frame time, not from the source state.
            timer += Time.deltaTime;
            if (timer > currentAudioClipLength)
            {
                // With 3 clips, iterator 2 is the last one, so this branch either wraps to clip 0
                // (saving 1) or stops and idles Update.
                if (iterator + 1 == audioClips.Length)
                {
                    if (loop)
                    {
                        iterator = 0;
                        Index = iterator + 1;
                    }
                    else
                    {
                        controlledAudioSource.Stop();
                        playlistEnded = true;
                        return;
                    }
                }
                else
                {
                    iterator++;
                    Index = iterator + 1;
                }
                PlayCurrentClip();
            }
        }
    }

    void PlayCurrentClip()
    {
        // Resetting timer here keeps Update's end check measured against the new clip's length.
        controlledAudioSource.Stop();
        controlledAudioSource.clip = audioClips[iterator];
        currentAudioClipLength = audioClips[iterator].length;
        timer = 0;
        controlledAudioSource.Play();
    }

    void PlayFromIndex(int index)
    {
        // An out-of-range start falls back to the first clip; for example, a saved value of 3 with
        // 3 clips restarts at clip 0.
        if (index >= audioClips.Length || index < 0)
        {
            index = 0;
        }

        // The value saved is one more than the clip position, the same rule Update follows when it
        // advances.
        UserPrefs.setMusicIndex(sourceIndex, index + 1);

        if (iterator + 1 <= audioClips.Length)
        {
            iterator = index;
            PlayCurrentClip();
            playlistEnded = false;
        }
        else
        {
            Debug.Log("Index " + index + " is out of the audio clip range.");
        }
    }
}
