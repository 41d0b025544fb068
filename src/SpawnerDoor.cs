using UnityEngine;

/// <summary>
/// The door a bully walks out through; the bully opens it on arrival.
/// </summary>
public class SpawnerDoor : DoorPortal
{
    public void OpenMe()
    {
        doorAnims.SetBool("needsOpen", true);
        if (OnScreen())
        {
            SoundManager.staticThis.PlaySound(SoundManager.staticThis.doorOpen);
        }
    }
}
