/*
 * Shows a localized wrap-up sequence one page at a time, with optional voice-over per page, then
 * hands control to the level manager. TurnOn runs Init once to build the page and clip arrays from
 * endTextLoc's term, activates the object and enters FADE_IN. Update then drives FADE_IN, TEXT,
 * FADE_OUT and DONE. storyIndex and the two parallel arrays are shared by SetState, Update and
 * PlayVO, and a null page marks the end of the sequence.
 */
using I2.Loc;
using UnityEngine;
using TMPro;


public class CharacterWrapUp : MonoBehaviour
{
    /// <summary>
    /// Length of both page arrays and the number of numbered terms probed, so no more than this
    /// many pages can load.
    /// </summary>
    public int storyIndexMax = 20;
    public TextMeshProUGUI textObj;
    public GameObject nextArrow;
    public LocalizedString endTextLoc;

    float currentStateTime;
    float fadeInTime = 1.0f;

    public bool endGame;
    enum STATES
    {
        FADE_IN,
        TEXT,
        FADE_OUT,
        DONE
    }
    STATES currentState;

    int storyIndex;
    string[] textList;
    bool didInit;
    public AudioSource audioSource;
    public AudioClip[] audioClips;

    public GameObject fadeInUI;
    public GameObject fadeOutUI;

    /// <summary>
    /// The body runs only once per component. If the term has a dash after position 0, everything
    /// after the first dash is replaced by 1 through storyIndexMax: "Ending-1" gives the prefix
    /// "Ending-" and probes "Ending-1" to "Ending-20", loading matching clips from Resources under
    /// "VO/". Otherwise the single term becomes page 0.
    /// </summary>
    void Init()
    {
        if(!didInit)
        {
            audioSource = GetComponent<AudioSource>();
            string locString = endTextLoc.mTerm;
            int dashIndex = locString.IndexOf("-", 0, 
                locString.Length);

            // Slots left unfilled stay null, and Update treats the first null slot as the end of
            // the pages.
            textList = new string[storyIndexMax];
            audioClips = new AudioClip[storyIndexMax];

            string termPrefix = locString;

            Debug.Log("termPrefix " + termPrefix + " last " + dashIndex);
            if (dashIndex > 0)
            {
                // trim this
                termPrefix = locString.Remove(dashIndex + 1);

                int j = 0;

                Debug.Log("get loc none " + 
                    LocalizationManager.GetTranslation(locString));

                for(int i = 0; i < storyIndexMax; i++)
                {
                    string translatedLoc = LocalizationManager.GetTranslation(termPrefix + (i + 1));
                    Debug.Log("get loc index " + (i + 1) + " " + translatedLoc);

                    // j only advances on a non-empty translation, so pages are packed from index 0
                    // with no gaps and each clip keeps its page's index.
                    if (translatedLoc != "")
                    {
                        textList[j] = translatedLoc;
                        audioClips[j] = Resources.Load<AudioClip>("VO/" + termPrefix + (i + 1));                        
                        j++;
                    }
                }
            }
            else
            {
                textList[0] = LocalizationManager.GetTranslation(locString);
                audioClips[0] = Resources.Load<AudioClip>("VO/" + locString);
            }

            nextArrow.SetActive(false);
            didInit = true;
        }
    }
    /// <summary>
    /// Resets the state timer. FADE_IN stops every AudioSource not on a MusicManager object, fades
    /// the music and shows page 0 without voice. TEXT shows page 0 again and starts its voice-over.
    /// </summary>
    void SetState(STATES newState)
    {
        currentState = newState;
        currentStateTime = 0;
        
        switch (currentState)
        {
                      case STATES.FADE_IN:
                AudioSource[] allSources = FindObjectsOfType<AudioSource>();
                if(allSources != null)
                {
                    for(int i = 0; i < allSources.Length; i++)
                    {
                        if(allSources[i] != null 
                            && allSources[i].gameObject.GetComponent<MusicManager>() == null)
                        {
                            allSources[i].Stop();
                        }
                    }
                }

                MusicManager.staticThis.FadeOutMusic();
                fadeInUI.gameObject.SetActive(true);

                storyIndex = 0;
                textObj.text = textList[storyIndex];
                break;
            case STATES.TEXT:
                storyIndex = 0;

                textObj.text = textList[storyIndex];
                PlayVO();
                break;
            case STATES.FADE_OUT:
                fadeOutUI.gameObject.SetActive(true);
                break;
            case STATES.DONE:
                break;
        }
    }

    public void TurnOn()
    {
        // Init must come first because FADE_IN reads textList[0].
        Init();
        this.gameObject.SetActive(true);
        SetState(STATES.FADE_IN);
    }

    void PlayVO()
    {
        // Pages without a clip just play silently.
        if(storyIndex >= 0
            && storyIndex < audioClips.Length
            && audioClips[storyIndex] != null)
        {
            audioSource.clip = audioClips[storyIndex];
            audioSource.Play();
        }
    }

    private void Update()
    {
        currentStateTime += Time.deltaTime;

        switch (currentState)
        {
            case STATES.FADE_IN:
                // Moves on only once the fade-in overlay's object is inactive; nothing in this
                // class deactivates it.
                if(!fadeInUI.gameObject.activeSelf)
                {
                    SetState(STATES.TEXT);
                }
                break;
            case STATES.TEXT:
                nextArrow.SetActive(true);
                if (Input.GetButtonDown("Action")
                    || Input.GetButtonDown("Jump"))
                {
                    storyIndex++;

                    // With three packed pages, the third press moves to index 3, which is null,
                    // and starts the fade-out.
                    if (storyIndex >= textList.Length
                        || textList[storyIndex] == null)
                    {
                        SoundManager.staticThis.PlaySound(SoundManager.staticThis.buttonClick);

                        SetState(STATES.FADE_OUT);
                    }
                    else
                    {
                        PlayVO();

                        SoundManager.staticThis.PlaySound(SoundManager.staticThis.buttonClick);

                        textObj.text = textList[storyIndex];
                    }
                }
                break;
            case STATES.FADE_OUT:

                // One second after the fade-out overlay appears, completion is reported with
                // endGame and the text is hidden.
                if(currentStateTime > 1.0f)
                {
                    MusicManager.staticThis.StopMusic();
                    LevelManager.staticThis.TouchedLevelComplete(endGame);
                    textObj.gameObject.SetActive(false);
                    SetState(STATES.DONE);
                }
                break;

        }
    }
}
