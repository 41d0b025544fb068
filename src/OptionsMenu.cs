using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Options scene: the sound effects and music toggles, saved with SaveSystem.SaveDataOptions.
/// </summary>
public class OptionsMenu : MonoBehaviour
{
    public static bool sfxVolumeOn = true;
    public static bool musicVolumeOn = true;

    public AudioMixerGroup audioMixerSFX;

    bool playMusic = true;

    void Start()
    {
        ApplySfx();
    }

    void Update()
    {
        // Done on the first Update rather than in Start, as MusicManager sets staticThis in its own
        // Start.
        if (playMusic)
        {
            playMusic = false;
            MusicManager.staticThis.PlayMusic(MusicManager.MUSIC_TRACK.MENU, true, false);
        }
    }

    /// <summary>
    /// 0 dB is full volume and -80 dB is silent, the same values LoadDataOptions sets.
    /// </summary>
    void ApplySfx()
    {
        audioMixerSFX.audioMixer.SetFloat("SfxVolume", sfxVolumeOn ? 0.0f : -80.0f);
    }

    public void ToggleSfx()
    {
        sfxVolumeOn = !sfxVolumeOn;
        Debug.Log(" ToggleSfx " + sfxVolumeOn);
        ApplySfx();
        SaveSystem.SaveDataOptions();
    }

    public void ToggleMusic()
    {
        musicVolumeOn = !musicVolumeOn;
        Debug.Log(" ToggleMusic " + musicVolumeOn);
        // PlayMusic checks musicVolumeOn, so the flag is flipped before the music starts.
        if (musicVolumeOn)
        {
            MusicManager.staticThis.PlayMusic(MusicManager.MUSIC_TRACK.MENU, true, false);
        }
        else
        {
            MusicManager.staticThis.StopMusic();
        }
        SaveSystem.SaveDataOptions();
    }
}
