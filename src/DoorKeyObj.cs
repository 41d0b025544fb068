/*
 * Green key pickup: on player contact it plays the key sound, marks the key as held on the item
 * HUD and hides itself.
 */
using UnityEngine;

public class DoorKeyObj : MonoBehaviour
{
    void Start()
    {
        
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(PlayerBase.playerTag))
        {
            SoundManager.staticThis.PlaySound(SoundManager.staticThis.keyCollect);
            ItemHUD.staticThis.GetGreenKey();

            this.gameObject.SetActive(false);
        }
    }
    void Update()
    {
        
    }
}
