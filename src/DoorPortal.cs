/*
 * Door that sends the player to a linked door, run by a five-state machine in Update. While the
 * player is inside an unlocked, linked door, a prompt shows, and pressing up opens the door. When
 * the open animation finishes, this door calls StartWarp on warpConnection and waits. The target
 * door brings the player back at the same offset from itself and then closes. touchedPlayer is
 * handed between the two doors, and the animator bools needsOpen, needsClose and openWait pick the
 * animations.
 */
using UnityEngine;

public class DoorPortal : MonoBehaviour
{
    enum STATES
    {
        CLOSED,
        OPEN,
        WARP,
        OPEN_WAIT,
        CLOSED_WAIT
    }
    STATES currentState;
    float currentStateTime;
    public GameObject doorOpenArt;
    public GameObject doorClosedArt;
    public GameObject dpadIcon;
    PlayerBase touchedPlayer;
    public DoorPortal warpConnection;
    Vector2 warpOffset;

    public GameObject keyCover;
    /// <summary>
    /// Set by the locked subclass; when true, Start shows keyCover and the trigger ignores the
    /// player.
    /// </summary>
    protected bool lockedDoor;

    /// <summary>
    /// The source door clears this after a warp so its next close is silent; every CLOSED entry
    /// sets it back.
    /// </summary>
    bool doSound = true;
    float coolDownTime = 0.5f;

    private bool needsOpen;
    private bool needsClosed;

    public Animator doorAnims;

    public BullyThrower bullyPrefab;

    public bool destroyBothAfterUse;
    public bool destroyMeAfterUse;

    public ParticleSystem particleDieFX;

    void Start()
    {
        if(dpadIcon != null)
        {
            dpadIcon.gameObject.SetActive(false);
        }

        if(keyCover != null && lockedDoor)
        {
            keyCover.SetActive(true);
        }
    }

    /// <summary>
    /// Resets the state timer and does the one-time entry work; the per-frame checks live in
    /// Update.
    /// </summary>
    void SetState(STATES newState)
    {
        currentState = newState;
        currentStateTime = 0;

        switch (currentState)
        {
            case STATES.CLOSED:
                doorAnims.SetBool("needsClose", true);
                doorAnims.SetBool("openWait", false);
                if (OnScreen() && doSound)
                {
                    SoundManager.staticThis.PlaySound(SoundManager.staticThis.doorClosed);
                }

                doSound = true;
                break;
            case STATES.OPEN:
                // The matching call with false comes from the target door in OPEN_WAIT.
                touchedPlayer.TransferUsingDoor(true);

                doorAnims.SetBool("needsOpen", true);

                if(OnScreen())
                {
                    SoundManager.staticThis.PlaySound(SoundManager.staticThis.doorOpen);
                }

                break;
            case STATES.WARP:
                break;
            case STATES.OPEN_WAIT:
                // The player, hidden by StartWarp, is shown again at this door's position plus the
                // offset carried from the source door.
                touchedPlayer.gameObject.SetActive(true);
                touchedPlayer.WarpToPos(transform.position 
                    + new Vector3(warpOffset.x, warpOffset.y, 0));

                doorAnims.SetBool("needsClose", false);
                doorAnims.SetBool("needsOpen", false);
                doorAnims.SetBool("openWait", true);
                break;
            case STATES.CLOSED_WAIT:
                doorAnims.SetBool("needsClose", false);
                doorAnims.SetBool("needsOpen", false);
                break;
        }
    }

    /// <summary>
    /// Called on the target door by the source door. A player 0.2 left of the source door arrives
    /// 0.2 left of this one.
    /// </summary>
    public void StartWarp(PlayerBase newPlayer, Vector2 newOffset)
    {
        warpOffset = newOffset;
        touchedPlayer = newPlayer;
        touchedPlayer.gameObject.SetActive(false);
        SetState(STATES.WARP);
    }

