/*
 * A trigger that, when a player-tagged collider enters, hands that player's PlayerBase the
 * exitGoal assigned here.
 */
using UnityEngine;

public class PlayerGetExitGoal : MonoBehaviour
{
	public ExitGoalObj exitGoal;

	private void Start()
	{
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag(PlayerBase.playerTag))
		{
			collision.gameObject.GetComponent<PlayerBase>().defeatedExitGoal = exitGoal;
		}
	}

	// Update is called once per frame
	private void Update()
	{
		
	}
}
