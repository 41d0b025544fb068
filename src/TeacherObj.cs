/*
 * Runs a teacher enemy as a per-frame state machine on top of EnemyBase. It waits until the player
 * is in range, then throws word shots on a timer, patrols between two x points around its spawn,
 * or waits and chases the player inside that band, depending on throwsInsults, patrolWalk and
 * chasesPlayer, checked in that order. SetState runs exit actions for the old state, zeroes
 * currentStateTime, then runs entry actions that set animator bools, motor velocity and facing.
 * TakeDamage reacts by instigator: a LondonPlayer hit stuns the teacher and delays its throwing or
 * chasing, while a PlayerBase hit makes it cry and walk to where the hit came from.
 */
using UnityEngine;

// GET ATTACKED: take damage, do something about it
public class TeacherObj : EnemyBase
{
    // STATE INFO
    enum STATES
    {
        WAIT_START,

        REVIVE, // revive on screen from OFFSCREEN
        COMPLIMENT, // complimenting London from far
        IDLE,
        WALK_TARGET_LEFT,
        WALK_TARGET_RIGHT,

        WALK_RIGHT,
        WALK_LEFT,

        CHASE_PLAYER_WAIT,
        CHASE_PLAYER_RIGHT,
        CHASE_PLAYER_LEFT
    }
    /// <summary>
    /// SetState zeroes the timer, and CHASE_PLAYER_WAIT also resets it or nudges it forward
    /// directly.
    /// </summary>
    STATES currentState;
    float currentStateTime;

    // Options for chasing the player
    public float walkSpeed = 2.5f;
    public float insultTimeThrow = 3.0f; // how often they throw
    public float firstInsultWaitTime = 3.0f;

    // The teacher moves between these two points
    public float leftPatrolX = -5.0f;
    public float rightPatrolX = 5.0f;

    /// <summary>
    /// These are band edges fixed in Start from the spawn position. Only x is used, as patrol turn
    /// points, chase limits and the zone where a chasing teacher stops.
    /// </summary>
    private Vector3 leftPatrolPos;
    private Vector3 rightPatrolPos;

    // They just walk back and forth
    public bool throwsInsults;
    public bool patrolWalk;

    // chasePlayer
    float chasePlayerWaitTime = 1.0f;

    // SHOOT INSULT
    float throwTimer;

    // WALK TARGET
    float targetWalkX; // if you attack it, walk where you hit it

    /// <summary>
    /// This is the source of the word each shot carries. It is hidden during the first second of an
    /// IDLE stay and while the teacher is stunned.
    /// </summary>
    public WordPicker insultPicker;
    public ShotWord prefabShot;

    public ParticleSystem LondonHitFX;

    /// <summary>
    /// EnemyStart runs first so base setup is done before the patrol points are computed. The layer
    /// is saved so SetStunned(false) can restore it after a stun moved the object to layer 0, and
    /// ForceNextWord readies the first word before any throw.
    /// </summary>
    void Start()
    {
        EnemyStart();

        leftPatrolPos = new Vector3(leftPatrolX, 0, 0) + this.transform.position;
        rightPatrolPos = new Vector3(rightPatrolX, 0, 0) + this.transform.position;

        enemyLayer = this.gameObject.layer;

        if (insultPicker != null)
        {
            insultPicker.ForceNextWord();
        }
    }

    public AudioClip[] crySounds;

    /// <summary>
    /// The int form of Random.Range excludes its upper bound, so every index into crySounds is
    /// valid. Nothing plays without a 3D source or at least one clip.
    /// </summary>
    public void PlayCrySound()
    {
        if (audioSource3D != null && crySounds != null && crySounds.Length > 0)
        {
            audioSource3D.clip = crySounds[Random.Range(0, crySounds.Length)];
            audioSource3D.Play();
        }
    }

    /// <summary>
    /// hitStunned is set by LondonPlayer hits. It is cleared when the IDLE throw timer runs low,
    /// when leaving CHASE_PLAYER_WAIT, and when entering COMPLIMENT.
    /// </summary>
    bool hitStunned;
    int enemyLayer;

