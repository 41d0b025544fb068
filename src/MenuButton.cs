using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuButton : MonoBehaviour
{
    public int levelIndex = -1;

    bool wasSelected;

    public Image levelStarPrefab;
    public Image levelStarImage;

    // on a button happened too quickly, don't play this sound
    float activeTime;
    /// <summary>
    /// A fixed 1/60 s step instead of Time.deltaTime, so the timer still advances when timeScale is
    /// 0. The 0.15 s threshold is about nine frames, whatever the frame rate.
    /// </summary>
    const float deltaTimeNoSCALE = 0.01667f;
    public static float soundTimeMin = 0.15f;

    public bool isBackButton;

    // Start is called before the first frame update
    void Start()
    {
        if (levelStarPrefab != null)
        {
            // spawn level star image
            levelStarImage = Instantiate(levelStarPrefab, transform);
        }
    }

    /// <summary>
    /// Sounds stay muted for the first frames after this button starts updating, so buttons that
    /// are selected automatically stay silent.
    /// </summary>
    public void ButtonClicked()
    {
        if (activeTime > soundTimeMin)
            SoundManager.staticThis.PlaySound(SoundManager.staticThis.buttonClick);
    }

    public void BackClicked()
    {
        if (activeTime > soundTimeMin)
            SoundManager.staticThis.PlaySound(SoundManager.staticThis.goBack);
    }

    public void ButtonSelected()
    {
        if (activeTime > soundTimeMin)
            SoundManager.staticThis.PlaySound(SoundManager.staticThis.buttonHover);
    }

    public void ButtonToggled(bool value)
    {
        if (activeTime > soundTimeMin)
        {
            if (value)
                SoundManager.staticThis.PlaySound(SoundManager.staticThis.toggleOn);
            else
                SoundManager.staticThis.PlaySound(SoundManager.staticThis.toggleOff);
        }
    }

    // Update is called once per frame
    void Update()
    {
        activeTime += deltaTimeNoSCALE;

        // check if i am selected
        if (EventSystem.current.currentSelectedGameObject == gameObject && !wasSelected)
        {
            ButtonSelected();
        }

        // check if i am the back button
        if(isBackButton)
        {
            if (Input.GetButtonDown("Cancel") || Input.GetButtonDown("BackButton"))
            {
                // Cancel or BackButton runs this button's onClick listeners, the same as a click.
                // Both input names must exist in the Input Manager.
                GetComponent<Button>().onClick.Invoke();
            }
        }

        // Set last, so the next frame compares against this frame's selection.
        wasSelected = EventSystem.current.currentSelectedGameObject == gameObject;
    }
}
