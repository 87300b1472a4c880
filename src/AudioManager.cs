/*
 * Owns the game's volume settings and sound playback, built on the MasterAudio library, with
 * AudioMixer exposed parameters carrying the final levels. SFX and music volumes are kept on a 0
 * to 100 scale and saved to PlayerPrefs. They are mapped through an animation curve onto the
 * mixer's -80 to 0 decibel range. Awake loads the saved values and Start applies them. Sound
 * groups are played and stopped by name, and arena ambience follows camera pan and zoom. The
 * master level fades over about one second in MEC coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using FSG.Util.Helpers;
using MEC;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : FSGSingleton<AudioManager>
{
#region Constants
    public const int MIN_VALUE = 0;
    public const int MAX_VALUE = 100;
    public const string LOADING_MUSIC_PLAYLIST_NAME = "LoadingPlaylist";
    public const string MAIN_GAME_MUSIC_PLAYLIST_NAME = "MusicPlaylist";
    public const string BLADESMITH_MUSIC_PLAYLIST_NAME = "BladesmithPlaylist";
    public const string SMELTER_MUSIC_PLAYLIST_NAME = "SmelterPlaylist";
    public const string TAVERN_MUSIC_PLAYLIST_NAME = "TavernPlaylist";
    public const string CRAFTING_MINI_GAME_MUSIC_PLAYLIST_NAME = "CraftingMiniGamePlaylist";
    public const string TESTING_HUT_MUSIC_PLAYLIST_NAME = "TestingHutPlaylist";

    /// <summary>
    /// Mixer levels in decibels; -80 is the lowest level the code sets and 0 the highest.
    /// </summary>
    private const float MIXER_MIN_VALUE = -80.0f;
    private const float MIXER_MAX_VALUE = 0.0f;

    private const float PAN_VOLUME_WEIGHT_MIN_VALUE = 0.0f;
    private const float PAN_VOLUME_WEIGHT_MAX_VALUE = 5.0f;
    private const float ZOOM_VOLUME_WEIGHT_MIN_VALUE = 0.0f;
    private const float ZOOM_VOLUME_WEIGHT_MAX_VALUE = 5.0f;

    /// <summary>
    /// These names serve twice: as PlayerPrefs keys for the saved 0 to 100 values and as exposed
    /// parameter names on the mixer.
    /// </summary>
    private const string SFX_PARAMETER_NAME = "SFX";
    private const string MUSIC_PARAMETER_NAME = "Music";
    private const string MASTER_PARAMETER_NAME = "Master";

    private const string MAIN_BACKGROUND_BIRDS_SFX_GROUP_NAME = "MainBackgroundBirdsLoop";
    private const string ARENA_CROWD_SFX_GROUP_NAME = "ArenaCrowd";
#endregion

#region Audio Parameters
    public float SFXVolume { get; private set; }
    public float MusicVolume { get; private set; }
#endregion

#region Serialized Variables
    public AudioMixer AudioMixer;
    public AnimationCurve AudioCurve;
    public PlaylistController MusicPlaylistController;
#endregion

#region Public Variables
    /// <summary>
    /// Inspector weights from 0 to 5; SetBuildingAmbientVolume subtracts a 0 to 1 distance fraction
    /// from each.
    /// </summary>
    [Range(PAN_VOLUME_WEIGHT_MIN_VALUE, PAN_VOLUME_WEIGHT_MAX_VALUE)]
    public float BuildingAmbiencePanVolumeWeight;
    [Range(ZOOM_VOLUME_WEIGHT_MIN_VALUE, ZOOM_VOLUME_WEIGHT_MAX_VALUE)]
    public float BuildingAmbienceZoomVolumeWeight;
#endregion

#region Unity methods
    protected override void Awake()
    {
        base.Awake();

        this.CheckReferenceSet(AudioMixer);

        // Missing keys default to MAX_VALUE, so a first run starts at full volume.
        SFXVolume = PlayerPrefs.GetFloat(SFX_PARAMETER_NAME, MAX_VALUE);
        MusicVolume = PlayerPrefs.GetFloat(MUSIC_PARAMETER_NAME, MAX_VALUE);
    }

    private void Start()
    {
        // Passing the loaded values through the setters pushes them into the mixer and writes them
        // back to PlayerPrefs.
        SetSFXVolume(SFXVolume);
        SetMusicVolume(MusicVolume);
    }
#endregion

#region Public Functions
    public void PlaySFX(SoundNames name)
    {
        MasterAudio.PlaySound(name.ToString());
    }

    public void PlaySFXGroup(string soundGroup)
    {
        // Stops every playing instance of the group before playing it again, so repeated calls
        // restart the sound instead of adding to it.
        StopSFXGroup(soundGroup);
        MasterAudio.PlaySound(soundGroup);
    }

    public void PlayAmbienceAudio()
    {
        PlaySFXGroup(MAIN_BACKGROUND_BIRDS_SFX_GROUP_NAME);
        PlaySFX(SoundNames.ArenaAmbience);
        PlaySFXGroup(ARENA_CROWD_SFX_GROUP_NAME);
    }

    public void StopSFX(SoundNames name)
    {
        MasterAudio.StopAllOfSound(name.ToString());
    }

    public void StopSFXGroup(string soundGroup)
    {
        MasterAudio.StopAllOfSound(soundGroup);
    }

    public void StopAmbienceAudio()
    {
        StopSFXGroup(MAIN_BACKGROUND_BIRDS_SFX_GROUP_NAME);
        StopSFX(SoundNames.ArenaAmbience);
        StopSFXGroup(ARENA_CROWD_SFX_GROUP_NAME);
    }

    public void FadeOut(bool state)
    {
        // true fades the master level down to -80 dB and false brings it back up to 0 dB; each
        // call starts a new coroutine.
        if( state )
	    {
            Timing.RunCoroutine(FadeOut());
	    }
        else
	    {
            Timing.RunCoroutine(FadeIn());
	    }
    }

    // Switch between Game playlist & Crafting Game playlist, and vice versa
    internal void PlayMusic(string playlistName)
    {
        MusicPlaylistController.StartPlaylist(playlistName);
    }

    public void ToggleAllMusic(bool state)
    {
        PlaylistController[] playlist = GameObject.FindObjectsOfType<PlaylistController>();
        for (int i = 0; i < playlist.Length; i++)
        {
            if (state)
            {
                // With no current clip the name stays empty, and the controller is asked whether
                // that empty name is playing.
                string clipName = string.Empty;
                if (playlist[i].CurrentPlaylistClip != null)
                {
                    clipName = playlist[i].CurrentPlaylistClip.name;
                }
                // Only controllers not already playing their current clip are restarted, so
                // running music is not cut off.
                if (!playlist[i].IsSongPlaying(clipName))
                {
                    playlist[i].RestartPlaylist();
                }
            }
            else
            {
                playlist[i].StopPlaylist();
            }
        }
    }

    public void SetSFXVolume(float value)
    {
        SFXVolume = value;

        PlayerPrefs.SetFloat(SFX_PARAMETER_NAME, value);

        // InverseLerp turns 0 to 100 into a clamped 0 to 1, the curve reshapes it, and Lerp maps
        // it to -80 to 0 dB; with a straight-line curve, 50 gives 0.5 and then -40 dB.
        var time = Mathf.InverseLerp(MIN_VALUE, MAX_VALUE, value);
        var volume = Mathf.Lerp(MIXER_MIN_VALUE, MIXER_MAX_VALUE, AudioCurve.Evaluate(time));

        AudioMixer.SetFloat(SFX_PARAMETER_NAME, volume);
    }

    public void SetMusicVolume(float value)
    {
        MusicVolume = value;

        PlayerPrefs.SetFloat(MUSIC_PARAMETER_NAME, value);

        var time = Mathf.InverseLerp(MIN_VALUE, MAX_VALUE, value);
        var volume = Mathf.Lerp(MIXER_MIN_VALUE, MIXER_MAX_VALUE, AudioCurve.Evaluate(time));

        AudioMixer.SetFloat(MUSIC_PARAMETER_NAME, volume);
    }

    public void SetSFXGroupVolume(string soundGroup, float volume)
    {
        MasterAudio.SetGroupVolume(soundGroup, volume);
    }

    public void SetBuildingAmbientVolume(float panDistance, float minPanDistance, float maxPanDistance, float currentZoom, float minZoom, float maxZoom)
    {
        // Each distance becomes a 0 to 1 fraction of its range and is subtracted from its weight;
        // with weight 1 and a pan halfway across its range, volPan is 0.5.
        var volPan = BuildingAmbiencePanVolumeWeight - ((panDistance - minPanDistance) / (maxPanDistance - minPanDistance));
        var volZoom = BuildingAmbienceZoomVolumeWeight - ((currentZoom - minZoom) / (maxZoom - minZoom));

        // The two parts are averaged; if zoom weight 1 at minimum zoom gives 1, the result is (0.5
        // + 1) / 2 = 0.75.
        var volResult = (volPan + volZoom) / 2.0f;

        SetSFXGroupVolume(SoundNames.ArenaAmbience.ToString(), volResult);
        SetSFXGroupVolume(ARENA_CROWD_SFX_GROUP_NAME, volResult);

    }
#endregion

#region MEC Coroutines
    IEnumerator<float> FadeOut()
	{
        float startValue = 0.0f;
        // The start level is read from the mixer once, so the fade begins from wherever the master
        // level stands.
        AudioMixer.GetFloat(MASTER_PARAMETER_NAME, out startValue);

        float elapsedTimeFading = 0;
        // Ends once at least one second of frame time has passed; Lerp clamps its factor, so the
        // last frame lands exactly on the target.
        while (elapsedTimeFading < 1) {
            elapsedTimeFading += Time.deltaTime;

            // Linearly interpolate between the start and end values
            float volume = Mathf.Lerp(startValue, MIXER_MIN_VALUE, elapsedTimeFading); 
            AudioMixer.SetFloat(MASTER_PARAMETER_NAME, volume);
            yield return Timing.WaitForOneFrame;                          // Keep going until we are finished
        }
	}

	IEnumerator<float> FadeIn()
	{
        float startValue = 0.0f;
        AudioMixer.GetFloat(MASTER_PARAMETER_NAME, out startValue);

        float elapsedTimeFading = 0;
        while (elapsedTimeFading < 1) {
            elapsedTimeFading += Time.deltaTime;

            // Linearly interpolate between the start and end values
            float volume = Mathf.Lerp(startValue, MIXER_MAX_VALUE, elapsedTimeFading); 
            AudioMixer.SetFloat(MASTER_PARAMETER_NAME, volume);

            yield return Timing.WaitForOneFrame;                          // Keep going until we are finished
        }
	}
#endregion
 }
