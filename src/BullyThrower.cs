/*
 * Drives an enemy through a frame-by-frame state machine. Update advances currentStateTime,
 * applies gravity, refreshes the animator through UpdateArt and then runs the branch for
 * currentState, while SetState runs exit work for the old state and entry work for the new one.
 * Depending on its flags, the enemy throws words or balls at the player, patrols between two
 * bounds, chases the player inside them, hops when the player is inside them, or walks out through
 * an exit door. Compliments shrink it by draining evilHealth until it dies, and insults grow it
 * back. The insult picker is hidden after each throw and each hurt, and is shown again when
 * hideInsultPickerTime runs out.
 */
using UnityEngine;

public class BullyThrower : EnemyBase
{
    /// <summary>
    /// When true, IDLE faces the player and attacks on throwTimer. When false, IDLE chooses patrol,
    /// chase or jump behaviour instead.
    /// </summary>
    public bool throwsInsults = true;
    /// <summary>
    /// Seconds between throws. It is also the base for how long the insult picker stays hidden
    /// after a throw, which is this value minus 0.40 s.
    /// </summary>
    public float insultTimeThrow=3f;

    /// <summary>
    /// WAIT_START waits for the player to come in range, and the DOOR states walk the enemy out
    /// through exitDoor. HURT is also where a dead enemy stays for good.
    /// </summary>
    enum STATES
    {
        WAIT_START,
        REVIVE,
        IDLE,
        IDLE_DOOR_WAIT,
        ATTACK,
        WALK_RIGHT,
        WALK_LEFT,
        CHASE_PLAYER_WAIT,
        CHASE_PLAYER_RIGHT,
        CHASE_PLAYER_LEFT,
        JUMP_UP,
        HURT,
        DOOR_EXIT_WAIT,
    };

    /// <summary>
    /// Starts in IDLE rather than WAIT_START, with throwTimer at 0, so a thrower that finds the
    /// player in range attacks on its first frame. IDLE drops back to WAIT_START once the player
    /// leaves range.
    /// </summary>
    private STATES currentState= STATES.IDLE;
    /// <summary>
    /// Seconds spent in the current state. SetState resets it to 0 and Update adds Time.deltaTime
    /// each frame.
    /// </summary>
    float currentStateTime=0f;
    /// <summary>
    /// Delay before the first throw after WAIT_START sees the player, used only when there is no
    /// exitDoor.
    /// </summary>
    public float firstInsultWaitTime = 3f;
    /// <summary>
    /// Seconds IDLE waits before a jumping enemy may hop. JUMP_UP lands back in IDLE with a fresh
    /// timer, so hops repeat about once per this wait plus airtime.
    /// </summary>
    private float jumpTimeWait = 1f;
    /// <summary>
    /// Seconds HURT lasts before returning to IDLE. A dead enemy, with health 0, never leaves HURT.
    /// </summary>
    public float hurtTime = 5f;
    private float stunTime = 10f;
    /// <summary>
    /// Amount added to or removed from artScaleX and from the x and y of transform.localScale for
    /// each point of evilHealth.
    /// </summary>
    private float evilScaleAdd=0.3f;

    public bool patrolWalk=false;
    /// <summary>
    /// Offsets from the spawn position, which Start turns into world positions. They bound
    /// patrolling, chasing and jumping.
    /// </summary>
    public float leftPatrolX=-5f;
    public float rightPatrolX=5f;
    /// <summary>
    /// Pause in CHASE_PLAYER_WAIT before each new chase step.
    /// </summary>
    private float chasePlayerWaitTime = 1f;
    public float walkSpeed=4f;
    public float jumpSpeed=4.5f;
    public bool canJump = true;
    /// <summary>
    /// Countdown to the next throw in IDLE. It is reset to insultTimeThrow on each attack and on
    /// each hurt.
    /// </summary>
    private float throwTimer=0.0f;
    /// <summary>
    /// Compliments left before death. Start sets it from evilHealthMax, and insults raise it up to
    /// evilHealthMax. While it is 0, compliments have no effect.
    /// </summary>
    private int evilHealth = 0;
    public int evilHealthMax = 0;

    private Vector3 leftPatrolPos;
    private Vector3 rightPatrolPos;

    public GameObject triggerOnDeath;
    public bool disappearOnDeath = false;
    public ParticleSystem particleDieFX;

    public bool finalBoss = false;
    
