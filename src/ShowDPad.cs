/*
 * Shows artIcon while an object tagged as the player is inside this trigger and hides it when that
 * object leaves.
 */
using UnityEngine;

public class ShowDPad : MonoBehaviour
{
	public GameObject artIcon;

	private void Start()
	{
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag(PlayerBase.playerTag))
		{
			artIcon.SetActive(true);
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.CompareTag(PlayerBase.playerTag))
		{
			artIcon.SetActive(false);
		}
	}

	private void Update()
	{
	}
}
