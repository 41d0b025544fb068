/*
 * Area that makes the player drop what they carry. The check runs when the player enters and again
 * on every physics step while they stay inside.
 */
using UnityEngine;

// drop this when touched
public class DropNumberObj : MonoBehaviour
{
    void RemoveNumber(Collider2D collision)
    {
        if (collision.CompareTag(PlayerBase.playerTag))
        {
            PlayerBase touchedPlayer = collision.gameObject.GetComponent<PlayerBase>();

            if (touchedPlayer != null)
            {
                touchedPlayer.ClearCarryObj();
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        RemoveNumber(collision);
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        RemoveNumber(collision);
    }
}
