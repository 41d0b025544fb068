/*
 * Damage volume, such as a shot, that hurts each enemy at most once. Trigger contacts with
 * Enemy-tagged objects go to Colliding. Colliding remembers every object already hit and sends a
 * SHOT DamageInfo naming myOwner and this object. With a positive colliderLifetime, the collider
 * and component switch off after that many seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageEnemyObj : MonoBehaviour
{
    public int damageAmount = 1;
    Collider2D myColl;
    public float colliderLifetime;
    float lifetime;
    string enemyTag = "Enemy";

    GameObject lastHitObj;
    public GameObject myOwner;

    List<GameObject> ignoreList;

    void Start()
    {
        myColl = gameObject.GetComponent<Collider2D>();
        ignoreList = new List<GameObject>(10);
    }

    void Update()
    {
        lifetime += Time.deltaTime;

        // A colliderLifetime of 0 or less keeps the collider on for good.
        if (colliderLifetime > 0
            && myColl.enabled
            && lifetime >= colliderLifetime)
        {
            myColl.enabled = false;
            enabled = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        bool enemyVal = collision.gameObject.CompareTag(enemyTag);
        // Colliding reads lastHitObj rather than a parameter, so it must be set before the call.
        lastHitObj = collision.gameObject;

        if (enemyVal)
        {
            Colliding(true);
        }
    }

    void Colliding(bool isEnemy)
    {
        // only damage a single factor once - dont iframe damage
        if (!ignoreList.Contains(lastHitObj))
        {
            // Every object hit is added to the list, enemy or not, and never removed.
            ignoreList.Add(lastHitObj);

            if (isEnemy)
            {
                EnemyBase touchedEnemy = lastHitObj.gameObject.GetComponent<EnemyBase>();

                // if has a health script that can take damage, do damage
                if (touchedEnemy != null && touchedEnemy.canTakeDamage)
                {
                    touchedEnemy.TakeDamage(DamageInfo.GetDamageInfo(damageAmount, DamageInfo.DAMAGE_TYPE.SHOT, myOwner, this.gameObject));
                }
            }
        }
    }
}
