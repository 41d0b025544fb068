/*
 * A word-shaped enemy shot that shows one of several art objects, mirrors itself to face its
 * travel direction, and leaves a hit effect wherever it is removed. SetText picks the art and
 * facing after spawning, and IsBlocked re-mirrors the shot and its art when the player reflects
 * it.
 */
using System;
using TMPro;
using UnityEngine;

public class ShotWord : ShotEnemy
{
	public TextMeshPro text;

	public bool compliment;

	public GameObject[] insultArt;

	public GameObject hitWallFXPrefab;

	public bool dropShotArt;

	public Animator animator;

	protected int wordIndex;

	/// <summary>
	/// Spawns the effect with the shot's current scale, so a mirrored shot gets a mirrored effect.
	/// </summary>
	public override void DestroyMe()
	{
		UnityEngine.Object.Instantiate(hitWallFXPrefab, base.transform.position, base.transform.rotation, null).transform.localScale = base.transform.localScale;
		base.DestroyMe();
	}

	public override void IsBlocked()
	{
		base.IsBlocked();
		lifetime = 5f;
		// Facing is read before the flip below: a positive x scale now means the shot will face
		// left, which gets the mirrored art offset.
		float newFacing = (base.transform.localScale.x > 0f) ? -1 : 1;
		base.transform.localScale = new Vector3(-base.transform.localScale.x, base.transform.localScale.y, base.transform.localScale.z);
		if (newFacing > 0f)
		{
			if (dropShotArt)
			{
				insultArt[wordIndex].transform.localScale = new Vector3(1f, 1f, 1f);
				insultArt[wordIndex].transform.localPosition = new Vector3(0f, insultArt[wordIndex].transform.localPosition.y, 0f);
			}
			else
			{
				insultArt[wordIndex].transform.localScale = new Vector3(1f, 1f, 1f);
				insultArt[wordIndex].transform.localPosition = new Vector3(0f, insultArt[wordIndex].transform.localPosition.y, 0f);
			}
		}
		else if (dropShotArt)
		{
			insultArt[wordIndex].transform.localScale = new Vector3(-1f, 1f, 1f);
			insultArt[wordIndex].transform.localPosition = new Vector3(2.3f, -1f, 0f);
		}
		else
		{
			insultArt[wordIndex].transform.localScale = new Vector3(-1f, 1f, 1f);
			insultArt[wordIndex].transform.localPosition = new Vector3(3.5f, 0f, 0f);
		}
	}

	public void SetText(int wordIndexNew, float facingDirX)
	{
		wordIndex = wordIndexNew;
		// A facingDirX of zero counts as left. The sign multiplies the current scale, so facing is
		// relative to the prefab's scale, and the art offsets match those in IsBlocked.
		float facing = (facingDirX > 0f) ? 1f : -1f;
		for (int i = 0; i < insultArt.Length; i++)
		{
			insultArt[i].SetActive(false);
		}
		insultArt[wordIndex].SetActive(true);
		base.transform.localScale = new Vector3(base.transform.localScale.x * facing, base.transform.localScale.y, base.transform.localScale.z);
		if (facing < 0f)
		{
			if (dropShotArt)
			{
				insultArt[wordIndex].transform.localScale = new Vector3(-1f, 1f, 1f);
				insultArt[wordIndex].transform.localPosition = new Vector3(2.3f, -1f, 0f);
			}
			else
			{
				insultArt[wordIndex].transform.localScale = new Vector3(-1f, 1f, 1f);
				insultArt[wordIndex].transform.localPosition = new Vector3(3.5f, 0f, 0f);
			}
		}
	}
}
