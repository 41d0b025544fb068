/*
 * Holds the game's saved progress in static fields shared by all scenes, and loads options and
 * save data when the main menu starts. IncreaseCurrentLevel runs when a level is finished: it
 * records full collection, unlocks up to two follow-on levels from the unlock tables, advances the
 * current and highest-reached indexes, and saves. The component itself starts menu music once and
 * opens the options or credits scenes from its buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class MainMenu : MonoBehaviour
{
    bool playMusic = true;

    public AudioMixerGroup audioMixerSFX;
    public AudioMixerGroup audioMixerMusic;

    // const values, NEVER change these
    public const int maxLevelTotal = 16;

    // save progress variables
    public static bool didStory = false;
    public static int currentLevelIndex = 0;
    public static int maxLevelReached = 0;
    /// <summary>
    /// Both arrays hold 30 flags indexed by level, more than the 16 levels counted by
    /// maxLevelTotal.
    /// </summary>
    public static bool[] levelsUnlocked = new bool[30];
    public static bool[] gotAllObjectsList = new bool[30];

    // backwards compatibility, not currently used
    public static int versionNum = 1;
    public static int currentLevel = 0;

    // unlocks the next levels
    public static int[] unlockNextLevel1 = new int[] { 1, 2, 3, -1, 5, 6, 7, -1, 9, 10, 11, -1, 13, 14, 15, 16, -1, -1, -1, -1, -1, -1, -1 };
    public static int[] unlockNextLevel2 = new int[] { -1, 4, -1, -1, 8, -1, -1, -1, 12, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

    /// <summary>
    /// Replaces both flag arrays with all-false ones and leaves the level indexes as they were.
    /// </summary>
    public static void ResetMe()
    {
        // set save data variables
        gotAllObjectsList = new bool[30];
        levelsUnlocked = new bool[30];

        Debug.Log(" main menu ResetMe, obj list: " + gotAllObjectsList);
    }

    public static void UnlockAll()
    {
        for(int i = 0; i < levelsUnlocked.Length; i++)
        {
            levelsUnlocked[i] = true;
        }
    }

    public static void IncreaseCurrentLevel()
    {
        // The steps run in the order record, unlock, advance, save, so the save includes the new
        // unlocks. The index stops at 16, and maxLevelReached only rises by one when the index
        // passes it.
        Debug.Log(" IncreaseCurrentLevel new max " + maxLevelReached);

        // record completion if acquired all objects
        if (CollectibleCountHUD.staticThis != null)
        {
            // Full collection is recorded only when a CollectibleCountHUD exists in the scene.
            if (CollectibleCountHUD.staticThis.FoundAll())
            {
                gotAllObjectsList[currentLevelIndex] = true;
            }
        }

        // unlocks for the level one was on
        if (LevelManager.staticThis != null)
        {
            Debug.Log(" UNLOCK, current level index: " + currentLevelIndex);
            Debug.Log(" UNLOCK series 1, new level to unlock is: " + unlockNextLevel1[currentLevelIndex]);
            // Unlocks need a LevelManager and an entry above zero.
            if (unlockNextLevel1[currentLevelIndex] > 0)
            {
                levelsUnlocked[unlockNextLevel1[currentLevelIndex]] = true;
            }
            Debug.Log(" UNLOCK series 2, new level to unlock is: " + unlockNextLevel2[currentLevelIndex]);
            if (unlockNextLevel2[currentLevelIndex] > 0)
            {
                levelsUnlocked[unlockNextLevel2[currentLevelIndex]] = true;
            }
        }

        // increase the level
        if (currentLevelIndex < maxLevelTotal) currentLevelIndex++;

        // check if player has progressed
        if (currentLevelIndex > maxLevelReached) maxLevelReached++;

        Debug.Log(" IncreaseCurrentLevel new maxB " + maxLevelReached);

        // now save progress
        SaveSystem.SaveDataPlayer();
    }

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(" Start " + this);

        // load options
        SaveSystem.LoadDataOptions(audioMixerSFX, audioMixerMusic);

        // load save data
        SaveSystem.LoadDataPlayer();
    }

    // Update is called once per frame
    void Update()
    {
        // Music is started once, on the first Update rather than in Start.
        if (playMusic)
        {
            playMusic = false;
            MusicManager.staticThis.PlayMusic(MusicManager.MUSIC_TRACK.MENU, true, false);
        }

        HudGroupObj.staticThis.SetMenuPos();

        PosterControls.CheckControllerType();
    }

    public void OptionsButton()
    {
        HudGroupObj.staticThis.PlaySound(HudGroupObj.AUDIO_CLIP_TYPE.UI_BUTTON_SELECT, 1f);
        SceneManager.LoadScene("optionsMenu");
    }

    public void CreditsButton()
    {
        HudGroupObj.staticThis.PlaySound(HudGroupObj.AUDIO_CLIP_TYPE.UI_BUTTON_SELECT, 1f);
        SceneManager.LoadScene("creditsScene");
    }
}
