/*
 * Credits screen that starts the ending track and offers buttons back to the options or main menu
 * scenes, each playing a UI select sound first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsScene : MonoBehaviour
{
    bool playMusic = true;    
    private void Start()
    {
        TurnOn();
    }
    public void TurnOn()
    {
        playMusic = true;
    }

    public void GotoOptionsMenu()
    {
        HudGroupObj.staticThis.PlaySound(HudGroupObj.AUDIO_CLIP_TYPE.UI_BUTTON_SELECT);
        SceneManager.LoadScene("optionsMenu");
    }
    public void GotoMainMenu()
    {
        HudGroupObj.staticThis.PlaySound(HudGroupObj.AUDIO_CLIP_TYPE.UI_BUTTON_SELECT);
        SceneManager.LoadScene("MainMenu");
    }
    private void Update()
    {
        // The flag defers the music request to the next Update and clears itself, so each TurnOn
        // requests the track once.
        if (playMusic)
        {
            playMusic = false;

            MusicManager.staticThis.PlayMusic(MusicManager.MUSIC_TRACK.ENDING, true, false);
        }
    }
}
