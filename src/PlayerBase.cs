/*
 * Drives a player character in a 2D Unity level. Each frame, Update reads Rewired input into
 * pressed and released flags, then runs damage timers, an overridable action hook, jumping,
 * dropping through one-way platforms, movement, state timers and animator updates in that fixed
 * order. A small state machine in SetState runs exit logic for the old state and enter logic for
 * the new one, and most other methods branch on currentState. Trigger callbacks start ladder
 * climbing and send contacts to damage handling. TakeDamage and DirectDamage lower health, update
 * the shared HealthBar, and start knockback or defeat, while all motion goes through the
 * CharacterMotor by setting velocities or teleporting.
 */
using UnityEngine;

using Lightbug.Kinematic2D.Core;
using Lightbug.CoreUtilities;
using Lightbug.Tools;

using Rewired;

/// <summary>
/// Start, Update, TakeDamage, ProcessAction, UpdateArt and IdleAnimStarted are virtual; an override
/// of Start that skips base.Start leaves cMotor, cbody and playerRewired unset, and every later
/// method depends on them.
/// </summary>
public class PlayerBase : MonoBehaviour
{
    protected CharacterMotor cMotor;
    protected CharacterBody2D cbody;

    public AnimationClip climbAnim;
    public AudioSource schoolSounds;

    /// <summary>
    /// INIT lasts one UpdateStates pass and then moves to WALKING. Each hide state lasts just over
    /// hideChangeTime before returning to WALKING. DEFEATED and LEAVE_LEVEL end in LevelManager
    /// calls after fixed delays.
    /// </summary>
    public enum STATES
    {
        INIT,
        WALKING,
        CLIMBING,
        DOOR_TRANSFER,

        BACKGROUND_HIDE_ENTER,
        BACKGROUND_HIDE_EXIT,

        DEFEATED,
        LEAVE_LEVEL
    }

    public static string playerTag = "Player";
    /// <summary>
    /// TakeDamage compares a damage source with this tag to choose the trash hit sound.
    /// </summary>
    public static string trashTag = "TrashPile";
    public int healthMax = 100;
    /// <summary>
    /// Damage clamps health at 0 and AddHealth clamps it at healthMax; at 0, the interact queries
    /// return false and ladders are ignored.
    /// </summary>
    public int health = 100;
    
    public bool diesByTeacher = true;

    /// <summary>
    /// currentStateTime is reset to 0 by every SetState and advanced in UpdateStates; it times the
    /// hide transitions, the defeat and leave delays, and the ladder regrab wait.
    /// </summary>
    private PlayerBase.STATES currentState = STATES.INIT;
    private float currentStateTime = 0;

    /// <summary>
    /// ApplyKnockBack sets takingDamageTime to this; when it runs out, ProcessDamage starts
    /// invincibleTime at invincibleTimeStart, so with the defaults a hit gives about 0.7 + 1 = 1.7
    /// s without further damage.
    /// </summary>
    public float takingDamageTimeStart = 0.7f;
    public float invincibleTimeStart = 1f;
    /// <summary>
    /// Damage dealt to an EnemyBase that touches the player while blocking, in place of the player
    /// taking damage.
    /// </summary>
    private int damageAmountBlocking = 10;

    /// <summary>
    /// Only set when a hide transition state is left, so during BACKGROUND_HIDE_ENTER and
    /// BACKGROUND_HIDE_EXIT it still holds the old value; this is why the damage checks also let
    /// those two states through.
    /// </summary>
    protected bool inBackgroundHiding = false;
    private float hideChangeTime = 0.1f;

    /// <summary>
    /// When true, ProcessMove gives free four-way motion without gravity, ProcessJump does nothing,
    /// and facing is not updated.
    /// </summary>
    public bool canFly;

    public LayerMask damagePlayerMask;
    public LayerMask ladderMask;

    protected float takingDamageTime = 0;
    protected float healthSoundTimer = 0;
    private float invincibleTime = 0;

    public int damageSpikesAmount = 25;
    public bool savesStudents;
    public bool doesDamageBlocking;

    public ExitGoalObj defeatedExitGoal;

    public bool playMusic = true;
    /// <summary>
    /// Grounded value from the previous UpdateArt pass, used to play the landing sound once, on the
    /// frame the character lands.
    /// </summary>
    private bool oldGrounded = false;

    [SerializeField] protected float walkspeed = 4f;
    [SerializeField] protected float climbSpeed = 4f;
    public float gravity = -10f;
    /// <summary>
    /// Axis magnitude that must be exceeded before a direction counts as pressed.
    /// </summary>
    public float deadZone = 0.25f;
    protected bool canWalk = true;
    public float damagePushMag = 6f;
    /// <summary>
    /// Set by TouchQuickSand while the player is sinking; lets ProcessJump jump without ground and
    /// makes DoJumpForce randomise jump height. Both flags clear on jumping or when grounded.
    /// </summary>
    protected bool touchingQuicksand = false;
    protected bool touchingQuicksandDying = false;

    private PlayerCarryObj carryObj;
    protected bool isFacingRight = true;

    public MusicManager.MUSIC_TRACK musicTrack;
    /// <summary>
    /// Ladder collider whose x position UpdateClimbing pulls the player toward; cleared when
    /// climbing ends.
    /// </summary>
    private GameObject ladderVolume;
    public AudioSource audioSourceClimb;
    public AudioClip walkingSound;
    public AudioClip climbingSound;
    /// <summary>
    /// Tracks whether the loop sound should be playing, so Play is called only on the frame
    /// movement starts and not every frame.
    /// </summary>
    private bool wasMoving = false;

    /// <summary>
    /// The sign of this Animator's localScale.x is the facing used by the block checks; Flip keeps
    /// it in step with the motor.
    /// </summary>
    public Animator playerArt;
    protected int idleUseCount;

