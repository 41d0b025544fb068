using UnityEngine;

/// <summary>
/// The level's exit: the player reaching it, or a defeat inside a PlayerGetExitGoal zone, sends
/// the player out of the level once.
/// </summary>
public class ExitGoalObj : MonoBehaviour
{
    bool levelEndStarted;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(PlayerBase.playerTag))
        {
            StartLevelEnd(collision.gameObject.GetComponent<PlayerBase>(), true);
        }
    }

    public void StartLevelEnd(PlayerBase player, bool reachedGoal)
    {
        if (!levelEndStarted)
        {
            levelEndStarted = true;
            Debug.Log(" StartLevelEnd " + player + " reached goal " + reachedGoal);
            player.ExitDoorForLevel();
        }
    }
}