    public GameObject prefabShotStartFX;
    public ShotWord prefabShot;
    public ShotWord prefabShotAlt;
    public DodgeBall prefabBall;
    /// <summary>
    /// Shots left, where -1 means unlimited. ShootInsult decrements it per shot, so reaching 0
    /// stops all throwing.
    /// </summary>
    public int shootCountMax = -1;
    /// <summary>
    /// Side of exitDoor the enemy was on when it entered IDLE_DOOR_WAIT. It decides which way the
    /// enemy walks to reach the door.
    /// </summary>
    private bool startLeftOfDoor = true;

    public SpawnerDoor exitDoor;
    public float idleDoorWaitTime = 3f;

    public WordPicker insultPicker;
    /// <summary>
    /// Countdown until UpdateArt shows the insult picker again, paused. A value of 0 or below means
    /// no reveal is pending.
    /// </summary>
    private float hideInsultPickerTime = 0f;

    
    public AudioClip[] crySounds;
    public AudioClip[] laughSounds;
    /// <summary>
    /// EnemyStart runs first, then the patrol bounds become world positions around the spawn point.
    /// The picker starts hidden in both branches, but the reveal is scheduled only for a word
    /// thrower, insultTimeThrow minus 0.40 s later (2.6 s with the default 3).
    /// </summary>
    void Start()
    {
        EnemyStart();

        leftPatrolPos = new Vector3(leftPatrolX, 0f, 0f)+transform.position;
        rightPatrolPos = new Vector3(rightPatrolX, 0f, 0f)+transform.position;

        if(throwsInsults && prefabShot!=null)
        {
            hideInsultPickerTime = insultTimeThrow-0.40f;
            insultPicker.gameObject.SetActive(false);
        }
        else
        {
            insultPicker.gameObject.SetActive(false);
        }
		// Starting evilHealth is evilHealthMax minus 2 when the max is above 2 (a max of 5 gives
		// 3), 1 for a max of 1 or 2, and otherwise 0. Above 2 the enemy starts two points below
		// its cap, so insults can grow it.
		if(evilHealthMax>2)
		{
			evilHealth = evilHealthMax-2;
		}
        else if(evilHealthMax>0)
        {
					evilHealth = 1;
        }

    }

    /// <summary>
    /// Runs the old state's exit step first, which clears its animator flag and, after HURT,
    /// re-enables the collider. It then resets currentStateTime and runs the new state's entry
    /// step. Entering the same state again repeats both steps and restarts its timer.
    /// </summary>
    void SetState(STATES newState)
    {
        switch(currentState)
        {
            case STATES.ATTACK:
            enemyArt.SetBool("isThrowing", false);
            break;
            case STATES.HURT:
            enemyArt.SetBool("isHurting", false);
            myCollider.enabled = true;
            break;
        }

        currentState = newState;
        currentStateTime = 0f;

        switch(currentState)
        {
            
            case STATES.REVIVE:
            // REVIVE restores health here, and Update sends the enemy straight on to IDLE on the
            // next frame.
            health = healthMax;
            break;
            
            case STATES.IDLE:
            cMotor.SetVelocityX(0f);
            break;
            
            case STATES.WAIT_START: 
            cMotor.SetVelocityX(0f);
                break;
            
            case STATES.JUMP_UP:
                myCollider.enabled = true;
                StartJump(true);
                break;
            
            case STATES.DOOR_EXIT_WAIT:
                cMotor.SetVelocityX(0f);
                // Clears canDie for the last second before DOOR_EXIT_WAIT destroys the object.
                canDie = false;
            break;
            
            case STATES.IDLE_DOOR_WAIT:
            cMotor.SetVelocityX(0f); 
                if(exitDoor!=null)
                {
                    // The side is recorded once, on entry, and IDLE_DOOR_WAIT later walks toward
                    // the door from it. Standing exactly at the door's x counts as left.
                    if(transform.position.x > exitDoor.transform.position.x)
                    {
                        startLeftOfDoor =false;
                    }
                    else
                    {
                        startLeftOfDoor = true;
                    }
                }
            break;
            
            case STATES.ATTACK:
                enemyArt.SetBool("isThrowing", true);
            break;

            case STATES.HURT:
                {
					SoundManager.staticThis.PlaySound(SoundManager.staticThis.playerTakeDamage, 1.2f);
                    // A hurt delays the next throw by a full insultTimeThrow. It also hides the
                    // picker until hurtTime + insultTimeThrow - 0.40 s from now (7.6 s with the
                    // defaults 5 and 3). StartJump(false) gives a silent hop, and the collider
                    // stays off until SetState leaves HURT.
                    throwTimer = insultTimeThrow;
                    hideInsultPickerTime = hurtTime+insultTimeThrow-0.40f;
                    insultPicker.gameObject.SetActive(false);
                    StartJump(false);
                    
                    enemyArt.SetBool("isHurting", true);
                    myCollider.enabled = false;
                    cMotor.SetVelocityX(0f);
                }
                break;

            case STATES.WALK_RIGHT:
                {
                    myCollider.enabled = true;
                    cMotor.SetVelocityX(walkSpeed);
                }
                break;
            
            case STATES.WALK_LEFT:
                {
                    myCollider.enabled = true;
                    cMotor.SetVelocityX(-walkSpeed);
                }
                break;

                case STATES.CHASE_PLAYER_WAIT:
                cMotor.SetVelocityX(0f);
                break;

                case STATES.CHASE_PLAYER_RIGHT:
                {
                    myCollider.enabled = true;
                    cMotor.SetVelocityX(walkSpeed);
                }
                break;
                
                case STATES.CHASE_PLAYER_LEFT:
                {
                    myCollider.enabled = true;
                    cMotor.SetVelocityX(-walkSpeed);
                }
                break;
        }
    }

