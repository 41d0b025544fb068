/*
 * Plays background music through one AudioSource. It can switch tracks instantly, fade a new track
 * in from silence, or fade the current track out before fading the next one in. PlayMusic chooses
 * the clip and the starting state, and Update advances a small state machine that moves the volume
 * by fadeSpeed per second. The instance registers itself as staticThis in Start, so calls from
 * other scripts depend on that having run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour
{
    AudioSource audioSourceMusic;

    /// <summary>
    /// Track values double as indexes into musicClips. NONE is set to 500, well above the other
    /// values.
    /// </summary>
    public enum MUSIC_TRACK { MENU, ISABELLA, OAKLEY, TAYLOR, LONDON, BOSS, TAYLOR_8BIT, ENDING, NONE = 500}
    MUSIC_TRACK currentMusicType = MUSIC_TRACK.NONE;
    AudioClip nextClip;
    float fadeSpeed = 1f;

    public AudioClip[] musicClips;

    enum STATES { FADE_IN, ACTIVE, FADE_OUT, FADE_OUT_NEXT};
    float currentStateTime;
    STATES currentState; 

    public static MusicManager staticThis;
    static float VO_volume = 0.4f;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(" Start " + this);

        staticThis = this;

        audioSourceMusic = GetComponent<AudioSource>();
    }

    public void StopMusic()
    {
        currentMusicType = MUSIC_TRACK.NONE;
        audioSourceMusic.Stop();
    }

    void SetState(STATES newState)
    {
        currentState = newState;
        currentStateTime = 0f;
    }

    public void FadeOutMusic()
    {
        SetState(STATES.FADE_OUT);
    }

    public void VoiceOverVolume(bool isLow)
    {
        if (isLow)
        {
            audioSourceMusic.volume = VO_volume;
        }
        else
        {
            audioSourceMusic.volume = 1;
        }
    }

    public void PlayMusic(MUSIC_TRACK musicType, bool fadeIn = true, bool fadeOut = false)
    {
        Debug.Log("PlayMusic " + musicType + " clips " + musicClips.Length + " fade in " + fadeIn + " fade out " + fadeOut);

        // dont play music if the option is turned off
        if (musicType != MUSIC_TRACK.NONE && currentMusicType != musicType && (int)musicType < musicClips.Length && musicClips[(int)musicType] != null && OptionsMenu.musicVolumeOn)
        {
            // dont let the next playmusic statement reset since this is already playing new track
            currentMusicType = musicType;

            nextClip = musicClips[(int)musicType];
            
            if(fadeOut)
            {
                // The fade-out path only queues nextClip here; Update swaps it in once the volume
                // reaches zero.
                SetState(STATES.FADE_OUT_NEXT);
            }
            else
            {
                if (fadeIn)
                {
                    audioSourceMusic.Stop();
                    audioSourceMusic.clip = musicClips[(int)musicType];
                    audioSourceMusic.Play();
                    // Volume is zeroed after Play so FADE_IN can ramp it from silence, reaching 1
                    // after one second at fadeSpeed 1.
                    audioSourceMusic.volume = 0;

                    SetState(STATES.FADE_IN);
                }
                else
                {
                    // Without a fade the new track plays at full volume at once, ending any fade
                    // in progress.
                    audioSourceMusic.Stop();
                    audioSourceMusic.clip = musicClips[(int)musicType];
                    audioSourceMusic.Play();
                    audioSourceMusic.volume = 1;

                    SetState(STATES.ACTIVE);
                }
            }
        }
    }

    public void PlayMusicCurrent()
    {
        // Restarts the remembered track from its start without changing volume or fade state.
        // After StopMusic the type is NONE, which runs only if musicClips is that long.
        MUSIC_TRACK type = currentMusicType;

        if ((int)type < musicClips.Length && musicClips[(int)type] != null && OptionsMenu.musicVolumeOn)
        {  
            {
                audioSourceMusic.Stop();
                audioSourceMusic.clip = musicClips[(int)type];
                audioSourceMusic.Play();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        currentStateTime += Time.deltaTime;
        switch (currentState)
        {
            case STATES.FADE_IN:

                audioSourceMusic.volume += fadeSpeed * Time.deltaTime;

                if(audioSourceMusic.volume >= 1)
                {
                    audioSourceMusic.volume = 1;
                    SetState(STATES.ACTIVE);
                }

                break;

            // FadeOutMusic leaves the clip playing silently in ACTIVE and keeps currentMusicType,
            // so a later PlayMusic for the same track is ignored.
            case STATES.FADE_OUT:

                audioSourceMusic.volume -= fadeSpeed * Time.deltaTime;

                if (audioSourceMusic.volume <= 0)
                {
                    audioSourceMusic.volume = 0;
                    SetState(STATES.ACTIVE);
                }

                break;

            case STATES.FADE_OUT_NEXT:

                audioSourceMusic.volume -= fadeSpeed * Time.deltaTime;

                // Once the volume reaches zero, the queued clip replaces the current one and is
                // faded back in.
                if (audioSourceMusic.volume <= 0)
                {
                    audioSourceMusic.Stop();
                    audioSourceMusic.clip = nextClip;
                    audioSourceMusic.Play();
                    audioSourceMusic.volume = 0;

                    SetState(STATES.FADE_IN);
                }

                break;
        }
    }
}