    protected int idleAnimIndex = 0;
    public int idleAnimCount = 1;
    protected int idlePlayCount = 0;
    protected int idleCountMax = 6;

    /// <summary>
    /// Seconds since the motor was last grounded, compared with jumpNotGroundedTime to allow a late
    /// jump after walking off a ledge.
    /// </summary>
    protected float notGroundedTime;
    /// <summary>
    /// All input flags below are rebuilt by ProcessInput each frame; the Pressed and Released flags
    /// for buttons are true only on the frame of the change.
    /// </summary>
    protected bool jumpPressed;
    protected bool jumpReleased;
    protected bool downPressed;
    protected bool downPressedLast;
    protected bool upPressed;
    protected bool upPressedLast;

    protected bool leftPressed;
    protected bool leftReleased;
    protected bool rightPressed;
    protected bool rightReleased;

    protected bool actionPressed;
    protected bool actionHeld;
    protected bool actionReleased;
    protected bool menuPressed;
    protected bool menuReleased;

    public float jumpSpeed = 10f;

    [Tooltip("The ratio between 0 (ground) and 1 (maximum height) in which the cancel action will occur.")]
    [Range_NoSlider(true)]
    public float cancelJumpMinTime = 0.1f;
    [Range_NoSlider(true)]
    public float cancelJumpMaxTime = 0.2f;
    [Tooltip("The higher is the cancel Jump Factor the faster the chracter will try to return to the ground.")]
    [Range_NoSlider(true)]
    public float cancelJumpFactor = 0.5f;

    private float jumpNotGroundedTime = 0.1f; // The amount of seconds that the walkers can jump after leaving a ground.

    private float jumpTimer; // Used by the cancel Jump action.
    /// <summary>
    /// Marks a release seen before cancelJumpMinTime, so the cut is applied once the timer reaches
    /// the window.
    /// </summary>
    private bool cancelJump;
    private bool enableJumpTimer;

    protected bool canJump = true;

    /// <summary>
    /// Length of the downward probe in CheckGroundJumpDown.
    /// </summary>
    private const float CastDistance = 0.1f;
    private float jumpDownDistance = 0.08f; // Just the right size to insert the ipMask and not the not grounded layer. Hacky but, nevermind ...
    private LayerMask layerMaskJumpDown; // Stores the one way platform layer mask.

    /// <summary>
    /// A positive blockHoldingTime up to reflectionCheckTime counts as reflecting, and any positive
    /// value counts as blocking, when the shot is on the side the art faces.
    /// </summary>
    protected bool isBlocking = false;
    protected float blockHoldingTime = 0f;
    protected float reflectionCheckTime = 0.5f;
    protected bool isReflecting = false;

    public static bool invincibleCheat = false;

    /// <summary>
    /// Set by whichever player ran Start last.
    /// </summary>
    public static PlayerBase staticThis;

    public int playerIdRewired;
    /// <summary>
    /// Rewired player looked up from playerIdRewired in Start; every input read goes through it.
    /// </summary>
    private Player playerRewired;

    public virtual void Start()
    {
        playerRewired = ReInput.players.GetPlayer(playerIdRewired);

        // Get the CharacterMotor component from this object.
        cMotor = this.GetComponent<CharacterMotor>();
        // Get the CharacterBody2D component from this object.
        cbody = this.GetComponent<CharacterBody2D>();

        // Cached one-way platform mask used by CheckGroundJumpDown.
        layerMaskJumpDown = cMotor.layerMaskSettings.profile.oneWayPlatforms;

        staticThis = this;
        Debug.Log("Player static Start: " + this);

        LevelManager.staticThis.AddPlayer(this);
        // currentState already holds INIT here, and neither switch in SetState does anything for
        // INIT, so this only resets currentStateTime.
        SetState(PlayerBase.STATES.INIT);
    }

    /// <summary>
    /// No check against re-entering the current state: calling it with the same state runs exit and
    /// enter logic again, so callers that must avoid that check currentState first.
    /// </summary>
    public void SetState(STATES newState)
    {
        // Any state exit logic
        switch (currentState)
        {
            case STATES.CLIMBING:
                wasMoving = false;
                playerArt.speed = 1;
                if (audioSourceClimb != null)
                {
                    audioSourceClimb.Stop();
                    audioSourceClimb.clip = walkingSound;
                }
                break;

            // The hide flag and the sprite's sorting layer change only when this transition state
            // is left, about hideChangeTime after entering it.
            case STATES.BACKGROUND_HIDE_ENTER:
                SoundManager.staticThis.PlaySound(SoundManager.staticThis.londonHide);
                inBackgroundHiding = true;
                playerArt.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
                break;

            case STATES.BACKGROUND_HIDE_EXIT:
                SoundManager.staticThis.PlaySound(SoundManager.staticThis.londonEmerge);
                inBackgroundHiding = false;
                playerArt.GetComponent<SpriteRenderer>().sortingLayerName = "Player";
                break;
        }

        // Every transition restarts the state timer, which every timed branch in UpdateStates
        // relies on.
        currentState = newState;
        currentStateTime = 0;

        // New state enter logic
        switch (currentState)
        {
            case STATES.INIT:
                break;

            case STATES.BACKGROUND_HIDE_ENTER:
                // Stops the player for the short hide transition.
                cMotor.SetVelocity(Vector2.zero, Space.Self);
                break;

            case STATES.BACKGROUND_HIDE_EXIT:
                cMotor.SetVelocity(Vector2.zero, Space.Self);
                break;

            case STATES.CLIMBING:
                if (audioSourceClimb != null)
                {
                    audioSourceClimb.clip = climbingSound;
                    audioSourceClimb.Play();
                }

                wasMoving = false;
                // Leaving the solid ground state matters because UpdateClimbing returns to WALKING
                // whenever the motor reports grounded.
                if (cMotor.IsGroundedSolid)
                    cMotor.ForceNotGroundedState();
                break;

            case STATES.DEFEATED:
                // Sent once per entry into DEFEATED; DoDefeated guards against entering it twice.
                LevelManager.staticThis.PlayerIsDefeated();
                break;

            case STATES.DOOR_TRANSFER:
                break;
        }
    }

