/*
 * Runs a readable sign: it loads localized pages and optional voice clips, shows a prompt when the
 * player enters, and pages through text in a text box either on button presses or on a timer.
 * Start builds the page list, the trigger callbacks show the prompt or start reading, and Update
 * drives paging through the INACTIVE and READING states, ending at the first empty slot.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class SignPost : MonoBehaviour
{
	private enum STATES
	{
		INACTIVE,
		ACTIVE,
		READING
	}

	public int storyIndexMax = 6;

	public GameObject dpadIcon;

	public LocalizedString textGroup;

	private int storyIndex;

	private string[] textList;

	public PlayerTextBox playerTextBox;

	public float autoPageTime;

	public AudioSource audioSource;

	public AudioClip[] audioClips;

	private bool hasAudio;

	public GameObject hasAudioSprite;

	private STATES currentState;

	private float currentStateTime;

	private bool completed;

	private void Start()
	{
		audioSource = GetComponent<AudioSource>();
		dpadIcon.gameObject.SetActive(false);
		// The term is cut after its first dash to form a page prefix, so a term like Forest-1
		// gives Forest- and pages Forest-1 to Forest-6 with the default storyIndexMax; with no
		// dash, or a dash at index 0, the whole term is the prefix.
		string term = textGroup.mTerm;
		int dashIndex = term.IndexOf("-", 0, term.Length);
		string termPrefix = term;
		if (dashIndex > 0)
		{
			termPrefix = term.Remove(dashIndex + 1);
		}
		textList = new string[storyIndexMax];
		audioClips = new AudioClip[storyIndexMax];
		int count = 0;
		for (int i = 0; i < storyIndexMax; i++)
		{
			string pageTerm = termPrefix + (i + 1);
			string translation = LocalizationManager.GetTranslation(pageTerm);
			// Found pages are packed from index 0 and each clip is stored at the same packed
			// index, so a missing page leaves no gap; unused slots stay null and mark the end.
			if (translation != "")
			{
				textList[count] = translation;
				audioClips[count] = Resources.Load<AudioClip>("VO/" + termPrefix + (i + 1));
				if (audioClips[count] != null)
				{
					hasAudio = true;
					if (hasAudioSprite != null)
					{
						hasAudioSprite.gameObject.SetActive(true);
					}
				}
				count++;
			}
		}
	}

	/// <summary>
	/// Returning to INACTIVE restores the voice-over volume and rewinds to the first page.
	/// </summary>
	private void SetState(STATES newState)
	{
		currentState = newState;
		currentStateTime = 0f;
		switch (currentState)
		{
		case STATES.INACTIVE:
			playerTextBox.TurnOff();
			storyIndex = 0;
			if (hasAudio)
			{
				MusicManager.staticThis.VoiceOverVolume(isLow: false);
			}
			break;
		case STATES.READING:
			if (hasAudio)
			{
				if (hasAudioSprite != null)
				{
					hasAudioSprite.gameObject.SetActive(true);
				}
				MusicManager.staticThis.VoiceOverVolume(isLow: true);
			}
			break;
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (!collision.CompareTag(PlayerBase.playerTag))
		{
			return;
		}
		// A sign with autoPageTime reads itself once on entry, and completed blocks any repeat.
		if (autoPageTime != 0f)
		{
			if (!completed)
			{
				StartReading();
				completed = true;
			}
		}
		else if (textList[storyIndex] != null)
		{
			dpadIcon.gameObject.SetActive(true);
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		// Only manual signs end early when the player walks away; timed ones keep paging.
		if (collision.CompareTag(PlayerBase.playerTag) && autoPageTime == 0f)
		{
			dpadIcon.gameObject.SetActive(false);
			if (currentState == STATES.READING)
			{
				if (hasAudio)
				{
					audioSource.Stop();
				}
				SetState(STATES.INACTIVE);
			}
		}
	}

	private void StartReading()
	{
		storyIndex = 0;
		playerTextBox.TurnOn(textList[storyIndex]);
		playerTextBox.HasAudio(hasAudio);
		PlayVO();
		SoundManager.staticThis.PlaySound(SoundManager.staticThis.textBoxAppear);
		SetState(STATES.READING);
	}

	private void PlayVO()
	{
		if (storyIndex >= 0 && storyIndex < audioClips.Length && audioClips[storyIndex] != null)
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
		case STATES.INACTIVE:
			// An autoPageTime above zero starts reading without a button press.
			if (dpadIcon.gameObject.activeSelf && textList[storyIndex] != null && (PlayerBase.staticThis.UpButtonPressedInteract() || autoPageTime > 0f))
			{
				StartReading();
			}
			break;
		case STATES.READING:
			PlayerBase.staticThis.SetCheckpointInvincible();
			if (autoPageTime > 0f)
			{
				if (currentStateTime >= autoPageTime)
				{
					currentStateTime = 0f;
					storyIndex++;
					if (storyIndex >= textList.Length || textList[storyIndex] == null)
					{
						// Clearing autoPageTime makes a timed sign behave as a manual one
						// afterwards, showing the prompt on entry.
						autoPageTime = 0f;
						SetState(STATES.INACTIVE);
						SoundManager.staticThis.PlaySound(SoundManager.staticThis.textBoxDisappear);
						break;
					}
					SoundManager.staticThis.PlaySound(SoundManager.staticThis.textBoxNext);
					playerTextBox.NextPage(textList[storyIndex]);
					PlayVO();
				}
			}
			else if (PlayerBase.staticThis.UpButtonPressedInteract() || PlayerBase.staticThis.JumpPressed())
			{
				storyIndex++;
				if (storyIndex >= textList.Length || textList[storyIndex] == null)
				{
					autoPageTime = 0f;
					SetState(STATES.INACTIVE);
					SoundManager.staticThis.PlaySound(SoundManager.staticThis.textBoxDisappear);
					break;
				}
				SoundManager.staticThis.PlaySound(SoundManager.staticThis.textBoxNext);
				playerTextBox.NextPage(textList[storyIndex]);
				PlayVO();
			}
			break;
		}
	}
}