    /// <summary>
    /// Launches upward at jumpSpeed and pushes the new vertical velocity and grounded flag to the
    /// animator at once, with walking turned off.
    /// </summary>
    void StartJump(bool playSound)
    {
        if (playSound)
        {
            SoundManager.staticThis.PlaySound3D(SoundManager.staticThis.npcJump, transform.position);
			
        }
       cMotor.ForceNotGroundedState();
       cMotor.SetVelocityY(jumpSpeed);
      

       enemyArt.SetFloat("velocityY", cMotor.Velocity.y);
       enemyArt.SetBool("isGrounded", cMotor.IsGrounded);
       enemyArt.SetBool("isWalking", false); 
    }
    /// <summary>
    /// Same as StartJump(true). The chase states use it to hop when a wall blocks the run.
    /// </summary>
    void StartJumpRun()
    {
         SoundManager.staticThis.PlaySound3D(SoundManager.staticThis.npcJump, transform.position);
       
       cMotor.ForceNotGroundedState();
       cMotor.SetVelocityY(jumpSpeed);

       enemyArt.SetFloat("velocityY", cMotor.Velocity.y);
       enemyArt.SetBool("isGrounded", cMotor.IsGrounded);
       enemyArt.SetBool("isWalking", false); 
    }

    /// <summary>
    /// Grounded flag from the last UpdateArt, kept so a landing (false, then true) can be detected.
    /// </summary>
    bool oldGrounded = true;
    /// <summary>
    /// Called from Update each frame, after gravity. It counts down the picker reveal only while
    /// health is above 0, and when the count reaches 0 the picker is shown but paused. In HURT only
    /// velocityY and isHurting are set, but oldGrounded is still updated, so a landing while hurt
    /// plays no sound.
    /// </summary>
    public virtual void UpdateArt()
    {
        if(throwsInsults && prefabShot!=null && health>0 && hideInsultPickerTime>0f)
        {
            hideInsultPickerTime-=Time.deltaTime;
            if(hideInsultPickerTime<=0f)
            {
                insultPicker.gameObject.SetActive(true);
                insultPicker.SetPause(true);
            }
        }
        enemyArt.SetFloat("velocityY", cMotor.Velocity.y);
       enemyArt.SetBool("isHurting", currentState==STATES.HURT);

        if(currentState!=STATES.HURT)
        {
        if (cMotor.IsGrounded)
        {
           bool oldWalking =enemyArt.GetBool("isWalking");
            enemyArt.SetBool("isWalking", cMotor.Velocity.x!=0f);
           bool newWalking = enemyArt.GetBool("isWalking");
         

           // The landing sound plays once, on the first grounded frame after an airborne one.
           if(!oldGrounded && cMotor.IsGrounded)
           {
                 SoundManager.staticThis.PlaySound3D(SoundManager.staticThis.npcLand, transform.position);
           }
        }
        // isGrounded may be written up to three times. The value that sticks is true whenever
        // cMotor is disabled, and cMotor.IsGrounded otherwise.
        enemyArt.SetBool("isGrounded", cMotor.IsGrounded);
        if (cMotor.enabled)
        {
           enemyArt.SetBool("isGrounded", cMotor.IsGrounded);
        }
        else
        {
            enemyArt.SetBool("isGrounded", true);
        }
        }

        oldGrounded = cMotor.IsGrounded;
    }

