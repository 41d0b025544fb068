using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The HUD group that lives across the menus and levels: the level's saved objects and the UI
/// sounds.
/// </summary>
public class HudGroupObj : MonoBehaviour
{
    public static HudGroupObj staticThis;

    /// <summary>
    /// The level's objects whose active state is saved, in the order SaveSystem stores them.
    /// </summary>
    public List<GameObject> saveObjList = new List<GameObject>();

    public Vector3 menuPos;

    public enum AUDIO_CLIP_TYPE { UI_BUTTON_SELECT }
    /// <summary>
    /// Indexed by AUDIO_CLIP_TYPE.
    /// </summary>
    public AudioClip[] audioClips;

    AudioSource audioSource;

    void Awake()
    {
        staticThis = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void SetMenuPos()
    {
        transform.localPosition = menuPos;
    }

    public void PlaySound(AUDIO_CLIP_TYPE clipType, float volume = 1f)
    {
        audioSource.PlayOneShot(audioClips[(int)clipType], volume);
    }
}
