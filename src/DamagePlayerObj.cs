/*
 * Hurts the player on collision or trigger contact, sending a SHOT DamageInfo with damageAmount,
 * myOwner and this object. There is no ignore list, so each new contact deals damage again. With a
 * positive colliderLifetime, the collider and component turn off after that time.
 */
using UnityEngine;

public class DamagePlayerObj : MonoBehaviour
{
    public int damageAmount = 10;
    Collider2D myColl;
    public float colliderLifetime;
    float lifetime;

    GameObject lastHitObj;
    public GameObject myOwner;

    void Start()
    {
        myColl = gameObject.GetComponent<Collider2D>();
    }

    void Update()
    {
        lifetime += Time.deltaTime;

        if (colliderLifetime > 0
            && myColl.enabled
            && lifetime >= colliderLifetime)
        {
            myColl.enabled = false;
            enabled = false;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        bool playerVal = collision.gameObject.CompareTag(PlayerBase.playerTag);
        // Both entry points store the hit object first, since Colliding reads it from the field.
        lastHitObj = collision.gameObject;

        if(playerVal)
        {
            Colliding(true);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        bool playerVal = collision.gameObject.CompareTag(PlayerBase.playerTag);
        lastHitObj = collision.gameObject;

        if (playerVal)
        {
            Colliding(true);
        }
    }

    void Colliding(bool isPlayer)
    {
        PlayerBase touchedPlayer = lastHitObj.GetComponent<PlayerBase>();

        if (isPlayer)
        {
            if (touchedPlayer != null)
            {
                touchedPlayer.TakeDamage(DamageInfo.GetDamageInfo(damageAmount, DamageInfo.DAMAGE_TYPE.SHOT, myOwner, this.gameObject));
            }
        }
    }
}
