/*
 * Makes a shot home back toward a player and damage enemies it passes through instead of stopping
 * at them. After ShotStart, StartBoomerang must set the player and target offset before the first
 * Movement, since Movement steers toward that player every frame. The shot ends when it touches a
 * PlayerBase or solidly hits anything not tagged as an enemy.
 */
using System;
using UnityEngine;

public class ShotBoomerang : ShotBase
{
	public const int enemyShotLayer = 13;

	public const string enemyTag = "Enemy";

	private static Collider2D[] colliders;

	private PlayerBase ownerPlayer;

	public float homingAcc = 30f;

	private Vector3 offsetPlayer;

	/// <summary>
	/// Adds a steering step of homingAcc times the frame time toward the player plus offset, then
	/// caps speed at initialSpeed: with homingAcc 30 and a 0.02 second frame, velocity turns by 0.6
	/// per frame.
	/// </summary>
	public override void Movement()
	{
		base.Movement();
		Vector3 steer = ownerPlayer.transform.position + offsetPlayer - base.transform.position;
		steer.Normalize();
		steer *= homingAcc * Time.deltaTime;
		velocity += steer;
		if (velocity.magnitude > initialSpeed)
		{
			velocity.Normalize();
			velocity *= initialSpeed;
		}
	}

	public void StartBoomerang(PlayerBase newPlayer, Vector3 offsetPlayerNew)
	{
		offsetPlayer = offsetPlayerNew;
		ownerPlayer = newPlayer;
	}

	private void Colliding(bool isEnemy, Collision2D collision)
	{
		Vector2 hitDirection = velocity;
		if (collision != null)
		{
			hitDirection = collision.gameObject.transform.position - base.transform.position;
		}
		hitDirection.Normalize();
		if (isEnemy)
		{
			EnemyBase enemy = collision.gameObject.GetComponent<EnemyBase>();
			Debug.Log(" collider " + collision.gameObject + " is enemy " + isEnemy + " collision " + collision);
			if (enemy != null && enemy.canTakeDamage)
			{
				enemy.TakeDamage(DamageInfo.GetDamageInfo(damageAmount, DamageInfo.DAMAGE_TYPE.SHOT, GetOwner(), base.gameObject));
			}
		}
		else
		{
			DestroyMe();
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		EnemyBase enemy = collision.gameObject.GetComponent<EnemyBase>();
		if (enemy != null && enemy.canTakeDamage)
		{
			enemy.TakeDamage(DamageInfo.GetDamageInfo(damageAmount, DamageInfo.DAMAGE_TYPE.SHOT, GetOwner(), base.gameObject));
		}
		PlayerBase player = collision.gameObject.GetComponent<PlayerBase>();
		if (player != null)
		{
			if (player.GetComponent<TaylorPlayer>() != null)
			{
				player.GetComponent<TaylorPlayer>().GrabbedBook();
			}
			DestroyMe();
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		bool isEnemy = collision.gameObject.CompareTag(enemyTag);
		Debug.Log("OnCollisionEnter2D " + collision.gameObject);
		Colliding(isEnemy, collision);
	}
}
