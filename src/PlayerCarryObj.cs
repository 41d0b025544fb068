/*
 * Attaches to the first player whose trigger touches it and follows that player at offset in each
 * LateUpdate. SetCooldown drops it, clears the holder and disables its collider; Update runs the
 * timer down, and EndCooldown re-enables the collider so the object can be picked up again.
 */
using UnityEngine;

public class PlayerCarryObj : MonoBehaviour
{
	protected PlayerBase touchedPlayer;
	protected float coolDownTime = 0f;
    protected float coolDownTimeMax = 3f;
	public Vector2 offset = Vector2.zero;

	public void SetCooldown()
	{
		if (touchedPlayer != null)
		{
			this.transform.position = touchedPlayer.transform.position + new Vector3(0f, 0.5f * offset.y, 0f);
		}
		touchedPlayer = null;
		coolDownTime = this.coolDownTimeMax;
		this.GetComponent<Collider2D>().enabled = false;
	}

	public void EndCooldown()
	{
		this.GetComponent<Collider2D>().enabled = true;
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		PlayerBase player = collision.gameObject.GetComponent<PlayerBase>();
		if (player != null && touchedPlayer == null)
		{
			touchedPlayer = player;
			player.GotCarryObject(this);
		}
	}

	public virtual void Update ()
	{
		if (coolDownTime > 0f)
		{
			coolDownTime -= Time.deltaTime;
			if (coolDownTime <= 0f)
			{
				EndCooldown();
			}
		}
	}

	private void LateUpdate()
	{
		// Following is held off while the cooldown runs, and SetCooldown clears the holder, so a
		// dropped object stays put until it is picked up again.
		if (coolDownTime <= 0f && touchedPlayer != null)
		{
			this.transform.position = touchedPlayer.transform.position + new Vector3(offset.x, offset.y, 0f);
		}
	}
}
