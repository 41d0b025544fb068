/*
 * Runs a background boss that stays hidden until the player's x enters a band around its spawn
 * point, then rises and slides sideways toward the player while two hand shooters fire. Update
 * drives a small state machine, and SetState runs exit actions for the old state, resets
 * currentStateTime and then sets animator bools for the new one. UpdateFollowPosition picks a walk
 * direction at most once per followTimeMax and eases the velocity toward it. When the player
 * leaves the band, the shooters and loop sound switch off, and they switch back on when the player
 * returns.
 */
using UnityEngine;

public class TaylorSisterBackground : MonoBehaviour
{

    // The sisters move between these two points
    public float leftPatrolX = -5.0f;
    public float rightPatrolX = 5.0f;

    public GameObject leftArm;
    public GameObject rightArm;

    public TaylorSisterHandShooter leftShooter;
    public TaylorSisterHandShooter rightShooter;

    // STATE INFO
    enum STATES
    {
        INIT,
        RISE_UP,

        ATTACK_IDLE,
        ATTACK_WALK
    }
    STATES currentState;
    float currentStateTime;

    /// <summary>
    /// These are world positions of the band edges, fixed in Start from the spawn position. Only
    /// their x is compared with the player's x, with both edges inclusive.
    /// </summary>
    private Vector3 leftPatrolPos;
    private Vector3 rightPatrolPos;

    private float followTimeMax = 1.0f; // when the timer is over, it'll update the target position on non stop follow

    // WALKING
    public float walkSpeed = 4.0f;
    /// <summary>
    /// This is the current horizontal velocity, eased toward targetVel by UpdateFollowPosition.
    /// targetVel is zero or ±walkSpeed on x.
    /// </summary>
    Vector3 vel = Vector3.zero;
    Vector3 targetVel = Vector3.zero;

    public Animator sisterArt;

    /// <summary>
    /// The boss starts hidden. followTime is primed to followTimeMax so the first
    /// UpdateFollowPosition call pushes it past the limit and picks a direction at once, instead of
    /// waiting a full second.
    /// </summary>
    void Start()
    {
        leftPatrolPos = new Vector3(leftPatrolX, 0, 0) + this.transform.position;
        rightPatrolPos = new Vector3(rightPatrolX, 0, 0) + this.transform.position;

        sisterArt.SetBool("isHiding", true);

        followTime = followTimeMax;
    }

    void SetState(STATES newState)
    {
        // These are exit actions for the state being left. Leaving RISE_UP is what first switches
        // both hand shooters on.
        switch (currentState)
        {
            case STATES.INIT:
                break;
            case STATES.RISE_UP:
                leftShooter.TurnOn();
                rightShooter.TurnOn();
                break;
            case STATES.ATTACK_WALK:
                break;
            case STATES.ATTACK_IDLE:
                break;
        }

        currentState = newState;
        currentStateTime = 0;

        // Entry actions only set animator bools. Each state's timing comes from currentStateTime,
        // which is reset just above.
        switch (currentState)
        {
            case STATES.INIT:
                sisterArt.SetBool("isHiding", true);
                break;
            case STATES.RISE_UP:
                sisterArt.SetBool("isHiding", false);
                break;
            case STATES.ATTACK_WALK:
                sisterArt.SetBool("isWalking", true);
                break;
            case STATES.ATTACK_IDLE:
                sisterArt.SetBool("isWalking", false);
                break;
        }
    }

    // FOLLOW PLAYER MODE
    float followTime;
    float followX;
    private void UpdateFollowPosition()
    {
        PlayerBase player = PlayerBase.staticThis;

        // The shooters are switched on every frame the player is inside the band, so firing
        // resumes by itself when a player who left comes back.
        if (player.transform.position.x >= leftPatrolPos.x && player.transform.position.x <= rightPatrolPos.x)
        {
            leftShooter.TurnOn();
            rightShooter.TurnOn();
            // The loop sound starts at the end of RISE_UP and comes back when the player returns.
            if (currentState == STATES.ATTACK_WALK)
            {
                sisterLoopSound.gameObject.SetActive(true);
            }

            followTime += Time.deltaTime;

            // new pos
            if (followTime > followTimeMax)
            {
                // This is the retarget step: with followTimeMax at 1.0, the direction is re-chosen
                // about once a second toward the player's x at that moment. A player exactly level
                // counts as left.
                followTime = 0;
                followX = player.transform.position.x;
                targetVel = Vector3.zero;

                if (followX > this.transform.position.x)
                {
                    targetVel.x = walkSpeed;
                }
                else
                {
                    targetVel.x = -walkSpeed;
                }
            }

            // A fixed 0.1 factor closes a tenth of the remaining gap per frame, e.g. from 0 toward
            // 4 the speed goes 0.4, 0.76, 1.08 and so on.
            vel = Vector3.Lerp(vel, targetVel, 0.1f);

            this.transform.position += vel * Time.deltaTime;
        }
        else
        {
            // While out of range, firing and the loop sound stop, and position no longer changes,
            // but vel is kept until the player returns.
            leftShooter.TurnOff();
            rightShooter.TurnOff();
            sisterLoopSound.gameObject.SetActive(false);
        }
    }
    
    public GameObject sisterLoopSound;
    void Update()
    {
        // The previous frame's time is kept so one-shot events fire only on the frame that crosses
        // their threshold.
        float oldStateTime = currentStateTime;
        float delta = Time.deltaTime;
        currentStateTime += delta;

        PlayerBase player = PlayerBase.staticThis;

        switch (currentState)
        {
            case STATES.INIT:
                // wait to be seen
                if (player.transform.position.x >= leftPatrolPos.x && player.transform.position.x <= rightPatrolPos.x)
                {
                    SetState(STATES.RISE_UP);
                }
                break;
            case STATES.RISE_UP:
                // RISE_UP already follows the player, and UpdateFollowPosition turns the shooters
                // on while the player is in range.
                UpdateFollowPosition();
                
                var fase2Duration = 0.8f;

                // SOUND CHILD
                if (oldStateTime < fase2Duration && currentStateTime >= fase2Duration)
                {
                    // This plays once, on the frame the state time crosses 0.8 s.
                    SoundManager.staticThis.PlaySound(SoundManager.staticThis.taylorSisterAppear);
                }

                if (currentStateTime > 1.2f)
                {
                    // At 1.2 s the loop sound is enabled here because UpdateFollowPosition only
                    // re-enables it in ATTACK_WALK. SetState then runs the RISE_UP exit that turns
                    // both shooters on.
                    sisterLoopSound.gameObject.SetActive(true);
                    SetState(STATES.ATTACK_WALK);
                }
                break;
            case STATES.ATTACK_WALK:
                UpdateFollowPosition();
                break;
            case STATES.ATTACK_IDLE:
                break;
        }
    }
}