    public static bool InsideViewport(Vector3 vPos)
    {
        // Viewport coordinates run 0 to 1 on both axes, and a negative z is behind the camera.
        if ((vPos.x >= 0.0f) && (vPos.x <= 1.0f) &&
        (vPos.y >= 0.0f) && (vPos.y <= 1.0f) &&
        (vPos.z >= 0.0f))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Door sounds play only when this check passes for the main camera.
    /// </summary>
    public bool OnScreen()
    {
        Vector3 vPos = Camera.main.WorldToViewportPoint(transform.position);
        return InsideViewport(vPos);
    }

    public void UnlockDoor()
    {
        lockedDoor = false;

        if (keyCover != null)
        {
            SoundManager.staticThis.PlaySound(SoundManager.staticThis.keyUse);
            keyCover.SetActive(false);
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (!lockedDoor)
        {
            // The player is recorded in both closed states, but the prompt also needs a link and
            // the CLOSED state.
            if ((currentState == STATES.CLOSED || currentState == STATES.CLOSED_WAIT)
                && collision.CompareTag(PlayerBase.playerTag))
            {
                touchedPlayer = collision.gameObject.GetComponent<PlayerBase>();

                if (warpConnection != null 
                    && currentState == STATES.CLOSED
                    && dpadIcon != null)
                {
                    dpadIcon.gameObject.SetActive(true);
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag(PlayerBase.playerTag) && dpadIcon != null)
        {
            dpadIcon.gameObject.SetActive(false);
        }
    }

    void DestroyAndFX()
    {
        SoundManager.staticThis.PlaySound(SoundManager.staticThis.doorDisappears);

        if (particleDieFX != null)
        {
            Instantiate(particleDieFX).transform.position = transform.position;
        }

        Destroy(this.gameObject);
    }
    void Update()
    {
        currentStateTime += Time.deltaTime;

        switch (currentState)
        {
            case STATES.CLOSED:
                // The visible prompt gates the up press, so the door opens only while the player
                // is in range.
                if (dpadIcon != null
                    && dpadIcon.gameObject.activeSelf)
                {
                    if(PlayerBase.staticThis.UpButtonPressedInteract()
                        && touchedPlayer != null)
                    {
                        SetState(STATES.OPEN);
                    }
                }
                break;
            case STATES.OPEN:
                AnimationClip clip = doorAnims.GetCurrentAnimatorClipInfo(0)[0].clip;
                string stateName = clip.name;

                // Waits 0.1 s into the state, then moves on once the current animation has played
                // through (normalizedTime 1.0 or more).
                if(currentStateTime > 0.1f)
                {
                    if (doorAnims.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                    {
                        warpConnection.StartWarp(touchedPlayer, 
                            touchedPlayer.transform.position - transform.position);
                        // Clearing touchedPlayer hands the player over to the target door.
                        touchedPlayer = null;
                        if (dpadIcon != null)
                        {
                            dpadIcon.gameObject.SetActive(false);
                        }

                        doSound = false;

                        SetState(STATES.CLOSED_WAIT);
                    }
                }
                break;
            case STATES.WARP:
                if (currentStateTime > 0.1f)
                {
                    // The target door waits for its own current animation to finish before
                    // releasing the player.
                    if (doorAnims.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                    {
                        SetState(STATES.OPEN_WAIT);
                    }

                }
                break;
            case STATES.OPEN_WAIT:
                // After 0.3 s the transfer ends and the door either destroys itself, destroys
                // itself and its link, or closes. destroyMeAfterUse takes precedence when both
                // flags are set.
                if(currentStateTime > 0.3f)
                {
                    touchedPlayer.TransferUsingDoor(false);

                    if(destroyMeAfterUse)
                    {
                        DestroyAndFX();
                    }
                    else if(destroyBothAfterUse)
                    {
                        warpConnection.DestroyAndFX();
                        DestroyAndFX();
                    }
                    else
                    {
                        if (dpadIcon != null && warpConnection != null)
                        {
                            // The player is standing on this door, so the prompt comes back at
                            // once, on a door that can send them on.
                            dpadIcon.gameObject.SetActive(true);
                        }
                        SetState(STATES.CLOSED);
                    }
                }
                break;
            case STATES.CLOSED_WAIT:
                // For 0.4 s the source door stays in CLOSED_WAIT, where the prompt cannot appear.
                if(currentStateTime > 0.4f)
                {
                    SetState(STATES.CLOSED);
                }
                break;
        }
    }
}