    /// <summary>
    /// Called once per ATTACK, when the state clock crosses 0.45 s. Nothing happens off screen,
    /// with no player, or while the player is leaving the level, and those skipped shots do not use
    /// up shootCountMax. A word shot is used if prefabShot is set, and a ball otherwise.
    /// </summary>
    void ShootInsult()
    {
        if(OnScreen() && PlayerBase.staticThis!=null && !PlayerBase.staticThis.PlayerExitingLevel())
        {
            if (shootCountMax == -1 || shootCountMax>0)
            {
                if (prefabShot != null)
                {
                    // The shot spawns 0.5 to the right (or to the left when the art is flipped)
                    // and 0.7 up. The start effect sits twice as far out, at 1.0.
                    float offsetX= 0.5f;
                Vector3 offsetPos= new Vector3(offsetX,0.7f,0f);
                Vector3 offsetStart= new Vector3(offsetX,0.7f,0f);
                if(enemyArt.transform.localScale.x<0f)
                {
                    offsetPos = new Vector3(-offsetX,0.7f,0f);
                    offsetStart= new Vector3(-offsetX,0.7f,0f);
                }
                    offsetStart.x *=2f;
                    if(prefabShotStartFX!=null)
                    {
                        GameObject thisShotFX = GameObject.Instantiate(prefabShotStartFX, transform.position+offsetStart, Quaternion.identity);
                        if(enemyArt.transform.localScale.x<0f)
                        {
                            thisShotFX.transform.localScale = new Vector3(-thisShotFX.transform.localScale.x, thisShotFX.transform.localScale.y, 1f);
                        }
                    }

                    // When an alternate prefab is set, each shot has a 1 in 2 chance of using it.
                    bool useAlt = (Random.Range(0, 2) == 1);
                    if(prefabShotAlt==null)
                    {
                        useAlt=false;
                    }

                    if(finalBoss && !useAlt && Random.Range(0, 2) == 1)
                    {
                        offsetStart.y *=2f;
                    }

                   
                    ShotWord newShot = GameObject.Instantiate(useAlt?prefabShotAlt:prefabShot, transform.position+(offsetPos), Quaternion.identity);
                    if (newShot != null)
                    {
                        // The word comes from the picker's current index, and both calls get the
                        // facing sign, +1 or -1. The picker then moves to its next word and hides
                        // for insultTimeThrow minus 0.40 s.
                        newShot.SetText(insultPicker.wordIndex, enemyArt.transform.localScale.x>0f?1f:-1f);
                        newShot.ShotStart(enemyArt.transform.localScale.x>0f?1f:-1f, this.gameObject);

                      
                        insultPicker.ForceNextWord();
                        hideInsultPickerTime = (insultTimeThrow-0.40f);
                        insultPicker.gameObject.SetActive(false);
                    }
                }
                else if (prefabBall != null)
                {
                    // A ball spawns 1 up and 0.8 forward and is given 400 × (facing, 0.5) as its
                    // start vector, for example (400, 200) when facing right.
                    DodgeBall newBall = GameObject.Instantiate(prefabBall, transform.position + new Vector3(0f, 1f, 0f) + 0.8f * new Vector3(enemyArt.transform.localScale.x>0f?1f:-1f, 0, 0), Quaternion.identity);
                    if (newBall != null)
                    {
                        float shotPower = 400f;
                        newBall.ShotStart(shotPower * new Vector2(enemyArt.transform.localScale.x>0f?1f:-1f, 0.5f), this.gameObject);
                    }
                }

                // The shot is counted even when neither prefab is set.
                if(shootCountMax!=-1)
                {
                shootCountMax--;
                }
            }
        }
    }

     /// <summary>
     /// Flips the enemy through the base class, then lets the insult picker follow the new facing.
     /// </summary>
     void CheckFlip_MoveDirectionHelper()
    {
        CheckFlip_MoveDirection();
        insultPicker.CheckFlip(this.gameObject);
    }

