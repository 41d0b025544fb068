/*
 * Loads a scene by name when a button fires. Before loading, it records the chosen level into
 * MainMenu's static progress fields through a MenuButton on the same object, then plays an
 * optional click sound.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class LoadSceneButton : MonoBehaviour
{
    public string sceneName;
    public AudioClip soundOnClick;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void LoadScene(string newName)
    {
        // Only buttons that carry a MenuButton with a levelIndex of zero or more change the
        // current level. Any other button just plays its sound and loads the scene.
        MenuButton scriptMenuButton = GetComponent<MenuButton>();
        if (scriptMenuButton != null)
        {
            if (scriptMenuButton.levelIndex > -1)
            {
                MainMenu.currentLevelIndex = scriptMenuButton.levelIndex;

                if (scriptMenuButton.levelIndex >= MainMenu.maxLevelReached)
                {
                    MainMenu.maxLevelReached = scriptMenuButton.levelIndex;
                }
            }
        }

        // play the sound
        if (SoundManager.staticThis != null && soundOnClick != null)
        {
            SoundManager.staticThis.PlaySound(soundOnClick);
        }

        SceneManager.LoadScene(newName);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
