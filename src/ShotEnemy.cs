/*
 * Decides what an enemy shot does on contact: it can hurt the player, be reflected or absorbed by
 * the player's block, hurt enemies, or end on the environment. Trigger contacts go through
 * OnTriggerEnter2D and solid contacts through Colliding. A reflected shot is not destroyed and
 * keeps flying.
 */
using System;
using UnityEngine;

public class ShotEnemy : ShotBase
{
	public const int playerShotLayer = 14;

	public const string playerTag = "Player";

	public const string envTag = "Environment";

	private static Collider2D[] colliders;

	public bool complimentVersion;

	public bool envKillsMe = true;

	public bool makesHitWallSound = true;

	private void Colliding(bool isPlayer, Collision2D collision)
	{
		Vector2 hitDirection = velocity;
		if (collision != null)
		{
			hitDirection = collision.gameObject.transform.position - base.transform.position;
		}
		hitDirection.Normalize();
		if (isPlayer)
		{
			PlayerBase player = collision.gameObject.GetComponent<PlayerBase>();
			Debug.Log(" collider " + collision.gameObject + " is player " + isPlayer + " collision " + collision);
			if (player != null)
			{
				// When the owner has a BullyThrower, its laugh plays before the damage; the owner
				// set by ShotStart is dereferenced here.
				if (GetOwner().GetComponent<BullyThrower>() != null)
				{
					GetOwner().GetComponent<BullyThrower>().PlayLaughingSound();
				}
				player.TakeDamage(DamageInfo.GetDamageInfo(damageAmount, DamageInfo.DAMAGE_TYPE.SHOT, GetOwner(), base.gameObject));
			}
		}
		// Any solid contact ends the shot, whether or not it was the player.
		DestroyMe();
	}

	/// <summary>
	/// Sends the shot back horizontally and moves it onto playerShotLayer, so it can now hit enemies.
	/// </summary>
	public virtual void IsBlocked()
	{
		velocity.x = -velocity.x;
		base.gameObject.layer = playerShotLayer;
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		// No return follows, so after an environment hit the player and enemy checks below still
		// run in the same call.
		if (collision.gameObject.CompareTag(envTag) && envKillsMe)
		{
			DestroyMe();
		}
		if (collision.gameObject.CompareTag(playerTag))
		{
			PlayerBase player = collision.gameObject.GetComponent<PlayerBase>();
			if (player != null)
			{
				// Reflection is checked before absorption, so when both report true the shot is
				// sent back, not destroyed.
				if (player.IsBlockReflecting(this))
				{
					SoundManager.staticThis.PlaySound(SoundManager.staticThis.isabellaReflect);
					IsBlocked();
					return;
				}
				if (player.IsBlockingDirection(this))
				{
					SoundManager.staticThis.PlaySound(SoundManager.staticThis.isabellaBlockAbsorb);
					DestroyMe();
					return;
				}
				if (GetOwner().GetComponent<BullyThrower>() != null)
				{
					GetOwner().GetComponent<BullyThrower>().PlayLaughingSound();
				}
				player.TakeDamage(DamageInfo.GetDamageInfo(damageAmount, DamageInfo.DAMAGE_TYPE.SHOT, GetOwner(), base.gameObject));
			}
			DestroyMe();
			return;
		}
		EnemyBase enemy = collision.gameObject.GetComponent<EnemyBase>();
		if (enemy != null && enemy.canTakeDamage)
		{
			enemy.TakeDamage(DamageInfo.GetDamageInfo(damageAmount, (!complimentVersion) ? DamageInfo.DAMAGE_TYPE.SHOT : DamageInfo.DAMAGE_TYPE.WORD_COMPLIMENT, GetOwner(), base.gameObject));
			DestroyMe();
		}
		else if (OnScreen() && makesHitWallSound)
		{
			SoundManager.staticThis.PlaySound(SoundManager.staticThis.shotHitsWall);
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		bool isPlayer = collision.gameObject.CompareTag(playerTag);
		Debug.Log("OnCollisionEnter2D " + collision.gameObject);
		Colliding(isPlayer, collision);
	}
}
