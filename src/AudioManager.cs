/*
 * Persistent singleton that plays music with fades and sound effects, and stores the music and
 * sound volumes in PlayerPrefs. Each FadeInMusic call adds its own AudioSource with a target
 * volume and returns an id that the other fade methods use. Every frame, Update moves each source
 * toward its target and destroys sources that have faded out. Sound effects share one source
 * through PlayOneShot, with an optional callback after the clip or a delay before playing. Volume
 * changes rescale live sources, a volume of zero disables them, and Awake of the first instance
 * must run before any static call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private class AudioManagerSource
    {
        /// <summary>
        /// Comes from the newId counter, so ids rise by one per FadeInMusic call and are not reused
        /// while the manager lives.
        /// </summary>
        public int Id;
        public AudioSource Source;
        public float VolumeValue; // Volume, which the Source should have
        public bool DestroyAfterFading; // if true, then the AudioSource will be destroyed
    }

    private class SoundClipEvent
    {
        public AudioClip Clip;
        public EventDelegate ClipEvent;
        /// <summary>
        /// Starts at the clip length and counts down in Update; the callback fires once it reaches
        /// zero.
        /// </summary>
        public float Timer;
    }

    public static AudioManager Instance;
    /// <summary>
    /// Seconds a fade from zero to the full music volume takes, since ChangeFadeVolume moves by
    /// deltaTime / FadeTime × volumeMusic per frame. At zero or below, the target is applied at
    /// once. AudioPlaylistManager also starts the next track this long before the current one ends.
    /// </summary>
    public float FadeTime;

    [SerializeField] private string playerPrefsSaveIndexMusic;
    [SerializeField] private string playerPrefsSaveIndexSound;

    private List<AudioSource> ambientAudioSources;

    private static bool musicActive;
    private static bool soundActive;
    private static float volumeMusic;
    private static float volumeSound;
    /// <summary>
    /// Set true in Awake; every PlaySound overload returns without playing while it is false.
    /// </summary>
    private static bool inFocus;

    private List<AudioManagerSource> audioManagerSources;
    private List<SoundClipEvent> soundClipEvents;
    private AudioSource soundSource;

    private int newId;

    public static List<AudioSource> AmbientAudioSources
    {
        get
        {
            return Instance.ambientAudioSources;
        }
        // Assigning a non-empty list re-applies the current sound setting. The volume ratio is 1,
        // so levels stay the same, but each source is enabled, or disabled when sound is off. The
        // empty list assigned in Awake skips this step.
        set
        {
            Instance.ambientAudioSources = value;
            if (Instance.ambientAudioSources.Count > 0)
            {
                ChangeSoundVolume(soundActive ? volumeSound : 0f);
            }
        }
    }

    public static void HandleAmbientAudioSources()
    {
    }
    /// <summary>
    /// The new looping source is added to the manager's own GameObject, starts silent and playing,
    /// and fades up in ChangeFadeVolume. Target example: volumeMusic 0.8 and volumeModification 0.5
    /// give 0.4; with music off the target is 0.
    /// </summary>
    public static int FadeInMusic(AudioClip audioClip, float volumeModification = 1f)
    {
        AudioSource newAudioSource = (AudioSource)Instance.gameObject.AddComponent(typeof(AudioSource));
        newAudioSource.clip = audioClip;
        newAudioSource.loop = true;
        newAudioSource.volume = 0f;
        newAudioSource.Play();

        AudioManagerSource newSource = new AudioManagerSource()
        {
            Id = Instance.newId,
            Source = newAudioSource,
            VolumeValue = musicActive ? volumeModification * volumeMusic : 0f,
            DestroyAfterFading = false,
        };
        Instance.audioManagerSources.Add(newSource);
        Instance.newId++;
        return newSource.Id;
    }

    /// <summary>
    /// An unknown id does nothing. The source is not removed here; ChangeFadeVolume destroys it
    /// once its volume has fallen to the target of zero.
    /// </summary>
    public static void FadeOutMusic(int id)
    {
        int sourceIndex = Instance.audioManagerSources.FindIndex(obj => obj.Id == id);
        if (sourceIndex >= 0 && sourceIndex < Instance.audioManagerSources.Count)
        {
            Instance.audioManagerSources[sourceIndex].DestroyAfterFading = true;
            Instance.audioManagerSources[sourceIndex].VolumeValue = 0f;
        }
    }

    /// <summary>
    /// Both fades then run in the same frames, so the old track fades out while the new one fades
    /// in.
    /// </summary>
    public static int CrossFadeMusic(AudioClip audioClip, int id, float volumeModification = 1f)
    {
        FadeOutMusic(id);
        return FadeInMusic(audioClip, volumeModification);
    }

    /// <summary>
    /// Only the target changes here; the audible change happens gradually in ChangeFadeVolume.
    /// </summary>
    public static void FadeMusic(int id, float volumeModification)
    {
        int sourceIndex = Instance.audioManagerSources.FindIndex(obj => obj.Id == id);
        if (sourceIndex >= 0 && sourceIndex < Instance.audioManagerSources.Count)
        {
            Instance.audioManagerSources[sourceIndex].VolumeValue = volumeModification * volumeMusic;
        }
    }

    /// <summary>
    /// Scales every music source by the ratio of the new volume to the old one: going from 0.5 to
    /// 1.0 doubles both targets and current levels. At zero the sources are disabled and
    /// volumeMusic keeps its old value, so a later non-zero call scales from there. The value is
    /// saved to PlayerPrefs in both cases.
    /// </summary>
    public static void ChangeMusicVolume(float newVolume)
    {
        if (newVolume > 0)
        {
            musicActive = true;
            // An old volume of 0 would mean dividing by zero, so the ratio falls back to 1.
            float change = volumeMusic > 0 ? newVolume / volumeMusic : 1f;
            foreach (AudioManagerSource audioManagerSource in Instance.audioManagerSources)
            {
                audioManagerSource.Source.enabled = true;
                audioManagerSource.VolumeValue *= change;
                audioManagerSource.Source.volume *= change;
            }
            volumeMusic = newVolume;
        }
        else
        {
            musicActive = false;
            foreach (AudioManagerSource audioManagerSource in Instance.audioManagerSources)
            {
                audioManagerSource.Source.enabled = false;
            }
        }

        PlayerPrefs.SetFloat(Instance.playerPrefsSaveIndexMusic, newVolume);
    }

    /// <summary>
    /// Works like ChangeMusicVolume. Ambient sources are scaled by the ratio and destroyed entries
    /// are skipped. The shared one-shot source is only enabled or disabled, because PlaySound reads
    /// volumeSound at the moment it plays.
    /// </summary>
    public static void ChangeSoundVolume(float newVolume)
    {
        if (newVolume > 0)
        {
            soundActive = true;
            Instance.soundSource.enabled = true;
            float change = volumeSound > 0 ? newVolume / volumeSound : 1f;
            foreach (AudioSource audioSource in AmbientAudioSources)
            {
                if (audioSource != null)
                {
                    audioSource.enabled = true;
                    audioSource.volume *= change;
                }
            }
            volumeSound = newVolume;
        }
        else
        {
            soundActive = false;
            Instance.soundSource.enabled = false;
            foreach (AudioSource audioSource in AmbientAudioSources)
            {
                if (audioSource != null)
                {
                    audioSource.enabled = false;
                }
            }
        }
        PlayerPrefs.SetFloat(Instance.playerPrefsSaveIndexSound, newVolume);
        HandleAmbientAudioSources();
    }

    /// <summary>
    /// Reports 0 while music is off, even though volumeMusic still holds the last level.
    /// </summary>
    public static float GetMusicVolume()
    {
        return musicActive ? volumeMusic : 0f;
    }

    public static float GetSoundVolume()
    {
        return soundActive ? volumeSound : 0f;
    }

    public static void PlaySound(AudioClip audioClip, float volumeModificator = 1f)
    {
        if (soundActive && inFocus)
        {
            Instance.soundSource.PlayOneShot(audioClip, volumeModificator * volumeSound);
        }
    }

    /// <summary>
    /// The callback is queued even when sound is off, so it still fires after the clip's length;
    /// only lost focus skips both the sound and the callback.
    /// </summary>
    public static void PlaySound(AudioClip audioClip, EventDelegate eventAfterPlaying, float volumeModificator = 1f)
    {
        if (!inFocus)
        {
            return;
        }

        SoundClipEvent newEvent = new SoundClipEvent()
        {
            Clip = audioClip,
            ClipEvent = eventAfterPlaying,
            Timer = audioClip.length,
        };
        Instance.soundClipEvents.Add(newEvent);

        if (soundActive)
        {
            Instance.soundSource.PlayOneShot(audioClip, volumeModificator * volumeSound);
        }
    }

    /// <summary>
    /// Sound and focus are checked only when the request is made; the coroutine plays after the
    /// delay without checking again.
    /// </summary>
    public static void PlaySound(AudioClip audioClip, float delay, float volumeModificator)
    {
        if (soundActive && inFocus)
        {
            Instance.StartCoroutine(Instance.PlaySoundAfterTime(audioClip, delay, volumeModificator));
        }
    }

    /// <summary>
    /// The first instance becomes Instance, survives scene loads and builds all lists before
    /// loading the settings, which need soundSource. Any later copy only removes ambient entries
    /// that Unity reports as destroyed, then destroys its own GameObject.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            inFocus = true;
            DontDestroyOnLoad(this.gameObject);
            soundSource = (AudioSource)Instance.gameObject.AddComponent(typeof(AudioSource));
            soundClipEvents = new List<SoundClipEvent>();
            audioManagerSources = new List<AudioManagerSource>();
            AmbientAudioSources = new List<AudioSource>();

            LoadAudioSettings();
        }
        else
        {
            for (int i = AmbientAudioSources.Count - 1; i >= 0; i--)
            {
                if (AmbientAudioSources[i] == null)
                {
                    AmbientAudioSources.RemoveAt(i);
                }
            }
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Stored values default to 1. Passing them to the Change methods gives a ratio of 1, so levels
    /// stay the same, but the active flags and enabled states get set and the values are written
    /// back.
    /// </summary>
    private void LoadAudioSettings()
    {
        volumeMusic = PlayerPrefs.GetFloat(playerPrefsSaveIndexMusic, 1f);
        volumeSound = PlayerPrefs.GetFloat(playerPrefsSaveIndexSound, 1f);

        ChangeMusicVolume(volumeMusic);
        ChangeSoundVolume(volumeSound);
    }

    private void Update()
    {
        // In each frame, callbacks are handled before fades.
        HandleSoundClipEvents();
        ChangeFadeVolume();
    }

    private void HandleSoundClipEvents()
    {
        for (int i = 0; i < soundClipEvents.Count; i++)
        {
            soundClipEvents[i].Timer -= Time.deltaTime;
            if (soundClipEvents[i].Timer <= 0f)
            {
                // EventDelegate.Execute takes a list, so the single delegate is wrapped in one;
                // clearing it afterwards keeps it from firing again.
                List<EventDelegate> list = new List<EventDelegate>() { soundClipEvents[i].ClipEvent };
                EventDelegate.Execute(list);
                soundClipEvents[i].ClipEvent.Clear();
                soundClipEvents.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Moves each music source toward its target and clamps it when it overshoots. Example:
    /// FadeTime 2, volumeMusic 1 and 60 frames per second give about 0.0083 per frame, so rising
    /// from 0 to 0.5 takes about one second. A source marked DestroyAfterFading is destroyed and
    /// dropped once it has come down to its target.
    /// </summary>
    private void ChangeFadeVolume()
    {
        for (int i = 0; i < audioManagerSources.Count; i++)
        {
            if (audioManagerSources[i].Source.volume < audioManagerSources[i].VolumeValue)
            {
                audioManagerSources[i].Source.volume += (Time.deltaTime * 1f / FadeTime) * volumeMusic;
                if (audioManagerSources[i].Source.volume >= audioManagerSources[i].VolumeValue || FadeTime <= 0f)
                {
                    audioManagerSources[i].Source.volume = audioManagerSources[i].VolumeValue;
                }
            }
            else if (audioManagerSources[i].Source.volume > audioManagerSources[i].VolumeValue)
            {
                audioManagerSources[i].Source.volume -= (Time.deltaTime * 1f / FadeTime) * volumeMusic;
                if (audioManagerSources[i].Source.volume <= audioManagerSources[i].VolumeValue || FadeTime <= 0f)
                {
                    audioManagerSources[i].Source.volume = audioManagerSources[i].VolumeValue;
                    if (audioManagerSources[i].DestroyAfterFading)
                    {
                        Destroy(audioManagerSources[i].Source);
                        audioManagerSources.RemoveAt(i);
                    }
                }
            }
        }
    }

    private IEnumerator PlaySoundAfterTime(AudioClip audioClip, float delay, float volumeModificator = 1f)
    {
        yield return new WaitForSeconds(delay);
        soundSource.PlayOneShot(audioClip, volumeModificator * volumeSound);
    }
}
