/*
 * A block the player pushes sideways between two limits set relative to its start position,
 * playing a loop while it moves. OnCollisionEnter2D picks a push direction from the player's side.
 * Update slides it while it is on screen and stops it once the player has let go and moved away,
 * or once a limit is reached. After reaching a limit, only a push back the other way starts it
 * again.
 */
using UnityEngine;

public class SlidingObject : MonoBehaviour
{
	private enum STATES
	{
		STOPPED,
		PUSH_RIGHT,
		PUSH_LEFT
	}

	private Rigidbody2D rbody;

	private float playingSound;

	private float playingSoundMax = 1f;

	public float slideSpeedX = 2f;

	private float minPlayTime = 0.4f;

	private float minTouchDist = 1f;

	public float leftSlideX = -5f;

	public float rightSlideX = 5f;

	private AudioSource audioSource;

	private bool wasMoving;

	private float playingTime;

	private bool playerBumped;

	private bool hitRight;

	private bool hitLeft;

	private Vector3 leftSlidePos;

	private Vector3 rightSlidePos;

	private GameObject hitPlayer;

	private STATES currentState;

	private float currentStateTime;

	private void Start()
	{
		rbody = GetComponent<Rigidbody2D>();
		audioSource = GetComponent<AudioSource>();
		leftSlidePos = new Vector3(leftSlideX, 0f, 0f) + base.transform.position;
		rightSlidePos = new Vector3(rightSlideX, 0f, 0f) + base.transform.position;
	}

	private void SetState(STATES newState)
	{
		currentState = newState;
		currentStateTime = 0f;
		Debug.Log(" new state " + currentState);
		switch (currentState)
		{
		case STATES.PUSH_RIGHT:
			// Clearing the opposite limit flag lets the block leave the limit it last reached.
			hitLeft = false;
			if (!audioSource.isPlaying)
			{
				audioSource.Play();
			}
			break;
		case STATES.PUSH_LEFT:
			hitRight = false;
			if (!audioSource.isPlaying)
			{
				audioSource.Play();
			}
			break;
		case STATES.STOPPED:
			audioSource.Stop();
			break;
		}
	}

	public bool OnScreen()
	{
		return SpawnerDoor.InsideViewport(Camera.main.WorldToViewportPoint(base.transform.position));
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (!collision.gameObject.CompareTag("Player"))
		{
			return;
		}
		playerBumped = true;
		// A player whose center is level with or above the block's is treated as standing on it
		// and does not push.
		if (collision.gameObject.transform.position.y >= base.transform.position.y)
		{
			return;
		}
		// The current gap plus 0.2 becomes the distance the player must exceed to stop the push: a
		// player at x 3 and a block at x 4 give 1.2 and a push to the right.
		minTouchDist = Mathf.Abs(collision.gameObject.transform.position.x - base.transform.position.x) + 0.2f;
		hitPlayer = collision.gameObject;
		STATES pushState = ((collision.gameObject.transform.position.x < base.transform.position.x) ? STATES.PUSH_RIGHT : STATES.PUSH_LEFT);
		if (hitRight)
		{
			if (pushState == STATES.PUSH_LEFT)
			{
				SetState(pushState);
			}
		}
		else if (hitLeft)
		{
			if (pushState == STATES.PUSH_RIGHT)
			{
				SetState(pushState);
			}
		}
		else
		{
			SetState(pushState);
		}
	}

	private void OnCollisionExit2D(Collision2D collision)
	{
		if (collision.gameObject.CompareTag("Player"))
		{
			playerBumped = false;
		}
	}

	private void Update()
	{
		// The timer runs even off screen, but the block only moves and stops while visible.
		currentStateTime += Time.deltaTime;
		if (!OnScreen())
		{
			return;
		}
		switch (currentState)
		{
		case STATES.PUSH_RIGHT:
			base.transform.position += new Vector3(slideSpeedX * Time.deltaTime, 0f, 0f);
			if (base.transform.position.x > rightSlidePos.x)
			{
				base.transform.position = new Vector3(rightSlidePos.x, base.transform.position.y, base.transform.position.z);
				playerBumped = false;
				hitRight = true;
			}
			// Stopping waits for minPlayTime, so even a brief contact moves the block for at least
			// 0.4 seconds.
			if (currentStateTime > minPlayTime && !playerBumped && (Mathf.Abs(hitPlayer.transform.position.x - base.transform.position.x) > minTouchDist || hitRight))
			{
				SetState(STATES.STOPPED);
			}
			break;
		case STATES.PUSH_LEFT:
			base.transform.position += new Vector3(-slideSpeedX * Time.deltaTime, 0f, 0f);
			if (base.transform.position.x < leftSlidePos.x)
			{
				base.transform.position = new Vector3(leftSlidePos.x, base.transform.position.y, base.transform.position.z);
				playerBumped = false;
				hitLeft = true;
			}
			if (currentStateTime > minPlayTime && !playerBumped && (Mathf.Abs(hitPlayer.transform.position.x - base.transform.position.x) > minTouchDist || hitLeft))
			{
				SetState(STATES.STOPPED);
			}
			break;
		}
	}
}
