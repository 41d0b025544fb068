/*
 * Drives the level select screen. At start it shows only the buttons for unlocked levels, plus
 * level 0, and caches their MenuButton components. On the first Update it starts menu music and
 * hides the stars on levels whose objects were not all collected. Each frame it then reads the UI
 * selection, lights the background image for the selected level's group of four and dims the rest.
 * Any exception is logged and rethrown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelSelectMenu : MonoBehaviour
{
    /// <summary>
    /// This half-transparent white dims the background images that are not selected.
    /// </summary>
    Color fadedColor = new Color(1,1,1,0.5f);

    public GameObject[] buttonList;

    /// <summary>
    /// Rebuilt in Start in step with buttonList, with null wherever a slot is empty or has no
    /// MenuButton.
    /// </summary>
    public MenuButton[] menuButtonList;
    public Image[] imageList;

    bool checkStars = true;
    bool playMusic = true;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(" LEVEL SELECT START, max level reached " + MainMenu.maxLevelReached + " button list length " + buttonList.Length);
        menuButtonList = new MenuButton[buttonList.Length];

        for (int i = 0; i < buttonList.Length; i++)
        {
            if (buttonList[i] != null)
            {
                // Level 0 stays visible even before any unlock is recorded, so a fresh save still
                // offers one button.
                if (MainMenu.levelsUnlocked[i] || i == 0)
                {
                    buttonList[i].gameObject.SetActive(true);
                }
                else
                {
                    buttonList[i].gameObject.SetActive(false);
                }

                menuButtonList[i] = buttonList[i].GetComponent<MenuButton>();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        try
        {
            PosterControls.CheckControllerType();

            // Music and the star check run only once, on the first Update, after the Start methods
            // of the loaded objects have run.
            if (playMusic)
            {
                playMusic = false;
                MusicManager.staticThis.PlayMusic(MusicManager.MUSIC_TRACK.MENU, true, false);
            }

            if (checkStars)
            {
                for (int i = 0; i < buttonList.Length; i++)
                {
                    // MenuButton.Start spawns each star visible; here the star is hidden for
                    // levels lacking all objects.
                    if (!MainMenu.gotAllObjectsList[i] && menuButtonList[i] != null && menuButtonList[i].levelStarImage != null) menuButtonList[i].levelStarImage.gameObject.SetActive(false);
                }

                checkStars = false;
            }

            if (EventSystem.current.currentSelectedGameObject != null)
            {
                MenuButton scriptMenuButton = EventSystem.current.currentSelectedGameObject.GetComponent<MenuButton>();

                if (scriptMenuButton != null)
                {
                    // update background
                    int whichImage = 4; // 4 is no image

                    if (scriptMenuButton.levelIndex == 0 || scriptMenuButton.levelIndex == 1 || scriptMenuButton.levelIndex == 2 || scriptMenuButton.levelIndex == 3)
                    {
                        whichImage = 0;
                    }
                    else if (scriptMenuButton.levelIndex == 4 || scriptMenuButton.levelIndex == 5 || scriptMenuButton.levelIndex == 6 || scriptMenuButton.levelIndex == 7)
                    {
                        whichImage = 1;
                    }
                    else if (scriptMenuButton.levelIndex == 8 || scriptMenuButton.levelIndex == 9 || scriptMenuButton.levelIndex == 10 || scriptMenuButton.levelIndex == 11)
                    {
                        whichImage = 2;
                    }
                    else if (scriptMenuButton.levelIndex == 12 || scriptMenuButton.levelIndex == 13 || scriptMenuButton.levelIndex == 14 || scriptMenuButton.levelIndex == 15)
                    {
                        whichImage = 3;
                    }

                    // With no group selected, every image is shown at full color. Otherwise all
                    // are dimmed and only the group's image is restored; for example, level 6
                    // lights image 1.
                    if (whichImage >= 4)
                    {
                        for (int i = 0; i < imageList.Length; i++)
                        {
                            imageList[i].color = Color.white;
                        }                       
                    }
                    else
                    {
                        for (int i = 0; i < imageList.Length; i++)
                        {
                            imageList[i].color = fadedColor;
                        }

                        imageList[whichImage].color = Color.white;
                    }              
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(" CRASH ON Level Select Menu, MESSAGE " + ex.Message);
            Debug.Log(" CRASH ON Level Select Menu, inner exception " + ex.InnerException);
            // and rethrow the exception so it will be seen in the debugger
            throw;
        }
    }
}
