/*
 * Pickup that, on player contact, plays a sound, credits the player with healthGiven and hides
 * itself. On an early find it also shows a first-item message.
 */
using UnityEngine;

public class CollectibleObj : MonoBehaviour
{
    public int healthGiven = 25;

    public bool backgroundOnly;

    public FirstItemText getItemText;
    public static string collectibleTag = "Collectible";

    void Start()
    {
        
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag(PlayerBase.playerTag))
        {
            PlayerBase touchedPlayer =
                collision.gameObject.GetComponent<PlayerBase>();

            // A backgroundOnly pickup is collected only while the player reports being in the
            // background.
            if (!backgroundOnly
                || touchedPlayer.InBackground())
            {
                SoundManager.staticThis.PlaySound(SoundManager.staticThis.itemGet);
                touchedPlayer.GotCollectible(healthGiven);

                this.gameObject.SetActive(false);

                // The message appears only while the HUD count, read after the player is credited,
                // is 1 or less.
                if(getItemText != null
                    && CollectibleCountHUD.staticThis.CollectibleCount() <= 1)
                {
                    getItemText.TurnOn(touchedPlayer);
                }
            }
        }
    }

    void Update()
    {
        
    }
}