     /// <summary>
     /// Faces the target player by setting only the sign of the art's x scale, so its size is kept,
     /// and sets moveDirection to match. A player at the same x counts as being to the right.
     /// Without a target it does nothing.
     /// </summary>
     void CheckFacingDir()
    {
        if (targetPlayer != null)
        {
           
                if (targetPlayer.transform.position.x < transform.position.x)
                {
                    enemyArt.transform.localScale = new Vector3(-1f*Mathf.Abs(enemyArt.transform.localScale.x), enemyArt.transform.localScale.y, transform.localScale.z);
                    moveDirection = MOVE_DIRECTION.LEFT;
                }
                else
                {
                    enemyArt.transform.localScale = new Vector3(1f*Mathf.Abs(enemyArt.transform.localScale.x), enemyArt.transform.localScale.y, transform.localScale.z);
                    moveDirection = MOVE_DIRECTION.RIGHT;
                }
                insultPicker.CheckFlip(this.gameObject);
        }
    }

    /// <summary>
    /// Each compliment removes one point and shrinks the enemy by evilScaleAdd, and the point that
    /// reaches 0 calls DoDeath. For example, evilHealthMax 5 starts at 3, so three compliments
    /// kill, each shrinking x and y by 0.3.
    /// </summary>
    void LoseEvilHealth()
    {
        
        if(evilHealth>0)
        {
        evilHealth--;
        artScaleX -= evilScaleAdd;
        transform.localScale = transform.localScale - new Vector3(evilScaleAdd, evilScaleAdd, 0f);

        if(evilHealth<=0)
        {
            DoDeath();
        }
        }

    }

    /// <summary>
    /// Each insult adds one point and grows the enemy by the same amount, up to evilHealthMax. At
    /// the cap an insult changes nothing.
    /// </summary>
    void AddEvilHealth()
    {
        if(evilHealth<evilHealthMax)
        {
            evilHealth++;
        artScaleX += evilScaleAdd;
        transform.localScale = transform.localScale + new Vector3(evilScaleAdd, evilScaleAdd, 0f);

        }

    }
    
    /// <summary>
    /// Returns true for both compliments and insults, so both count as used on this enemy. Any
    /// other damage type returns false.
    /// </summary>
    override public bool UsedCompliment(DamageInfo damageInfo)
    {
        if(damageInfo.damageType== DamageInfo.DAMAGE_TYPE.COMPLIMENT)
        {
            SoundManager.staticThis.PlaySound(SoundManager.staticThis.studentHelped);
            LoseEvilHealth();
            return true;
        }
        else if(damageInfo.damageType== DamageInfo.DAMAGE_TYPE.INSULT)
        {
            AddEvilHealth();
            return true;
        }
        return false;
    }


    /// <summary>
    /// Fires the death trigger object and effect. It then either removes the enemy or leaves it in
    /// HURT with health 0, a state it never leaves. It calls base.DoHurt, not a base death routine.
    /// </summary>
    public override void DoDeath()
    {
        if(triggerOnDeath!=null)
        {
            triggerOnDeath.gameObject.SetActive(true);
        }
        if(particleDieFX!=null)
        {
            ParticleSystem newFX = GameObject.Instantiate(particleDieFX);
            newFX.transform.position = transform.position;
        }

        if(disappearOnDeath)
        {
            Destroy(this.gameObject);
        }
        else
        {
            health = 0;
            SetState(STATES.HURT);
            base.DoHurt();
        }
    }

    /// <summary>
    /// The int overload of Random.Range excludes its upper bound, so the index stays within
    /// laughSounds.
    /// </summary>
    public void PlayLaughingSound()
    {
        if(audioSource3D!=null && laughSounds!=null)
        {
            audioSource3D.clip = laughSounds[Random.Range(0, laughSounds.Length)];
            audioSource3D.Play();
        }
    }

    /// <summary>
    /// Enters HURT before the base hurt handling runs.
    /// </summary>
    public override void DoHurt()
    {
        SetState(STATES.HURT);
        
        base.DoHurt();
    }

