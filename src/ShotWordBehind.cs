/*
 * An arcing word shot that orbits a pivot placed above the midpoint between the shot and the
 * player, while the pivot sinks; reflecting it reverses the spin and stops the sinking.
 */
using System;
using UnityEngine;

public class ShotWordBehind : ShotWord
{
	private GameObject spinParentObj;

	private float spinAngle;

	private Vector3 localSpinPos;

	private float localAngle;

	public float sinkYSpeed = -3f;

	public override void IsBlocked()
	{
		base.IsBlocked();
		lifetime = 15f;
		spinSpeed = -spinSpeed;
		sinkYSpeed = 0f;
		base.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
	}

	public override void DestroyMe()
	{
		base.DestroyMe();
		if (spinParentObj != null)
		{
			UnityEngine.Object.Destroy(spinParentObj);
		}
	}

	/// <summary>
	/// Sets no velocity and instead parents the shot to a new pivot. A shot at (0,0) and a player
	/// at (2,0) give a distance of 2, raised to the minimum of 3, so the pivot sits at (1, 2.55);
	/// the spin is reversed because the player is to the right.
	/// </summary>
	public override void ShotStart(float startDir, GameObject newOwner)
	{
		spinParentObj = new GameObject("shotWordBehindSpin");
		spinParentObj.transform.parent = base.transform.parent;
		Vector3 pivot = 0.5f * (base.transform.position + PlayerBase.staticThis.transform.position);
		float distance = Vector2.Distance(base.transform.position, PlayerBase.staticThis.transform.position);
		float minDistance = 3f;
		if (distance < minDistance)
		{
			distance = minDistance;
		}
		pivot.y += 0.85f * distance;
		spinParentObj.transform.position = pivot;
		base.transform.parent = spinParentObj.transform;
		base.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
		if (PlayerBase.staticThis.transform.position.x > base.transform.position.x)
		{
			spinSpeed = -spinSpeed;
			base.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		}
		myOwner = newOwner;
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		spinAngle += spinSpeed * deltaTime;
		spinParentObj.transform.eulerAngles = new Vector3(0f, 0f, spinAngle);
		spinParentObj.transform.position += new Vector3(0f, sinkYSpeed * deltaTime, 0f);
	}
}
