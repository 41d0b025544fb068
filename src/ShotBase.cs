/*
 * Moves a projectile each frame from its own velocity, with optional gravity, acceleration,
 * per-axis braking and spin, and destroys it when lifetime reaches zero. A ShotStart overload sets
 * the starting velocity and owner; Update then runs the overridable Movement and the countdown,
 * and subclasses hook in through ShotStart, Movement and DestroyMe.
 */
using System;
using UnityEngine;

public class ShotBase : MonoBehaviour
{
	public float initialSpeed = 1f;
	protected float speed = 1f;
	public int damageAmount = 1;
	public float lifetime = 5f;
	protected Vector3 velocity;
	protected Vector3 lastPosition;
	public float gravityMod;
	public float accelerationX;
	public float accelerationY;
	public float decelX;
	public float decelY;
	public float spinSpeed;
	public GameObject myOwner;

	/// <summary>
	/// startDir scales only x and is not normalized, so 1 or -1 fires right or left at
	/// initialSpeed.
	/// </summary>
	public virtual void ShotStart(float startDir, GameObject newOwner)
	{
		speed = initialSpeed;
		velocity = speed * new Vector3(startDir, 0f, 0f);
		myOwner = newOwner;
	}

	public virtual void ShotStart(Vector2 startDir, GameObject newOwner)
	{
		speed = initialSpeed;
		velocity = speed * startDir;
		myOwner = newOwner;
	}

	private void Update()
	{
		Movement();
		lifetime -= Time.deltaTime;
		if (lifetime <= 0f)
		{
			DestroyMe();
		}
	}

	public virtual void DestroyMe()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public GameObject GetOwner()
	{
		return myOwner;
	}

	public bool OnScreen()
	{
		return EnemyBase.InsideViewport(Camera.main.WorldToViewportPoint(base.transform.position));
	}

	/// <summary>
	/// Brakes one axis toward zero without crossing it: velocity 2, decel 5 and dt 0.5 would give
	/// -0.5, so it clamps to 0 and zeroes the caller's decel through ref, ending braking on that
	/// axis.
	/// </summary>
	private float ApplyDecel(ref float decel, float axisVelocity, float dt)
	{
		if (decel != 0f)
		{
			if (axisVelocity > 0f)
			{
				axisVelocity -= decel * dt;
				if (axisVelocity <= 0f)
				{
					axisVelocity = 0f;
					decel = 0f;
				}
			}
			else if (axisVelocity < 0f)
			{
				axisVelocity += decel * dt;
				if (axisVelocity >= 0f)
				{
					axisVelocity = 0f;
					decel = 0f;
				}
			}
		}
		return axisVelocity;
	}

	public virtual void Movement()
	{
		float deltaTime = Time.deltaTime;
		lastPosition = base.transform.position;
		if (gravityMod != 0f)
		{
			Vector3 force = Physics2D.gravity * gravityMod * deltaTime;
			velocity += force;
		}
		velocity += new Vector3(accelerationX * deltaTime, accelerationY * deltaTime, 0f);
		if (decelX != 0f || decelY != 0f)
		{
			float velX = ApplyDecel(ref decelX, velocity.x, deltaTime);
			float velY = ApplyDecel(ref decelY, velocity.y, deltaTime);
			velocity = new Vector3(velX, velY, 0f);
		}
		base.transform.position += velocity * deltaTime;
		if (spinSpeed != 0f)
		{
			base.transform.localEulerAngles += new Vector3(0f, 0f, spinSpeed * deltaTime);
		}
	}
}
