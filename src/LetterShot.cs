using UnityEngine;

/// <summary>
/// A thrown letter. One thrown by a player compliments the enemy it hits; one thrown by anything
/// else hurts the player it hits. Either way the letter ends on the hit.
/// </summary>
public class LetterShot : ShotBase
{
    public GameObject[] letterArt;

    /// <summary>
    /// artValue runs 0..1 over the letter arts: with 4 arts, 0.5 shows art 2 and 1 shows art 3.
    /// </summary>
    public void PickArt(float artValue)
    {
        int artIndex = Mathf.Clamp((int)(artValue * letterArt.Length), 0, letterArt.Length - 1);
        for (int i = 0; i < letterArt.Length; i++)
        {
            letterArt[i].SetActive(i == artIndex);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (myOwner.GetComponent<PlayerBase>() != null)
        {
            EnemyBase enemy = collision.gameObject.GetComponent<EnemyBase>();
            if (enemy != null && enemy.canTakeDamage)
            {
                enemy.TakeDamage(DamageInfo.GetDamageInfo(damageAmount, DamageInfo.DAMAGE_TYPE.COMPLIMENT, myOwner, gameObject));
                DestroyMe();
            }
        }
        else
        {
            PlayerBase player = collision.gameObject.GetComponent<PlayerBase>();
            if (player != null)
            {
                player.TakeDamage(DamageInfo.GetDamageInfo(damageAmount, DamageInfo.DAMAGE_TYPE.SHOT, myOwner, gameObject));
                DestroyMe();
            }
        }
    }
}
