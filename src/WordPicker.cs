using UnityEngine;

/// <summary>
/// Shows the word an enemy is about to throw. It cycles through its words while not paused, and
/// wordIndex is the word the next shot takes.
/// </summary>
public class WordPicker : MonoBehaviour
{
    /// <summary>
    /// Same order as the shots' insultArt, so wordIndex picks the same word there.
    /// </summary>
    public GameObject[] wordArt;
    public int wordIndex;
    public float cycleTime = 0.15f;

    bool paused;
    float cycleTimer;

    void Start()
    {
        ShowWord();
    }

    void Update()
    {
        if (!paused)
        {
            cycleTimer += Time.deltaTime;
            if (cycleTimer >= cycleTime)
            {
                cycleTimer = 0f;
                NextWord();
            }
        }
    }

    public void SetPause(bool value)
    {
        paused = value;
    }

    public void ForceNextWord()
    {
        NextWord();
    }

    void NextWord()
    {
        wordIndex = (wordIndex + 1) % wordArt.Length;
        ShowWord();
    }

    void ShowWord()
    {
        for (int i = 0; i < wordArt.Length; i++)
        {
            wordArt[i].SetActive(i == wordIndex);
        }
    }

    /// <summary>
    /// Moves to the side the owner's art faces; the scale stays positive so the word is never
    /// mirrored.
    /// </summary>
    public void CheckFlip(GameObject owner)
    {
        float facing = owner.GetComponent<EnemyBase>().enemyArt.transform.localScale.x < 0 ? -1f : 1f;
        transform.localPosition = new Vector3(facing * Mathf.Abs(transform.localPosition.x), transform.localPosition.y, transform.localPosition.z);
        transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
    }
}