    void SetState(STATES newState)
    {
        // In the exit actions, leaving a walk-to-target state halts the motor and the walk
        // animation, and leaving CHASE_PLAYER_WAIT ends any stun.
        switch (currentState)
        {
            case STATES.WAIT_START:
                break;
            case STATES.COMPLIMENT:
                enemyArt.SetBool("isThrowing", false);
                break;
            case STATES.IDLE:
                break;
            case STATES.WALK_TARGET_LEFT:
                cMotor.SetVelocityX(0);
                enemyArt.SetBool("isWalking", false);
                break;
            case STATES.WALK_TARGET_RIGHT:
                cMotor.SetVelocityX(0);
                enemyArt.SetBool("isWalking", false);
                break;
            case STATES.CHASE_PLAYER_WAIT:
                cMotor.SetVelocityX(0);
                this.SetStunned(false);
                break;
            case STATES.CHASE_PLAYER_RIGHT:
                this.myCollider.enabled = true; // enable collider
                cMotor.SetVelocityX(walkSpeed);
                break;
            case STATES.CHASE_PLAYER_LEFT:
                this.myCollider.enabled = true; // enable collider
                cMotor.SetVelocityX(-walkSpeed);
                break;
        }

        currentState = newState;
        currentStateTime = 0;

        // In the entry actions, each walking state sets the animator, re-enables the collider,
        // sets the motor's x velocity, records moveDirection and flips the art to match it.
        switch (currentState)
        {
            case STATES.REVIVE:
                // REVIVE refills health, and Update moves on to IDLE on the next frame.
                health = healthMax;
                break;
            case STATES.IDLE:
                enemyArt.SetBool("isWalking", false);
                cMotor.SetVelocityX(0);
                break;
            case STATES.WALK_TARGET_RIGHT:
                enemyArt.SetBool("isWalking", true);
                this.myCollider.enabled = true; // enable collider
                cMotor.SetVelocityX(walkSpeed);
                moveDirection = MOVE_DIRECTION.RIGHT;
                CheckFlip_MoveDirectionNew();
                break;
            case STATES.WALK_TARGET_LEFT:
                enemyArt.SetBool("isWalking", true);
                this.myCollider.enabled = true; // enable collider
                cMotor.SetVelocityX(-walkSpeed);
                moveDirection = MOVE_DIRECTION.LEFT;
                CheckFlip_MoveDirectionNew();
                break;
            case STATES.WALK_RIGHT:
                enemyArt.SetBool("isWalking", true);
                this.myCollider.enabled = true; // enable collider
                cMotor.SetVelocityX(walkSpeed);
                moveDirection = MOVE_DIRECTION.RIGHT;
                CheckFlip_MoveDirectionNew();
                break;
            case STATES.WALK_LEFT:
                enemyArt.SetBool("isWalking", true);
                this.myCollider.enabled = true; // enable collider
                cMotor.SetVelocityX(-walkSpeed);
                moveDirection = MOVE_DIRECTION.LEFT;
                CheckFlip_MoveDirectionNew();
                break;
            case STATES.CHASE_PLAYER_WAIT:
                enemyArt.SetBool("isWalking", false);
                cMotor.SetVelocityX(0);
                // The wait lasts a random 1 to 2 s. TakeDamage replaces it with 5 s after this
                // entry has run.
                chasePlayerWaitTime = 1.0f + Random.Range(0.0f, 1.0f);
                break;
            case STATES.CHASE_PLAYER_RIGHT:
                enemyArt.SetBool("isWalking", true);
                this.myCollider.enabled = true; // enable collider
                cMotor.SetVelocityX(walkSpeed);
                moveDirection = MOVE_DIRECTION.RIGHT;
                CheckFlip_MoveDirectionNew();
                break;
            case STATES.CHASE_PLAYER_LEFT:
                enemyArt.SetBool("isWalking", true);
                this.myCollider.enabled = true; // enable collider
                cMotor.SetVelocityX(-walkSpeed);
                moveDirection = MOVE_DIRECTION.LEFT;
                CheckFlip_MoveDirectionNew();
                break;
            case STATES.COMPLIMENT:
                this.SetStunned(false);
                enemyArt.SetBool("isThrowing", true);
                break;
        }
    }

    void SetStunned(bool value)
    {
        hitStunned = value;
        if (value)
        {
            gameObject.layer = 0; // Make it so the bike starts colliding with it
        }
        else
        {
            gameObject.layer = enemyLayer;
        }
    }

