using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen fade over fadeTime. A fade-in goes from black to clear and then turns its object
/// off, which CharacterWrapUp waits for; a fade-out goes from clear to black and stays.
/// </summary>
public class FadeUI : MonoBehaviour
{
    public Image fadeImage;
    public float fadeTime = 1f;
    public bool fadeIn;

    float fadeTimer;

    void Start()
    {
        fadeTimer = 0;
    }

    void Update()
    {
        fadeTimer += Time.deltaTime;
        float alpha = Mathf.Clamp01(fadeTimer / fadeTime);
        fadeImage.color = new Color(0f, 0f, 0f, fadeIn ? 1f - alpha : alpha);

        if (fadeIn && fadeTimer >= fadeTime)
        {
            gameObject.SetActive(false);
        }
    }
}
