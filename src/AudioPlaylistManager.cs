/*
 * Runs a persistent playlist over three lists read at the same index: musicNames, musicClips and
 * musicVolumeModification. Each clip's on/off state is kept in PlayerPrefs under
 * playerPrefsPlaylistIndex plus the clip's name, and is on by default. Update counts down the
 * current clip's length. Once the remaining time reaches AudioManager.FadeTime, GetNewClip picks
 * the next enabled clip and SetNewClip passes it to AudioManager.CrossFadeMusic, so the two tracks
 * overlap. The static methods act through the instance set in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioPlaylistManager : MonoBehaviour
{
    [SerializeField] private string playerPrefsPlaylistIndex;
    [SerializeField] private string filePath;
    [SerializeField] private List<string> musicNames;
    [SerializeField] private List<float> musicVolumeModification;
    [SerializeField] private List<AudioClip> musicClips;

    private static AudioPlaylistManager instance;
    /// <summary>
    /// AudioManager id of the playing source; -1 means there is none yet, which FadeOutMusic
    /// ignores during the first cross-fade.
    /// </summary>
    private static int actualPlayedClipAudioManagerID = -1;

    public static List<string> MusicNames
    {
        get {
            return instance.musicNames;
        }
    }
    public static AudioClip ActualPlayedClip { get; private set; }
    public static int ActualPlayedClipIndex { get; private set; }
    public static float ActualPlayedClipTimer { get; private set; }
    /// <summary>
    /// Mirrors the component's enabled flag, which also stops Update's countdown while off.
    /// </summary>
    public static bool IsPlayingClip
    {
        get
        {
            return instance.enabled;
        }
    }

    void Start()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            // Starting at the last index makes the first search begin at index 0: with three
            // clips, 2 + 1 = 3, which wraps to 0.
            ActualPlayedClipIndex = musicNames.Count - 1;
            GetNewClip();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Update()
    {
        ActualPlayedClipTimer -= Time.deltaTime;
        // Switching FadeTime seconds before the end lets the cross-fade overlap the end of the
        // clip.
        if(ActualPlayedClipTimer <= AudioManager.Instance.FadeTime)
        {
            GetNewClip();
        }
    }

    private void GetNewClip()
    {
        int nextClipIndex = ActualPlayedClipIndex + 1;
        bool clipFound = false;
        // Walks forward with wrap-around. SetNewClip moves ActualPlayedClipIndex to the found
        // index, which ends the loop. If every other clip is off, the walk stops back at the
        // current index: if it is on, it starts when no clip is set yet, else it plays on.
        while (nextClipIndex != ActualPlayedClipIndex)
        {
            if (nextClipIndex >= musicNames.Count)
            {
                nextClipIndex = 0;
            }
            else if (PlayerPrefs.GetInt(playerPrefsPlaylistIndex + musicNames[nextClipIndex], 1) == 1)
            {
                SetNewClip(nextClipIndex);
                clipFound = true;
            }
            else
            {
                nextClipIndex++;
            }
        }
        if (!clipFound && PlayerPrefs.GetInt(playerPrefsPlaylistIndex + musicNames[ActualPlayedClipIndex], 1) == 1)
        {
            if (ActualPlayedClip == null)
            {
                SetNewClip(ActualPlayedClipIndex);
            }
            else
            {
                ActualPlayedClipTimer = ActualPlayedClip.length;
            }
        }
        // &= can only turn the component off: it stays off when no clip has been set, and is never
        // switched on here.
        this.enabled &= ActualPlayedClip != null;
    }

    /// <summary>
    /// A null clip still moves the index, but nothing plays and the timer and enabled flag keep
    /// their values.
    /// </summary>
    private void SetNewClip(int index)
    {
        ActualPlayedClipIndex = index;
        ActualPlayedClip = musicClips[index];
        if(ActualPlayedClip != null)
        {
            ActualPlayedClipTimer = ActualPlayedClip.length;
            actualPlayedClipAudioManagerID = AudioManager.CrossFadeMusic(ActualPlayedClip, actualPlayedClipAudioManagerID, musicVolumeModification[index]);
            this.enabled = true;
        }
    }

    public static void PlayClip(string musicName)
    {
        // An unknown name gives -1, which the range check ignores.
        PlayClip(MusicNames.FindIndex(obj => obj == musicName));
    }

    public static void PlayClip(int musicIndex)
    {
        if(musicIndex >= 0 && musicIndex < MusicNames.Count)
        {
            instance.SetNewClip(musicIndex);
        }
    }

    /// <summary>
    /// Restarts the current clip with a fresh cross-fade if it is still on, otherwise moves on to
    /// the next enabled clip.
    /// </summary>
    public static void PlayClip()
    {
        if (PlayerPrefs.GetInt(instance.playerPrefsPlaylistIndex + instance.musicNames[ActualPlayedClipIndex], 1) == 1)
        {
            PlayClip(ActualPlayedClipIndex);
        }
        else
        {
            instance.GetNewClip();
        }
    }

    public static void ChangeClipStatus(int musicIndex, bool active)
    {
        if (musicIndex < instance.musicNames.Count)
        {
            ChangeClipStatus(instance.musicNames[musicIndex], active);
        }
    }

    /// <summary>
    /// The playing track is replaced only when musicName equals the AudioClip's own name, so this
    /// works only where a musicNames entry matches its clip's asset name.
    /// </summary>
    public static void ChangeClipStatus(string musicName, bool active)
    {
        // Set the new Clip-Status
        PlayerPrefs.SetInt(instance.playerPrefsPlaylistIndex + musicName, active ? 1 : 0);

        // If the current Clip is switched off, then play a new one
        if (!active && ActualPlayedClip != null && musicName == ActualPlayedClip.name)
        {
            instance.GetNewClip();
        }
    }

    public static bool GetClipStatus(int musicIndex)
    {
        // Indices at or past the end of the list report off.
        return musicIndex < instance.musicNames.Count ? GetClipStatus(instance.musicNames[musicIndex]) : false;
    }

    public static bool GetClipStatus(string musicName)
    {
        return PlayerPrefs.GetInt(instance.playerPrefsPlaylistIndex + musicName, 1) == 1;
    }
}
