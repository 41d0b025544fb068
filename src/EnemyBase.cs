using UnityEngine;

using Lightbug.Kinematic2D.Core;

/// <summary>
/// Base of every enemy: motor, art facing, health and the damage entry point that shots and
/// hitboxes call.
/// </summary>
public class EnemyBase : MonoBehaviour
{
    public enum MOVE_DIRECTION { LEFT, RIGHT }

    protected CharacterMotor cMotor;
    public Animator enemyArt;
    protected Collider2D myCollider;

    public int health = 1;
    public int healthMax = 1;
    public float gravity = -10f;

    protected GameObject targetPlayer;
    protected bool playerInRange;
    public float triggerActiveRange = 10f;
    public bool activeForCamera = true;

    public MOVE_DIRECTION moveDirection = MOVE_DIRECTION.RIGHT;
    public bool chasesPlayer;
    public bool canDie = true;
    public bool canTakeDamage = true;

    protected float artScaleX;
    public AudioSource audioSource3D;

    /// <summary>
    /// Subclasses call this first in their Start, before using the motor, collider or art scale.
    /// </summary>
    protected void EnemyStart()
    {
        cMotor = GetComponent<CharacterMotor>();
        myCollider = GetComponent<Collider2D>();
        health = healthMax;
        artScaleX = Mathf.Abs(enemyArt.transform.localScale.x);
    }

    public void PlayerInRange(GameObject player)
    {
        playerInRange = true;
        targetPlayer = player;
    }

    protected void CheckPlayerInRange()
    {
        if (Vector2.Distance(PlayerBase.staticThis.transform.position, transform.position) <= triggerActiveRange)
        {
            PlayerInRange(PlayerBase.staticThis.gameObject);
        }
        else
        {
            playerInRange = false;
        }
    }

    protected void CheckFlip_MoveDirection()
    {
        if (moveDirection == MOVE_DIRECTION.RIGHT)
        {
            enemyArt.transform.localScale = new Vector3(artScaleX, enemyArt.transform.localScale.y, enemyArt.transform.localScale.z);
        }
        else
        {
            enemyArt.transform.localScale = new Vector3(-artScaleX, enemyArt.transform.localScale.y, enemyArt.transform.localScale.z);
        }
    }

    public bool OnScreen()
    {
        return InsideViewport(Camera.main.WorldToViewportPoint(transform.position));
    }

    public static bool InsideViewport(Vector3 vPos)
    {
        return DoorPortal.InsideViewport(vPos);
    }

    /// <summary>
    /// Returns true when the hit was taken. An enemy that cannot die takes nothing; a hit handled
    /// by UsedCompliment does not touch health.
    /// </summary>
    public virtual bool TakeDamage(DamageInfo damageInfo)
    {
        if (!canDie)
        {
            return false;
        }

        if (UsedCompliment(damageInfo))
        {
            return true;
        }

        health -= damageInfo.damageAmount;
        if (health <= 0)
        {
            health = 0;
            DoDeath();
        }
        else
        {
            DoHurt();
        }

        return true;
    }

    public virtual bool UsedCompliment(DamageInfo damageInfo)
    {
        return false;
    }

    public virtual void DoDeath()
    {
        Destroy(this.gameObject);
    }

    public virtual void DoHurt()
    {
        Debug.Log(" DoHurt " + this);
    }
}
