using UnityEngine;

/// <summary>
/// Text shown above the player for a few seconds after the first item pickup.
/// </summary>
public class FirstItemText : MonoBehaviour
{
    public float showTime = 3f;
    public Vector3 offset = new Vector3(0f, 1.5f, 0f);

    float showTimer;

    public void TurnOn(PlayerBase player)
    {
        transform.position = player.transform.position + offset;
        gameObject.SetActive(true);
        showTimer = showTime;
    }

    void Update()
    {
        showTimer -= Time.deltaTime;
        if (showTimer <= 0f)
        {
            gameObject.SetActive(false);
        }
    }
}