    /// <summary>
    /// Moves both the transform and the motor so the two stay in agreement.
    /// </summary>
    public void Teleport(Vector3 newPos)
    {
        this.transform.position = newPos;
        cMotor.Teleport(newPos);
    }

    /// <summary>
    /// True when the shot is on the side the art faces and the block has been held for more than 0
    /// and at most reflectionCheckTime. For example, 0.3 s with the default 0.5 reflects, but 0.6
    /// only blocks. A shot at exactly the player's x matches neither side.
    /// </summary>
    public bool IsBlockReflecting(ShotBase shotAttacking)
    {
        if ((shotAttacking.transform.position.x > this.transform.position.x && this.playerArt.transform.localScale.x > 0 ||
            shotAttacking.transform.position.x < this.transform.position.x && this.playerArt.transform.localScale.x < 0) &&
            blockHoldingTime > 0 && blockHoldingTime <= reflectionCheckTime)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same side test as IsBlockReflecting, but any positive hold time counts.
    /// </summary>
    public bool IsBlockingDirection(ShotBase shotAttacking)
    {
        if ((shotAttacking.transform.position.x > this.transform.position.x && this.playerArt.transform.localScale.x > 0 ||
            shotAttacking.transform.position.x < this.transform.position.x && this.playerArt.transform.localScale.x < 0) &&
            blockHoldingTime > 0)
        {
            return true;
        }
        return false;
    }

    public bool IsGrounded()
    {
        return cMotor.IsGrounded;
    }

    public bool Climbing()
    {
        return (currentState == PlayerBase.STATES.CLIMBING);
    }


    /// <summary>
    /// Starts a jump from a ladder, the ground, quicksand or within the grace window, then gives
    /// variable height by cutting upward speed when the button is released early.
    /// </summary>
    private void ProcessJump(float dt)
    {
        // If crushed then jump can not be executed successfully. 
        if (cMotor.IsCrushed || this.canFly)
            return;

        // The character wants to jump:
        if (jumpPressed && canJump)
        {
            // Jumping off a ladder first leaves CLIMBING, which stops the climb sound and resets
            // the art speed.
            if (currentState == PlayerBase.STATES.CLIMBING)
            {
                SetState(PlayerBase.STATES.WALKING);
                DoJumpForce();
                enableJumpTimer = true;
                jumpTimer = 0f;
                cancelJump = false;
                return;
            }
            // The character is grounded or is within the notGroundedTime:
            else if (cMotor.IsGrounded || touchingQuicksand || notGroundedTime < jumpNotGroundedTime)
            {
                DoJumpForce();
                enableJumpTimer = true;
                jumpTimer = 0f;
                cancelJump = false;
                return;
            }
        }

        // No condition matched -> do not execute the force:
        if (cMotor.Velocity.y <= 0)
        {
            jumpTimer = 0;
            enableJumpTimer = false;
            cancelJump = false;
            return;

        }

        // With the defaults, a release before 0.1 s only marks the cut. Between 0.1 and 0.2 s a
        // release or an earlier mark calls CancelJump. After 0.2 s a release does nothing.
        // Example: releasing at 0.05 s with speed 8 leaves the jump at full speed until 0.1 s,
        // then it drops to 4.
        if (enableJumpTimer)
        {
            // Increse the jumpTimer:
            jumpTimer += dt;

            if (jumpTimer < cancelJumpMinTime)
            {
                if (jumpReleased)
                {
                    cancelJump = true;
                }
            }
            else if (jumpTimer < cancelJumpMaxTime)
            {
                if (jumpReleased)
                {
                    jumpTimer = 0f;
                    enableJumpTimer = false;
                    cancelJump = true;
                }


                if (cancelJump)
                {
                    CancelJump();
                    cancelJump = false;
                    jumpTimer = 0f;
                    enableJumpTimer = false;
                }
            }
        }
    }

    /// <summary>
    /// Returns true only on the frame Jump went down, and never when health is 0.
    /// </summary>
    public bool JumpPressed()
    {
        if (this.health <= 0)
            return false;

        if (jumpPressed)
            return true;
        return false;
    }

    /// <summary>
    /// upPressedLast holds the previous frame's value, so this is true only on the first frame the
    /// up axis passes the dead zone.
    /// </summary>
    public bool UpButtonPressedInteract()
    {
        if (this.health <= 0)
            return false;

        if (upPressed && !upPressedLast)
            return true;
        return false;
    }

    /// <summary>
    /// Unlike the up check, this stays true on every frame down is held.
    /// </summary>
    public bool DownButtonPressedInteract()
    {
        if (this.health <= 0)
            return false;

        if (downPressed)
            return true;
        return false;
    }

    /// <summary>
    /// Lowers health without checking invincibility and without knockback or sounds, but skips
    /// hidden players like TakeDamage does.
    /// </summary>
    public void DirectDamage(DamageInfo damageInfo)
    {
        if (!inBackgroundHiding || currentState == STATES.BACKGROUND_HIDE_ENTER || currentState == STATES.BACKGROUND_HIDE_EXIT)
        {
            if (this.health > 0)
            {
                health -= damageInfo.damageAmount;

                if (this.health <= 0)
                    this.health = 0;

                HealthBar.staticThis.UpdateHealth(this.health);

                if (this.health <= 0)
                    this.DoDefeated();
            }
        }
    }

    /// <summary>
    /// Returns true only when damage was applied, including the hit that defeats the player; it
    /// returns false while invincible, hidden or already at 0 health.
    /// </summary>
    public virtual bool TakeDamage(DamageInfo damageInfo)
    {
        if (!this.IsInvincible())
        {
            if (!inBackgroundHiding || currentState == STATES.BACKGROUND_HIDE_ENTER || currentState == STATES.BACKGROUND_HIDE_EXIT)
            {
                if (this.health > 0)
                {
                    health -= damageInfo.damageAmount;

                    if (this.health <= 0)
                        this.health = 0;

                    // A BullyThrower source plays its laugh on a successful hit.
                    if (damageInfo.damageObj != null && damageInfo.damageObj.GetComponent<BullyThrower>() != null)
                        damageInfo.damageObj.GetComponent<BullyThrower>().PlayLaughingSound();

                    // The source picks the hit sound: the trash tag or a Tilemap.
                    if (damageInfo.damageObj.CompareTag(PlayerBase.trashTag))
                        SoundManager.staticThis.PlaySound(SoundManager.staticThis.trashHit);
                    else if (damageInfo.damageObj.GetComponent<UnityEngine.Tilemaps.Tilemap>() != null)
                        SoundManager.staticThis.PlaySound(SoundManager.staticThis.floorSquish);

                    HealthBar.staticThis.UpdateHealth(this.health);

                    if (this.health <= 0)
                        this.DoDefeated();
                    else
                    {
                        SoundManager.staticThis.PlaySound(SoundManager.staticThis.playerTakeDamage);
                    
                        // Only the sign of the x offset is kept. After ApplyKnockBack normalises
                        // (±0.5, 1) and scales by 6, the push is about (±2.68, 5.37). A source at
                        // exactly the same x pushes left.
                        Vector2 dirXY = this.transform.position - damageInfo.damageObj.transform.position;
                        if (dirXY.x > 0)
                            dirXY = new Vector2(0.5f, 1);
                        else
                            dirXY = new Vector2(-0.5f, 1);
                        this.ApplyKnockBack(dirXY);
                    }

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// With a defeat exit goal set, the level end is handed to it and the player never enters
    /// DEFEATED. Otherwise, the guard stops a second PlayerIsDefeated call and a reset of the 2.5 s
    /// timer.
    /// </summary>
    private void DoDefeated()
    {
        SoundManager.staticThis.PlaySound(SoundManager.staticThis.playerDie);

        if (defeatedExitGoal != null)
        {
            defeatedExitGoal.StartLevelEnd(this, false);
        }
        else
        {
            if (currentState != STATES.DEFEATED)
                SetState(PlayerBase.STATES.DEFEATED);
        }
    }

    /// <summary>
    /// Cancels blocking and starts takingDamageTime, which makes IsInvincible true and stops
    /// ProcessMove and UpdateClimbing from overwriting the pushed x velocity.
    /// </summary>
    public void ApplyKnockBack(Vector2 hitDir)
    {
        playerArt.SetBool("isBlocking", false);
        isBlocking = false;

        //	@hitDir Direction and intensity that the target should be push.
        hitDir.Normalize();
        hitDir *= this.damagePushMag;

        // Leaves the grounded state before the upward velocity is set.
        if (cMotor.IsGrounded)
        {
            cMotor.ForceNotGroundedState();
        }

        takingDamageTime = takingDamageTimeStart;

        cMotor.SetVelocityX(hitDir.x);
        cMotor.SetVelocityY(hitDir.y);
    }

    public bool PlayerExitingLevel()
    {
        return currentState == STATES.LEAVE_LEVEL;
    }

    /// <summary>
    /// Runs once. The 3.1 s of invincibility covers the 0.5 s LEAVE_LEVEL delay before the object
    /// is deactivated.
    /// </summary>
    public void ExitDoorForLevel()
    {
        if (currentState != STATES.LEAVE_LEVEL)
        {
            SetEndInvincible();

            if (schoolSounds != null)
                schoolSounds.gameObject.SetActive(false);

            SetState(PlayerBase.STATES.LEAVE_LEVEL);
        }
    }

    public void SetInvincible(float setTime)
    {
        invincibleTime = setTime;
    }

    /// <summary>
    /// Raises invincibility to at least 1 s and never shortens a longer one.
    /// </summary>
    public void SetCheckpointInvincible()
    {
        if (invincibleTime < 1.0f)
            invincibleTime = 1.0f;
    }

    public void SetEndInvincible()
    {
        invincibleTime = 3.1f;
    }

    public bool IsInvincible()
    {
        return (takingDamageTime > 0 || invincibleTime > 0 || invincibleCheat == true);
    }

    /// <summary>
    /// Colliders with ShotEnemy are skipped here. A teacher deals 1000, above healthMax, so it
    /// defeats the player on contact unless in DOOR_TRANSFER. Other colliders on damagePlayerMask
    /// either hurt an EnemyBase while the player blocks or deal damageSpikesAmount to the player.
    /// </summary>
    private void CheckTakeDamage(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<ShotEnemy>() != null)
            return;

        if (diesByTeacher && collision.gameObject.GetComponent<TeacherObj>() != null && !IsInvincible() && currentState != STATES.DOOR_TRANSFER)
        {
            this.TakeDamage(DamageInfo.GetDamageInfo(1000, DamageInfo.DAMAGE_TYPE.TEACHER, collision.gameObject, this.gameObject));
        }
        else if (collision.gameObject.IsInLayerMask(this.damagePlayerMask))
        {
            if (doesDamageBlocking && isBlocking)
            {
                if (doesDamageBlocking)
                {
                    EnemyBase enemyBase = collision.gameObject.GetComponent<EnemyBase>();
                    if (enemyBase != null)
                    {
                        enemyBase.TakeDamage(DamageInfo.GetDamageInfo(this.damageAmountBlocking, DamageInfo.DAMAGE_TYPE.SHOT, this.gameObject, this.gameObject));
                    }
                }
            }
            else
            {
                // Lets see if we are dead
                if (!IsInvincible())
                {
                    this.TakeDamage(DamageInfo.GetDamageInfo(damageSpikesAmount, DamageInfo.DAMAGE_TYPE.SPIKES, collision.gameObject, collision.gameObject));
                }
            }
        }
    }

    public PlayerCarryObj GetCarryObj()
    {
        return carryObj;
    }

    /// <summary>
    /// Replacing a held object puts the old one on cooldown and plays the swap sound in place of
    /// the pickup sound.
    /// </summary>
    public void GotCarryObject(PlayerCarryObj newCarryObj)
    {
        bool changeSound = false;
        if (carryObj != null)
        {
            SoundManager.staticThis.PlaySound(SoundManager.staticThis.taylorSwapNumber);
            carryObj.SetCooldown();
            changeSound = true;
        }
        carryObj = newCarryObj;
        if (!changeSound)
            SoundManager.staticThis.PlaySound(SoundManager.staticThis.taylorGetNumber);
    }

    /// <summary>
    /// The released object is put on cooldown before the reference is dropped.
    /// </summary>
    public void ClearCarryObj()
    {
        if (carryObj != null)
        {
            carryObj.SetCooldown();
        }
        carryObj = null;
    }

    public void GotCollectible(int newHealth)
    {
        AddHealth(newHealth);

        if (CollectibleCountHUD.staticThis != null)
            CollectibleCountHUD.staticThis.FoundOne();
    }

    /// <summary>
    /// The sound plays only if health was below the maximum and at most once per 0.3 s, since
    /// ProcessDamage counts healthSoundTimer down. Example: 90 + 25 gives 115, clamped to 100.
    /// </summary>
    public void AddHealth(int newHealth)
    {
        if (health < healthMax && healthSoundTimer <= 0)
        {
            SoundManager.staticThis.PlaySound(SoundManager.staticThis.playerGetHealth);
            healthSoundTimer = 0.3f;
        }

        health += newHealth;

        if (health > healthMax)
            health = healthMax;

        HealthBar.staticThis.UpdateHealth(health);
    }

    /// <summary>
    /// Leaving any ladder collider clears the target and sets WALKING, running the current state's
    /// exit logic.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.IsInLayerMask(ladderMask) && health > 0)
        {
            ladderVolume = null;
            SetState(PlayerBase.STATES.WALKING);
        }
    }

    /// <summary>
    /// Starts climbing only if up or down is held on entering; every trigger is also passed to the
    /// damage check.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.IsInLayerMask(ladderMask) && health > 0)
        {
            if (upPressed || downPressed)
            {
                if (currentState != STATES.CLIMBING)
                {
                    ladderVolume = collision.gameObject;
                    SetState(PlayerBase.STATES.CLIMBING);
                }
            }
        }

        CheckTakeDamage(collision);
    }

    /// <summary>
    /// Lets a player already standing in a ladder start climbing by pressing up or down later.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (currentState != STATES.CLIMBING && collision.gameObject.IsInLayerMask(ladderMask) && health > 0)
        {
            if (upPressed || downPressed)
            {
                // Waiting 0.1 s into the state stops a ladder from grabbing the player again
                // straight after leaving the climbing state.
                if (currentStateTime > 0.1f)
                {
                    ladderVolume = collision.gameObject;
                    SetState(PlayerBase.STATES.CLIMBING);
                }
            }
        }
        
        CheckTakeDamage(collision);
    }

    /// <summary>
    /// The toggle enters DOOR_TRANSFER, where ProcessMove holds the player still, and clearing it
    /// returns to WALKING only from that state.
    /// </summary>
    public void TransferUsingDoor(bool toggle)
    {
        if (toggle)
        {
            if (currentState != STATES.DOOR_TRANSFER)
                SetState(STATES.DOOR_TRANSFER);
        }
        else
        {
            if (currentState == STATES.DOOR_TRANSFER)
                SetState(STATES.WALKING);
        }
    }

    public bool InBackground()
    {
        return inBackgroundHiding;
    }

    /// <summary>
    /// Works only from WALKING, by entering the transition state that flips the hide flag when it
    /// ends about 0.1 s later.
    /// </summary>
    public void JumpBackgroundToggle()
    {
        if (!inBackgroundHiding)
        {
            if (currentState == STATES.WALKING)
                SetState(STATES.BACKGROUND_HIDE_ENTER);
        }
        else
        {
            if (currentState == STATES.WALKING)
                SetState(STATES.BACKGROUND_HIDE_EXIT);
        }
    }

    public void JumpIntoBackground()
    {
        if (!inBackgroundHiding)
        {
            if (currentState == STATES.WALKING)
                SetState(STATES.BACKGROUND_HIDE_ENTER);
        }
    }

    public void JumpOutOfBackground()
    {
        if (inBackgroundHiding)
        {
            if (currentState == STATES.WALKING)
                SetState(STATES.BACKGROUND_HIDE_EXIT);
        }
    }

    /// <summary>
    /// Scales the current upward speed; with factor 0.5, 8 becomes 4.
    /// </summary>
    private void CancelJump()
    {
        cMotor.SetVelocityY(cMotor.Velocity.y * cancelJumpFactor);
    }

    /// <summary>
    /// No jump sound while paused. In quicksand with jumpSpeed 10, the jump speed is random between
    /// 4 and 10, or between 2.5 and 3.5 once sunk deep. The jump then clears both quicksand flags.
    /// </summary>
    private void DoJumpForce()
    {
        if (Time.timeScale != 0)
            SoundManager.staticThis.PlaySound(SoundManager.staticThis.playerJump);
        cMotor.ForceNotGroundedState();

        if (touchingQuicksand)
        {
            if (this.touchingQuicksandDying)
            {
                cMotor.SetVelocityY(UnityEngine.Random.Range(.25f, .35f) * jumpSpeed);
            }
            else
            {
                cMotor.SetVelocityY(UnityEngine.Random.Range(.4f, 1.0f) * jumpSpeed);
            }
        }
        else
        {
            cMotor.SetVelocityY(jumpSpeed);
        }

        this.touchingQuicksand = false;
        this.touchingQuicksandDying = false;
    }

    /// <summary>
    /// Skips every ground and state check; jumpMod 1.5 with jumpSpeed 10 gives 15.
    /// </summary>
    public void BounceJumpOff(float jumpMod = 1f)
    {
        cMotor.ForceNotGroundedState();
        cMotor.SetVelocityY(jumpMod * jumpSpeed);
    }

    /// <summary>
    /// Up climbs, down descends and drops through a one-way platform unless on solid ground, and no
    /// input freezes the animation and vertical motion.
    /// </summary>
    private void UpdateClimbing()
    {
        if (upPressed && canWalk)
        {
            if (cMotor.IsGrounded)
                cMotor.ForceNotGroundedState();
            cMotor.SetVelocityY(climbSpeed);
            playerArt.speed = 1;
        }
        else if (downPressed && canWalk)
        {
            if (!cMotor.IsGroundedSolid)
            {
                playerArt.speed = 1;
                StartJumpDownClimb();
                cMotor.SetVelocityY(-climbSpeed);
            }
            else if (playerArt.GetCurrentAnimatorStateInfo(0).IsName(climbAnim.name))
            {
                playerArt.speed = 0;
            }
        }
        else
        {
            playerArt.speed = 0;
            cMotor.SetVelocityY(0);
        }

        // Limit movement
        if (takingDamageTime <= 0)
            cMotor.SetVelocityX(0);

        // Touching ground ends the climb at once.
        if (cMotor.IsGrounded)
        {
            ladderVolume = null;
            SetState(PlayerBase.STATES.WALKING);
            return;
        }
            
        
        // Outside ±0.1 units of the ladder's x, 5 times the offset is added toward it; 0.3 to the
        // right adds -1.5. Inside that band nothing is added.
        float halfx = 0.1f;
        float velx = 5;
        if (ladderVolume != null)
        {
            if (this.transform.position.x > ladderVolume.transform.position.x + halfx)
            {
                cMotor.AddVelocityX(velx * (ladderVolume.transform.position.x - this.transform.position.x));
            }
            else if (this.transform.position.x < ladderVolume.transform.position.x - halfx)
            {
                cMotor.AddVelocityX(velx * (ladderVolume.transform.position.x - this.transform.position.x));
            }

            // The climb loop resumes only on the frame movement starts and pauses while still.
            if (cMotor.Velocity.magnitude != 0)
            {
                if (!wasMoving && audioSourceClimb != null)
                {
                    audioSourceClimb.Play();
                }
                wasMoving = true;
            }
            else
            {
                if (audioSourceClimb != null)
                    audioSourceClimb.Pause();

                wasMoving = false;
            }
        }
    }

    /// <summary>
    /// If the top of the body is below the quicksand surface, the player takes lethal damage, which
    /// still respects invincibility. Otherwise a falling player is stopped and marked as in
    /// quicksand, and a centre more than 1 unit below the surface marks it as dying.
    /// </summary>
    public void TouchQuickSand(float quicksandTopY)
    {
        if (cbody.middleTopCollision.y < quicksandTopY)
        {
            this.TakeDamage(DamageInfo.GetDamageInfo(1000, DamageInfo.DAMAGE_TYPE.DEATH_VOLUME, null, this.gameObject));
        }
        else if (health > 0 && cMotor.Velocity.y < 0)
        {
            cMotor.SetVelocity(Vector2.zero);
            touchingQuicksand = true;

            if (this.transform.position.y + 1f < quicksandTopY)
                touchingQuicksandDying = true;
        }
    }

    /// <summary>
    /// Gravity is applied by hand only in WALKING and DEFEATED; with gravity -10 and a 0.016 s
    /// frame, vertical speed drops by 0.16 per frame.
    /// </summary>
    private void ProcessMove()
    {
        if (canFly)
        {
            if (rightPressed)
                cMotor.SetVelocityX(walkspeed);
            else if (leftPressed)
                cMotor.SetVelocityX(-walkspeed);
            else
                cMotor.SetVelocityX(0);

            if (upPressed)
                cMotor.SetVelocityY(walkspeed);
            else if (downPressed)
                cMotor.SetVelocityY(-walkspeed);
            else
                cMotor.SetVelocityY(0);
        }
        else
        {
            // Ground contact resets the late-jump window and the quicksand flags.
            if (cMotor.IsGrounded)
            {
                touchingQuicksand = false;
                touchingQuicksandDying = false;
                notGroundedTime = 0;
            }
            else
            {
                notGroundedTime += Time.deltaTime;
            }

            if (currentState == PlayerBase.STATES.CLIMBING)
            {
                UpdateClimbing();
            }
            else if (currentState == PlayerBase.STATES.DOOR_TRANSFER)
            {
                cMotor.SetVelocity(Vector2.zero);
            }
            else if (currentState == PlayerBase.STATES.WALKING)
            {
                cMotor.SetVelocityY(cMotor.Velocity.y + gravity * Time.deltaTime);

                // While knockback runs, the pushed x velocity is left alone. When canWalk is
                // false, the player can still steer in the air but not on the ground.
                if (takingDamageTime <= 0)
                {
                    if (rightPressed && (canWalk || !cMotor.IsGrounded))
                        cMotor.SetVelocityX(walkspeed);
                    else if (leftPressed && (canWalk || !cMotor.IsGrounded))
                        cMotor.SetVelocityX(-walkspeed);
                    else
                        cMotor.SetVelocityX(0);
                }
            }
            else if (currentState == PlayerBase.STATES.DEFEATED)
            {
                cMotor.SetVelocityY(cMotor.Velocity.y + gravity * Time.deltaTime);
            }

            // set the animation velocity value (used for the blend tree) 
            playerArt.SetFloat("velocityY", cMotor.Velocity.y);
        }

        // Outside CLIMBING, audioSourceClimb holds walkingSound, set when CLIMBING is left, so
        // here it acts as the footstep loop.
        if (currentState != PlayerBase.STATES.CLIMBING)
        {
            if (cMotor.IsGrounded)
            {
                if (cMotor.Velocity.x != 0)
                {
                    if (!wasMoving && audioSourceClimb != null)
                    {
                        audioSourceClimb.Play();
                    }
                    wasMoving = true;
                }
                else
                {
                    if (audioSourceClimb != null)
                        audioSourceClimb.Pause();
                    wasMoving = false;
                }
            }
            else
            {
                wasMoving = false;
                if (audioSourceClimb != null)
                    audioSourceClimb.Pause();
            }
        }
    }

    /// <summary>
    /// Only a pressed direction changes facing; with no input, the last facing is kept.
    /// </summary>
    private void UpdateFacingDirection()
    {
        if (!canFly)
        {
            if (rightPressed)
                cMotor.LookToTheRight();
            else if (leftPressed)
                cMotor.LookToTheLeft();

            Flip();
        }
    }

    /// Method used to flip the character facing.
    private void Flip()
    {
        // Check if the flip is required:
        if (cMotor.IsFacingRight != isFacingRight)
        {
            isFacingRight = cMotor.IsFacingRight;
            playerArt.transform.localScale = new Vector3(-playerArt.transform.localScale.x, playerArt.transform.localScale.y, playerArt.transform.localScale.z);
        }
    }

    public bool IsFacingRight()
    {
        return isFacingRight;
    }

    /// <summary>
    /// Hook run every frame right after input is read; it does nothing here.
    /// </summary>
    public virtual void ProcessAction()
    {
    }

    /// <summary>
    /// Only one of right and left, and one of up and down, can be set per frame, with positive
    /// winning. With deadZone 0.25, an axis of 0.2 sets neither.
    /// </summary>
    private void ProcessInput()
    {
        rightPressed = false;
        rightReleased = false;
        leftPressed = false;
        leftReleased = false;
        upPressedLast = upPressed;
        upPressed = false;
        downPressedLast = downPressed;
        downPressed = false;

        float horzAxis = playerRewired.GetAxis("Horizontal");
        if (horzAxis > deadZone)
            rightPressed = true;
        else if (horzAxis < -deadZone)
            leftPressed = true;

        float vertAxis = playerRewired.GetAxis("Vertical");
        if (vertAxis > deadZone)
            upPressed = true;
        else if (vertAxis < -deadZone)
            downPressed = true;

        jumpPressed = playerRewired.GetButtonDown("Jump");
        jumpReleased = playerRewired.GetButtonUp("Jump");
        actionPressed = playerRewired.GetButtonDown("Interact");
        actionHeld = playerRewired.GetButton("Interact");
        actionReleased = playerRewired.GetButtonUp("Interact");
        menuPressed = playerRewired.GetButtonDown("Pause");
        menuReleased = playerRewired.GetButtonUp("Pause");

        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.I))
        {
            invincibleCheat = !invincibleCheat;
        }

