/*
 * Door that starts locked and opens with the green key. If the HUD shows the key when the player
 * touches the door, the key is spent, this door and its link unlock, and normal door handling
 * follows. Without the key the locked sound plays.
 */
using UnityEngine;

public class DoorPortalLocked : DoorPortal
{
    private void Awake()
    {
        // Set in Awake so it is in place before the base Start decides whether to show keyCover.
        lockedDoor = true;
    }

    public override void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(PlayerBase.playerTag))
        {
            if (lockedDoor && ItemHUD.staticThis.greenKeyObj.activeSelf)
            {
                ItemHUD.staticThis.UseGreenKey();

                UnlockDoor();

                if (warpConnection != null)
                {
                    warpConnection.UnlockDoor();
                }
                
                base.OnTriggerEnter2D(collision);
            }
            else if (!lockedDoor)
            {
                base.OnTriggerEnter2D(collision);
            }
            else
            {
                SoundManager.staticThis.PlaySound(SoundManager.staticThis.doorLocked);
            }
        }
    }
}
