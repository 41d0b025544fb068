/*
 * Registers with the level manager at start and reports to it whenever an object carrying a
 * PlayerBase enters its trigger.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    void Start()
    {
        LevelManager.staticThis.RegisterCheckpointOnStart(this);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<PlayerBase>() != null)
        {
            LevelManager.staticThis.CheckpointReached(this);
        }
    }

    void Update()
    {
        
    }
}
