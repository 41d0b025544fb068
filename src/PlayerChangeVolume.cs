/*
 * A one-shot trigger volume: the first player-tagged collider with a PlayerBase found on enter or
 * stay gets doesDamageBlocking turned on when blockingDoesDamage is set, and the volume then
 * destroys itself either way.
 */
using UnityEngine;

public class PlayerChangeVolume : MonoBehaviour
{
	public bool blockingDoesDamage=false;

	private void Start()
	{
	}

	void SetVariables(GameObject checkObj)
	{
		PlayerBase pBase = checkObj.GetComponent<PlayerBase>();
		if (pBase != null)
		{
			if (blockingDoesDamage)
			{
				pBase.doesDamageBlocking = blockingDoesDamage;
			}
			Destroy(this.gameObject);
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag(PlayerBase.playerTag))
		{
			SetVariables(collision.gameObject);
		}
	}

	private void OnTriggerStay2D(Collider2D collision)
	{
		if (collision.CompareTag(PlayerBase.playerTag))
		{
			SetVariables(collision.gameObject);
		}
	}

	// Update is called once per frame
	private void Update()
	{
		
	}
}
