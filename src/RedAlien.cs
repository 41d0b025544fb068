/*
 * An enemy that waits until the player is within triggerActiveRange of its x, then flies a sine
 * path around a centre that drifts at flySpeedX and flySpeedY. Update runs a state machine:
 * WAIT_START checks range, FIRST_DELAY lasts one frame and seeds the move clock, ATTACK moves the
 * enemy, and STUNNED_DEAD waits stunTime before REVIVE refills health. Dying plays a sound, spawns
 * an optional particle effect and destroys the object.
 */
using UnityEngine;

public class RedAlien : EnemyBase
{
    private enum STATES
    {
        WAIT_START, FIRST_DELAY,
        ATTACK, STUNNED_DEAD, REVIVE,
    }
    
    private STATES currentState = STATES.WAIT_START;
    private float currentStateTime;

    private float startX;
    private float startY;

    private Vector3 leftPatrolPos;
    private Vector3 rightPatrolPos;

    private Vector3 upPatrolPos;
    private Vector3 downPatrolPos;

    public float flySpeedY = 1f;

    public float yOffsetTime = 0f;
    private float moveTime;

    public float startDelayTime = 0f;
    private float stunTime = 10f;

    public ParticleSystem particleDieFX;
    public bool vertical = true;

    public float leftPatrolX = -1f;
    public float rightPatrolX = 1f;

    public float upPatrolY = 1f;
    public float downPatrolY = -1f;

    public float flySpeedX = -1f; 
    public float sineSizeX = 1f;
    public float sineSizeY = 1f;
    public float sineSpeedX = 1f;
    public float sineSpeedY = 1f;

    private float startScaleX;
    // Use this for initialization
    void Awake ()
    {
        // Kept off until the player first comes in range, when WAIT_START sets it to true.
        activeForCamera = false;
    }

    void Start()
    {
        EnemyStart();

        startX = this.transform.position.x;
        startY = this.transform.position.y;

        leftPatrolPos = new Vector3(leftPatrolX, 0f, 0f) + this.transform.position;
        rightPatrolPos = new Vector3(rightPatrolX, 0f, 0f) + this.transform.position;

        upPatrolPos = new Vector3(0f, upPatrolY, 0f) + this.transform.position;
        downPatrolPos = new Vector3(0f, downPatrolY, 0f) + this.transform.position;


        startScaleX = enemyArt.transform.localScale.x;
    }

    void SetState(STATES newState)
    {
        STATES oldState = currentState;
        // Leaving the stunned state restores the collider before the new state's own setup runs.
        if (oldState == STATES.STUNNED_DEAD)
        {
            myCollider.enabled = true;
        }
        currentState = newState;
        currentStateTime = 0f;

        
        switch (currentState)
        {
            case STATES.REVIVE:
                health = healthMax;
                break;
            case STATES.STUNNED_DEAD:
                myCollider.enabled = false;
                break;
        }
    }

    public override void DoDeath()
    {
        SoundManager.staticThis.PlaySound(SoundManager.staticThis.shooterEnemyDie, Random.Range(0.85f, 1.10f));
        if (particleDieFX != null)
        {
            ParticleSystem fxObj = Instantiate(particleDieFX);
            fxObj.transform.position = this.transform.position;
        }
        Destroy(this.gameObject);
    }

    public void CheckPlayerInRangeX()
    {
        // Only the player's x is tested, against a threshold triggerActiveRange to the left, and a
        // player anywhere to the right counts as in range. Example: an alien at x 10 with a range
        // of 4 triggers once the player passes x 6.
        if (PlayerBase.staticThis.transform.position.x > this.transform.position.x - triggerActiveRange)
        {
            PlayerInRange(PlayerBase.staticThis.gameObject);
        }
    }

    // Update is called once per frame
    void Update ()
    {
        Vector3 pos = this.transform.position;
        currentStateTime += Time.deltaTime;

        // The move clock runs in ATTACK and every later state, because it relies on the enum's
        // order.
        if (currentState > STATES.FIRST_DELAY)
        {
            moveTime += Time.deltaTime;
        }

        switch (currentState)
        {
            case STATES.WAIT_START:
                CheckPlayerInRangeX();
                if (playerInRange)
                {
                    activeForCamera = true;
                    SetState(STATES.FIRST_DELAY);
                }
                break;
            case STATES.FIRST_DELAY:
                SetState(STATES.ATTACK);
                // This is set after SetState, so the first ATTACK frame starts at startDelayTime;
                // aliens with different values then sit at different points on the same sine.
                moveTime = startDelayTime;
                break;
            case STATES.ATTACK:

                // x and y are each a sine about the drifting centre, and yOffsetTime shifts only
                // the phase of y. Example: with sineSizeX 1 and sineSpeedX 1, a moveTime of about
                // 1.57 puts x one unit right of startX.
                this.transform.position = new Vector3(sineSizeX * Mathf.Sin(sineSpeedX * moveTime) + startX, sineSizeY * Mathf.Sin(sineSpeedY * (moveTime + yOffsetTime)) + startY, this.transform.position.z);

                startX += this.flySpeedX * Time.deltaTime;
                startY += this.flySpeedY * Time.deltaTime;
                break;
            case STATES.STUNNED_DEAD:
                if (currentStateTime > stunTime)
                {
                    SetState(STATES.REVIVE);
                }
                break;
        }
    }
}