        // Pausing is ignored during INIT.
        if (menuPressed && currentState != STATES.INIT)
            PauseGame();
    }

    /// <summary>
    /// Does nothing if time is already stopped.
    /// </summary>
    public void PauseGame()
    {
        if (Time.timeScale != 0)
        {
            LevelManager.staticThis.PauseGame();
        }
    }

    public virtual void IdleAnimStarted()
    {

    }

    /// <summary>
    /// While takingDamageTime is positive, only isHurting, isClimbing and facing are updated; the
    /// movement flags and the landing check wait until the knockback ends.
    /// </summary>
    public virtual void UpdateArt()
    {
        playerArt.SetBool("isHurting", takingDamageTime > 0);

        if (takingDamageTime <= 0)
        {
            if (this.canFly)
            {
                bool isCurrentlyMoving = playerArt.GetBool("isMoving");

                playerArt.SetBool("isMoving", (cMotor.Velocity.magnitude != 0) && (canWalk));
                bool isNowMoving = playerArt.GetBool("isMoving");

                // IdleAnimStarted fires on the frame movement switches from on to off.
                if (isCurrentlyMoving && !isNowMoving)
                    this.IdleAnimStarted();
            }
            else
            {
                if (cMotor.IsGrounded)
                {
                    bool isCurrentlyWalking = playerArt.GetBool("isWalking");

                    playerArt.SetBool("isWalking", (cMotor.Velocity.x != 0) && (canWalk));
                    bool isNowWalking = playerArt.GetBool("isWalking");

                    if (isCurrentlyWalking && !isNowWalking)
                        this.IdleAnimStarted();
                }
            }
            
            playerArt.SetBool("isGrounded", cMotor.IsGrounded);

            if (!oldGrounded && cMotor.IsGrounded && Time.timeScale != 0)
                SoundManager.staticThis.PlaySound(SoundManager.staticThis.playerLand);

            oldGrounded = cMotor.IsGrounded;
        }

        playerArt.SetBool("isClimbing", currentState == PlayerBase.STATES.CLIMBING);

        this.UpdateFacingDirection();
    }

    /// <summary>
    /// Knockback time counts down first; when it ends, invincibleTime starts, and it counts down
    /// only after that.
    /// </summary>
    void ProcessDamage(float dt)
    {
        healthSoundTimer -= dt;

        if (takingDamageTime > 0)
        {
            takingDamageTime -= dt;
            if (takingDamageTime <= 0)
                invincibleTime = invincibleTimeStart;
        }
        else if (invincibleTime > 0)
        {
            invincibleTime -= dt;
        }
    }

    /// <summary>
    /// Runs after ProcessJump, so on a one-way platform, down plus jump first starts a jump, then
    /// resets vertical speed to 0 and teleports the body below the platform.
    /// </summary>
    void ProcessJumpDown(float dt)
    {
        if (downPressed && jumpPressed && canJump && CheckGroundJumpDown())
        {
            StartJumpDown();
        }
    }

    /// <summary>
    /// The transform is set twice: first to newPos, then to newPos with z replaced by setZ,
    /// matching the motor.
    /// </summary>
    public void UpdatePosByCameraReset(Vector3 newPos, float setZ)
    {
        this.transform.position = newPos;

        newPos.z = setZ;
        cMotor.Teleport(newPos);
        this.transform.position = newPos;
    }

    /// <summary>
    /// Keeps x and y and only moves the body to depth setZ.
    /// </summary>
    public void UpdatePosByCamera(float setZ)
    {
        Vector3 newPos = this.transform.position;
        newPos.z = setZ;
        cMotor.Teleport(newPos);
        this.transform.position = newPos;
    }

    /// <summary>
    /// Keeps the current z, stops all motion, and snaps the camera's follow height so it does not
    /// lag behind the warp.
    /// </summary>
    public void WarpToPos(Vector2 newPos)
    {
        Vector3 teleportPos = new Vector3(newPos.x, newPos.y, cMotor.transform.position.z);
        cMotor.Teleport(teleportPos);
        cMotor.SetVelocity(Vector2.zero);
        this.transform.position = teleportPos;

        CameraFollow cfol = Camera.main.GetComponent<CameraFollow>();
        if (cfol != null)
        {
            cfol.SetFollowY(this.transform.position.y);
        }
    }

    void StartJumpDown()
    {
        cMotor.ForceNotGroundedState();

        // Moves the body down by two skin widths, the box thickness and jumpDownDistance, enough
        // to place it below the platform it stands on.
        Vector3 downOffset = -cMotor.Up * (2 * cbody.SkinWidth + cbody.BoxThickness + jumpDownDistance);

        cMotor.Teleport(cbody.bodyTransform.Position + downOffset);
        cMotor.SetVelocityY(0);
    }

    void StartJumpDownClimb()
    {
        cMotor.ForceNotGroundedState();

        Vector3 downOffset = -cMotor.Up * (2 * cbody.SkinWidth + cbody.BoxThickness + jumpDownDistance);
        // The teleport happens only if the motor still reports grounded after leaving the grounded
        // state.
        if (cMotor.IsGrounded)
            cMotor.Teleport(cbody.bodyTransform.Position + downOffset);
        cMotor.SetVelocityY(0);
    }

    bool CheckGroundJumpDown()
    {
        // Casts CastDistance downward against the one-way mask; it returns true only if the hit
        // object's layer is in that mask.
        CollisionHitInfo collisionHitInfo = cMotor.CharacterCollisions.VerticalNotGroundedCollision(-PlayerBase.CastDistance, layerMaskJumpDown);

        if (collisionHitInfo.collision)
        {
            if (collisionHitInfo.gameObject.layer.BelongsToLayerMask(layerMaskJumpDown)){
                return true;
            }
        }

        return false;
    }

    private void UpdateStates(float dt)
    {
        currentStateTime += dt;

        switch (currentState)
        {
            case PlayerBase.STATES.INIT:
                if (schoolSounds != null)
                {
                    schoolSounds.Play();
                    // Detaching the ambient sound from the player stops it from following the
                    // player's moves and deactivation.
                    schoolSounds.transform.parent = null;
                }

                if (playMusic)
                    MusicManager.staticThis.PlayMusic(musicTrack);
                SetState(PlayerBase.STATES.WALKING);
                break;

            case PlayerBase.STATES.BACKGROUND_HIDE_ENTER:
                if (currentStateTime > hideChangeTime)
                {
                    SetState(PlayerBase.STATES.WALKING);
                }
                break;

            case PlayerBase.STATES.BACKGROUND_HIDE_EXIT:
                if (currentStateTime > hideChangeTime)
                {
                    SetState(PlayerBase.STATES.WALKING);
                }
                break;

            case PlayerBase.STATES.DEFEATED:
                cMotor.SetVelocityX(0);
                // After 2.5 s in DEFEATED, LevelManager is told the defeat is final.
                if (currentStateTime >= 2.5f)
                {
                    LevelManager.staticThis.PlayerIsDefeatedFinal();
                }
                break;

            case PlayerBase.STATES.LEAVE_LEVEL:
                cMotor.SetVelocityX(0);
                cMotor.SetVelocityY(0);
                if (currentStateTime >= 0.5f)
                {
                    // Deactivating the object stops its Update, so the level exit fade runs
                    // without the player.
                    this.gameObject.SetActive(false);
                    LevelManager.staticThis.ExitLevelFade();
                }
                break;
        }
    }

    /// <summary>
    /// Damage timers run before input so invincibility is current. Input is read before anything
    /// that uses it. State timers run after movement, so the INIT-to-WALKING change first affects
    /// movement on the next frame.
    /// </summary>
    public virtual void Update()
    {
        float dt = Time.deltaTime;

        ProcessDamage(dt);

        // Updates the core stuff
        ProcessInput();
        ProcessAction();
        ProcessJump(dt);
        ProcessJumpDown(dt);
        ProcessMove();
        UpdateStates(dt);

        UpdateArt();
    }
}