    void ShootInsult()
    {
        // The shot spawns one unit above the art and heads up and toward the side the art faces,
        // taken from the sign of its x scale, so a scale of -1 gives direction (-1, 1).
        if (OnScreen() && prefabShot != null)
        {
            ShotWord shot = Instantiate<ShotWord>(prefabShot, enemyArt.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
            if (shot != null)
            {
                shot.SetText(insultPicker.wordIndex, enemyArt.transform.localScale.x);
                shot.ShotStart(new Vector2(enemyArt.transform.localScale.x > 0 ? 1 : -1, 1), this.gameObject);

                shot.myOwner = this.gameObject;
                // The picker is advanced only after a shot, so each throw carries a new word.
                insultPicker.ForceNextWord();
            }
        }
    }

    /// <summary>
    /// Sets the sign of the art's x scale from moveDirection while keeping its magnitude, takes z
    /// from the root transform, and then lets the picker flip with the object.
    /// </summary>
    protected void CheckFlip_MoveDirectionNew()
    {
        if (moveDirection == MOVE_DIRECTION.RIGHT)
        {
            enemyArt.transform.localScale = new Vector3(1 * Mathf.Abs(enemyArt.transform.localScale.x), enemyArt.transform.localScale.y, this.transform.localScale.z);
        }
        else
        {
            enemyArt.transform.localScale = new Vector3(-1 * Mathf.Abs(enemyArt.transform.localScale.x), enemyArt.transform.localScale.y, this.transform.localScale.z);
        }

        if (insultPicker != null)
        {
            insultPicker.CheckFlip(this.gameObject);
        }
    }

    /// <summary>
    /// Turns toward the target player and records that side in moveDirection, with equal x counting
    /// as right. Nothing happens without a target.
    /// </summary>
    void CheckFacingDir()
    {
        if (targetPlayer != null)
        {
            if (targetPlayer.transform.position.x < this.transform.position.x)
            {
                enemyArt.transform.localScale = new Vector3(-1 * Mathf.Abs(enemyArt.transform.localScale.x), enemyArt.transform.localScale.y, this.transform.localScale.z);
                moveDirection = MOVE_DIRECTION.LEFT;
            }
            else
            {
                enemyArt.transform.localScale = new Vector3(1 * Mathf.Abs(enemyArt.transform.localScale.x), enemyArt.transform.localScale.y, this.transform.localScale.z);
                moveDirection = MOVE_DIRECTION.RIGHT;
            }

            if (insultPicker != null)
            {
                insultPicker.CheckFlip(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Always returns false, reacting by instigator rather than changing health here. The
    /// LondonPlayer check runs first, so an instigator carrying both components takes that branch.
    /// </summary>
    public override bool TakeDamage(DamageInfo damageInfo)
    {
        // INSTIGATOR really matters for action response
        if (damageInfo.instigator != null && damageInfo.instigator.GetComponent<LondonPlayer>() != null)
        {
            // Taking damage from yourself, while charging, is a celebration
            if (!hitStunned)
            {
                // Sound, effect and hiding the picker happen only on the hit that starts a stun.
                // Repeat hits while stunned just renew the timers below.
                SoundManager.staticThis.PlaySound(SoundManager.staticThis.studentHelped);

                Instantiate<ParticleSystem>(this.LondonHitFX).transform.position = this.transform.position;

                if (insultPicker != null)
                {
                    insultPicker.gameObject.SetActive(false);
                }
            }

            SetStunned(true);

            if (throwsInsults)
            {
                // IDLE counts this 5 s down, ends the stun once it drops below 0.5 s (about 4.5 s
                // later), and throws when it reaches 0.
                throwTimer = 5.0f;
            }
            else
            {
                if (currentState != STATES.CHASE_PLAYER_WAIT)
                {
                    SetState(STATES.CHASE_PLAYER_WAIT);
                }

                // This is set after SetState because entering CHASE_PLAYER_WAIT draws a 1 to 2 s
                // wait that would otherwise replace it. If the teacher was already waiting,
                // currentStateTime is not reset, so the 5 s counts from the earlier entry.
                chasePlayerWaitTime = 5.0f;
            }
        }
        else if (damageInfo.instigator != null && damageInfo.instigator.GetComponent<PlayerBase>() != null)
        {
            SoundManager.staticThis.PlaySound(SoundManager.staticThis.playerTakeDamage, 1.2f);

            PlayCrySound();

            FollowToTarget(damageInfo.instigator.transform.position.x);
        }

        return false;
    }

    /// <summary>
    /// Picks a walk direction toward newTargetX, and a target at the teacher's own x goes left. The
    /// walk states stop once past the target or against a wall.
    /// </summary>
    public void FollowToTarget(float newTargetX)
    {
        targetWalkX = newTargetX;
        if (targetWalkX > this.transform.position.x)
        {
            SetState(STATES.WALK_TARGET_RIGHT);
        }
        else
        {
            SetState(STATES.WALK_TARGET_LEFT);
        }
    }
    // Update is called once per frame
    void Update()
    {
        float oldStateTime = currentStateTime;
        float delta = Time.deltaTime;
        currentStateTime += delta;

        // Gravity is added to the motor's y velocity every frame, in every state.
        cMotor.SetVelocityY(cMotor.Velocity.y + gravity * delta);

        switch (currentState)
        {
            case STATES.WAIT_START:
                CheckPlayerInRange();
                if (playerInRange)
                {
                    // The first throw waits firstInsultWaitTime, counted down only while in IDLE.
                    throwTimer = firstInsultWaitTime;
                    SetState(STATES.IDLE);
                }
                break;

            // THEN IDLES UNTIL hit
            case STATES.IDLE:
                if (!hitStunned)
                {
                    CheckFacingDir();
                }

                if (throwsInsults)
                {
                    // If hit, then delay insult or turn off insults
                    if (insultPicker != null)
                    {
                        if (currentStateTime < 1.0f || hitStunned)
                        {
                            insultPicker.gameObject.SetActive(false);
                        }
                        else
                        {
                            insultPicker.gameObject.SetActive(true);
                        }
                    }

                    throwTimer -= Time.deltaTime;

                    if (hitStunned)
                    {
                        if (throwTimer < 0.5f)
                        {
                            if (insultPicker != null)
                            {
                                insultPicker.gameObject.SetActive(true);
                            }

                            this.SetStunned(false);
                        }
                    }

                    // With insultTimeThrow at 3, the timer runs only in IDLE, so a throw comes
                    // after 3 s there plus 0.4 s in COMPLIMENT, about every 3.4 s.
                    if (throwTimer <= 0.0f)
                    {
                        throwTimer = insultTimeThrow;
                        SetState(STATES.COMPLIMENT);
                    }
                }
                else if (patrolWalk)
                {
                    // CheckFacingDir points the teacher toward the player first, and the edge
                    // checks below override that once it reaches or passes a patrol point.
                    CheckFacingDir();

                    // Between two points
                    if (moveDirection == MOVE_DIRECTION.RIGHT)
                    {
                        if (this.transform.position.x >= rightPatrolPos.x)
                        {
                            moveDirection = MOVE_DIRECTION.LEFT;
                        }
                    }
                    else if (moveDirection == MOVE_DIRECTION.LEFT)
                    {
                        if (this.transform.position.x <= leftPatrolPos.x)
                        {
                            moveDirection = MOVE_DIRECTION.RIGHT;
                        }
                    }

                    CheckFlip_MoveDirectionNew();

                    // Entering a walk state sets moveDirection to the same side, so the second
                    // check cannot fire after the first.
                    if (moveDirection == MOVE_DIRECTION.RIGHT)
                    {
                        SetState(STATES.WALK_RIGHT);
                    }

                    if (moveDirection == MOVE_DIRECTION.LEFT)
                    {
                        SetState(STATES.WALK_LEFT);
                    }
                }
                else if (chasesPlayer)
                {
                    // stop walking when they get too close
                    if (this.transform.position.x > leftPatrolPos.x && this.transform.position.x < rightPatrolPos.x)
                    {
                        // Inside the band, with edges excluded, the teacher goes to wait. Outside
                        // it, the teacher only turns to face the player.
                        SetState(STATES.CHASE_PLAYER_WAIT);
                    }
                    else
                    {
                        CheckFacingDir();
                    }
                }
                break;
            case STATES.CHASE_PLAYER_WAIT:
                // This is saved to detect a facing change made by CheckFacingDir.
                var lastMoveDirection = moveDirection;

                if (!hitStunned)
                {
                    CheckFacingDir();
                }
                

                // they are kind of freaked out by you. hang out less to realize the player is close.
                if (lastMoveDirection != moveDirection)
                {
                    // Each facing change raises the elapsed time by 0.5 s, so the wait ends sooner
                    // when the player crosses sides.
                    currentStateTime += 0.5f;
                }

                // Once the wait is over, the teacher acts only if the player is strictly inside
                // the band. Otherwise it stays here and repeats this check every frame.
                if (currentStateTime > chasePlayerWaitTime)
                {
                    if (targetPlayer.transform.position.x < rightPatrolPos.x &&
                    targetPlayer.transform.position.x > leftPatrolPos.x)
                    {
                        // The timer is reset so the next decision comes after another full wait,
                        // even when the teacher is already within the margin and does not move.
                        currentStateTime = 0;
                        float distToPlayer = 0.5f;

                        // The 0.5 margin gives a 1-unit band around the player; a teacher inside it
                        // does not chase.
                        if (this.transform.position.x < targetPlayer.transform.position.x - distToPlayer)
                        {
                            SetState(STATES.CHASE_PLAYER_RIGHT);
                        }
                        else if (this.transform.position.x > targetPlayer.transform.position.x + distToPlayer)
                        {
                            SetState(STATES.CHASE_PLAYER_LEFT);
                        }

                        CheckFacingDir();
                    }
                }

                break;
            case STATES.CHASE_PLAYER_RIGHT:
                // Run to the right until run into patrol boundary
                if (cMotor.IsGrounded && cMotor.IsAgainstRightWall)
                {
                    SetState(STATES.CHASE_PLAYER_WAIT);
                }

                // The chase also stops at the right edge or once the teacher is past the player's
                // x. Any stop goes back to CHASE_PLAYER_WAIT for a new decision.
                if (this.transform.position.x >= rightPatrolPos.x)
                {
                    SetState(STATES.CHASE_PLAYER_WAIT);
                }
                else if (this.transform.position.x > targetPlayer.transform.position.x)
                {
                    SetState(STATES.CHASE_PLAYER_WAIT);
                }

                break;
            case STATES.CHASE_PLAYER_LEFT:
                // Run to the left until run into patrol boundary
                if (cMotor.IsGrounded && cMotor.IsAgainstLeftWall)
                {
                    SetState(STATES.CHASE_PLAYER_WAIT);
                }

                // This mirrors the right chase: it stops at the left edge or once the teacher is
                // left of the player.
                if (this.transform.position.x <= leftPatrolPos.x)
                {
                    SetState(STATES.CHASE_PLAYER_WAIT);
                }
                else if (this.transform.position.x < targetPlayer.transform.position.x)
                {
                    SetState(STATES.CHASE_PLAYER_WAIT);
                }

                break;
            case STATES.WALK_TARGET_RIGHT:
                // The walk stops once past targetWalkX or when blocked by a wall, and IDLE then
                // chooses the next behaviour.
                if (this.transform.position.x > targetWalkX)
                {
                    SetState(STATES.IDLE);
                }
                else if (cMotor.IsAgainstRightWall)
                {
                    SetState(STATES.IDLE);
                }

                break;
            case STATES.WALK_TARGET_LEFT:
                if (this.transform.position.x < targetWalkX)
                {
                    SetState(STATES.IDLE);
                }
                else if (cMotor.IsAgainstLeftWall)
                {
                    SetState(STATES.IDLE);
                }
                break;

            case STATES.WALK_RIGHT:
                // At the edge the teacher halts, turns left and returns to IDLE, which starts the
                // next walk on the following frame.
                if (this.transform.position.x >= rightPatrolPos.x)
                {
                    cMotor.SetVelocityX(0);
                    moveDirection = MOVE_DIRECTION.LEFT;
                    CheckFlip_MoveDirectionNew();
                    SetState(STATES.IDLE);
                }
                break;
            case STATES.WALK_LEFT:
                if (this.transform.position.x <= leftPatrolPos.x)
                {
                    cMotor.SetVelocityX(0);
                    moveDirection = MOVE_DIRECTION.RIGHT;
                    CheckFlip_MoveDirectionNew();
                    SetState(STATES.IDLE);
                }
                break;

            case STATES.COMPLIMENT:
                // Shoot insult after 1/4 a second.
                float firstShot = 0.25f;
                float totalAnim = 0.4f;

                // oldStateTime makes the shot fire only on the frame that crosses 0.25 s. The else
                // means that same frame cannot also end the state, which ends at 0.4 s or later.
                if (oldStateTime <= firstShot && currentStateTime > firstShot)
                {
                    ShootInsult();
                }
                else if (currentStateTime >= totalAnim)
                {
                    SetState(STATES.IDLE);
                }

                break;
            case STATES.REVIVE:
                SetState(STATES.IDLE);
                break;
        }
    }
}
