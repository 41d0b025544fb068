/*
 * Plays sound effects for the rest of the game. Most clips go through a single shared AudioSource
 * found on this object, and positional clips are played at a world point. Callers reach it through
 * staticThis, which Awake sets, and they pick a clip from the public fields.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sound effects through one AudioSource; 3D sounds play at a world position.
/// </summary>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it can't be used before that runs, and the most recent Awake replaces it.
    /// </summary>
    public static SoundManager staticThis;

    AudioSource audioSource;

    public AudioClip answerCorrect;
    public AudioClip answerInCorrect;
    public AudioClip buttonClick;
    public AudioClip buttonHover;
    public AudioClip doorClosed;
    public AudioClip doorDisappears;
    public AudioClip doorLocked;
    public AudioClip doorOpen;
    public AudioClip floorSquish;
    public AudioClip goBack;
    public AudioClip isabellaBlockAbsorb;
    public AudioClip isabellaReflect;
    public AudioClip itemGet;
    public AudioClip keyCollect;
    public AudioClip keyUse;
    public AudioClip londonEmerge;
    public AudioClip londonHide;
    public AudioClip londonThrow;
    public AudioClip npcJump;
    public AudioClip npcLand;
    public AudioClip playerDie;
    public AudioClip playerGetHealth;
    public AudioClip playerJump;
    public AudioClip playerLand;
    public AudioClip playerTakeDamage;
    public AudioClip shooterEnemyDie;
    public AudioClip shotHitsWall;
    public AudioClip studentHelped;
    public AudioClip taylorGetNumber;
    public AudioClip taylorSisterAppear;
    public AudioClip taylorSwapNumber;
    public AudioClip textBoxAppear;
    public AudioClip textBoxDisappear;
    public AudioClip textBoxNext;
    public AudioClip toggleOff;
    public AudioClip toggleOn;
    public AudioClip trashHit;

    public AudioClip[] robotBeep;
    public AudioClip[] redBallBounce;

    void Awake()
    {
        staticThis = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void PlaySound(AudioClip clip)
    {
        // Passing pitch 1 undoes any pitch left on the source by an earlier call.
        PlaySound(clip, 1f);
    }

    /// <summary>
    /// The pitch stays set on the source, so every PlaySound sets it again.
    /// </summary>
    public void PlaySound(AudioClip clip, float pitch)
    {
        audioSource.pitch = pitch;
        audioSource.PlayOneShot(clip);
    }

    public void PlaySound3D(AudioClip clip, Vector3 position)
    {
        // PlayClipAtPoint plays through a temporary source of its own at that position, so this
        // object's source and its pitch play no part in it.
        AudioSource.PlayClipAtPoint(clip, position);
    }
}