    // Update is called once per frame
    void Update()
    {
        // oldTime keeps last frame's clock, so ATTACK can spot the one frame that crosses its shot
        // time.
        float oldTime = currentStateTime;
        currentStateTime +=Time.deltaTime;

        // Gravity is integrated here, before UpdateArt and the state branch, so the enemy falls in
        // every state.
        cMotor.SetVelocityY(cMotor.Velocity.y + gravity * Time.deltaTime);
        UpdateArt();

        switch(currentState)
        {
            case STATES.WAIT_START:
            CheckPlayerInRange();
            if(playerInRange)
            {
                 // With an exit door, the enemy faces its move direction and waits to walk out.
                 // Otherwise it waits firstInsultWaitTime before the first throw.
                 if(exitDoor!=null)
                {
                    CheckFlip_MoveDirectionHelper();
                    SetState(STATES.IDLE_DOOR_WAIT);
                }
                else
                {
                    throwTimer = firstInsultWaitTime;
                    SetState(STATES.IDLE);
                }
            }
            break;
            case STATES.JUMP_UP:
            if(cMotor.IsGrounded)
            {
                enemyArt.SetBool("isGrounded", cMotor.IsGrounded);
                SetState(STATES.IDLE);
            }
            break;
            
            case STATES.IDLE_DOOR_WAIT:
            // After idleDoorWaitTime it walks toward the door from the side recorded on entry.
            if(currentStateTime>idleDoorWaitTime)
            {
                if(startLeftOfDoor)
                {
                     moveDirection = MOVE_DIRECTION.RIGHT;
                    CheckFlip_MoveDirectionHelper();
                    SetState(STATES.WALK_RIGHT);
                }
                else
                {
                     moveDirection = MOVE_DIRECTION.LEFT;
                    CheckFlip_MoveDirectionHelper();
                    SetState(STATES.WALK_LEFT);
                }
            }
            break;

            case STATES.IDLE:
            if(throwsInsults)
            {
                CheckFacingDir();
                throwTimer -= Time.deltaTime;
                if(throwTimer<=0f)
               {
                throwTimer = insultTimeThrow;
                SetState(STATES.ATTACK);
               }
            }
            else
            {
                // Turns around at a bound and then starts walking. WALK_RIGHT and WALK_LEFT come
                // back to IDLE at the far bound with the direction reversed.
                if(patrolWalk)
                {
                    //do walk left and right.

                if(moveDirection==MOVE_DIRECTION.RIGHT)
                {
                    
                    if(transform.position.x>=rightPatrolPos.x)
                    {
                        moveDirection = MOVE_DIRECTION.LEFT;
                    }
                }
                else if( moveDirection==MOVE_DIRECTION.LEFT)
                {
                    if(transform.position.x<=leftPatrolPos.x)
                    {
                        moveDirection = MOVE_DIRECTION.RIGHT;
                    }
                }
                CheckFlip_MoveDirectionHelper();

                if(moveDirection==MOVE_DIRECTION.RIGHT)
                {
                    SetState(STATES.WALK_RIGHT);
                }
                if(moveDirection==MOVE_DIRECTION.LEFT)
                {
                    SetState(STATES.WALK_LEFT);
                }


                }
                else if(chasesPlayer)
                {
                    // Chasing starts only while the enemy itself is strictly between the bounds.
                    // Outside them it just faces the player.
                    if(transform.position.x>leftPatrolPos.x && transform.position.x<rightPatrolPos.x)
                    {
                         SetState(STATES.CHASE_PLAYER_WAIT);
                    }
                    else
                    {
                        //Face player
                        CheckFacingDir();
                    }
                }
                else
                {
                    // Hops only after jumpTimeWait in IDLE and only while the player is strictly
                    // between the bounds.
                    if (currentStateTime > jumpTimeWait)
                    {
                        CheckFacingDir();
                        if (canJump)
                        {
                            if (targetPlayer.transform.position.x<rightPatrolPos.x && targetPlayer.transform.position.x>leftPatrolPos.x)
                            {
                                SetState(STATES.JUMP_UP);
                            }
                        }

                    }
                }
            }
                // Runs after the branches above, so leaving range overrides any state chosen
                // earlier in the same frame and returns the enemy to WAIT_START.
                CheckPlayerInRange();
                if(!playerInRange)
                {
                    SetState(STATES.WAIT_START);
                }
            break;
            
            case STATES.DOOR_EXIT_WAIT:
             // DOOR_EXIT_WAIT lasts 1 s, and then the enemy is removed.
             if(currentStateTime>1f)
             {
                  Destroy(this.gameObject);
             }
             break;

            case STATES.ATTACK:
            // The shot fires on the one frame where the clock crosses 0.45 s, for example going
            // from 0.43 to 0.46, and the state ends at 0.6 s. Because of the else, a single long
            // frame that crosses both times still shoots first and returns to IDLE on the next
            // frame.
            float shootStart=0.45f;
            float shootEnd=0.6f;
                if(oldTime<=shootStart && currentStateTime>shootStart)
                {
                    ShootInsult();
                }
                else if(currentStateTime>=shootEnd)
                {
                SetState(STATES.IDLE);
                }
            break;

            case STATES.CHASE_PLAYER_WAIT:
            CheckFacingDir();
            // After each chasePlayerWaitTime, and only with the player between the bounds, it
            // restarts the wait and moves toward the player if more than 0.5 away. For example,
            // enemy at 2 and player at 3 gives 2 < 2.5, so it chases right. A player at 2.3 keeps
            // it waiting.
            if(currentStateTime>chasePlayerWaitTime && targetPlayer.transform.position.x<rightPatrolPos.x && targetPlayer.transform.position.x>leftPatrolPos.x)
            {
                currentStateTime = 0f;

                float stopAtRadius=0.5f;

                if(transform.position.x < targetPlayer.transform.position.x -stopAtRadius)
                {
                    SetState(STATES.CHASE_PLAYER_RIGHT);
                }
                else if(transform.position.x > targetPlayer.transform.position.x + stopAtRadius)
                {
                    SetState(STATES.CHASE_PLAYER_LEFT);
                }
            }
            break;

            case STATES.CHASE_PLAYER_RIGHT:
                  // Hops when it is grounded and blocked by a wall. It stops at the right bound,
                  // or once it has passed the player's x.
                  if(cMotor.IsGrounded &&  cMotor.IsAgainstRightWall)
                  {
                      StartJumpRun();
                  }
            if(transform.position.x >= rightPatrolPos.x)
            {
                SetState(STATES.CHASE_PLAYER_WAIT);
            }
            else if(transform.position.x>targetPlayer.transform.position.x)
            {
                SetState(STATES.CHASE_PLAYER_WAIT);
            }
            break;
            
            case STATES.CHASE_PLAYER_LEFT:
            // Mirror of the right chase, using the left wall and the left bound.
            if(cMotor.IsGrounded && cMotor.IsAgainstLeftWall)
                  {
                      StartJumpRun();
                  }
            
            if(transform.position.x <= leftPatrolPos.x)
            {
                SetState(STATES.CHASE_PLAYER_WAIT);
            }
            else if(transform.position.x<targetPlayer.transform.position.x)
            {
                SetState(STATES.CHASE_PLAYER_WAIT);
            }
            break;

            case STATES.WALK_RIGHT:
                 // With an exit door, reaching the door's x opens it and starts the exit.
                 // Otherwise, reaching the bound stops the enemy, turns it left and sends it back
                 // to IDLE.
                 if(exitDoor!=null)
                {
                    if(transform.position.x>=exitDoor.transform.position.x)
                    {
                        exitDoor.OpenMe();
                        
                        SetState(STATES.DOOR_EXIT_WAIT);
                    }
                }
                else
                {
                     if(transform.position.x>=rightPatrolPos.x)
                    {
                        cMotor.SetVelocityX(0f);
                        moveDirection = MOVE_DIRECTION.LEFT;
                        CheckFlip_MoveDirectionHelper();
                        SetState(STATES.IDLE);
                    }
                }
            break;
            
            case STATES.WALK_LEFT:
                 if(exitDoor!=null)
                {
                    if(transform.position.x<=exitDoor.transform.position.x)
                    {
                        exitDoor.OpenMe();
                        SetState(STATES.DOOR_EXIT_WAIT);
                    }
                }
                else
                {
                    if(transform.position.x<=leftPatrolPos.x)
                    {
                    cMotor.SetVelocityX(0f);
                    moveDirection = MOVE_DIRECTION.RIGHT;
                        CheckFlip_MoveDirectionHelper();
                    SetState(STATES.IDLE);
                    }
                }
            break;

            case STATES.HURT:
            {
                 cMotor.SetVelocityX(0f);
                 // A living enemy returns to IDLE after hurtTime. With health 0 it stays in HURT,
                 // and its X velocity stays at 0.
                 if(health>0 && currentStateTime>hurtTime)
                  {
                      SetState(STATES.IDLE);
                  }

            }
            break;
            case STATES.REVIVE:
            {

                SetState (STATES.IDLE);
            }
            break;
        }
    }
}
