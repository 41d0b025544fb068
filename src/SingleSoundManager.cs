/*
 * Places one sound source at whichever caller is nearest the player each frame, and switches
 * itself off when no caller has reported for two frames in a row. Callers report through
 * UpdatePosition during Update, before LateUpdate clears the nearest distance for the next frame.
 */
using System;
using UnityEngine;

public class SingleSoundManager : MonoBehaviour
{
	public GameObject audioListenerObj;

	private int updateCount;

	private int lastUpdateCount;

	private AudioSource myAudio;

	private float closestDist = 999999f;

	private GameObject closeObj;

	private void Start()
	{
		audioListenerObj = UnityEngine.Object.FindObjectOfType<PlayerBase>().gameObject;
		myAudio = GetComponent<AudioSource>();
	}

	public void UpdatePosition(GameObject newObj)
	{
		float distance = Vector2.Distance(newObj.transform.position, audioListenerObj.transform.position);
		if (distance < closestDist)
		{
			closestDist = distance;
			closeObj = newObj;
			base.transform.position = newObj.transform.position;
		}
		updateCount++;
	}

	private void Update()
	{
	}

	private void LateUpdate()
	{
		closestDist = 99999f;
		closeObj = null;
		if (updateCount == 0 && lastUpdateCount == 0)
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			lastUpdateCount = updateCount;
		}
		updateCount = 0;
	}
}
