/*
 * Extends PlayerBase with a held-fire throwing attack driven by a power meter. Holding the action
 * drains the meter and spawns LetterShot projectiles whose fire rate, spread, pitch and art depend
 * on the remaining power, while releasing it refills the meter. Draining past a penalty line drops
 * the meter to its floor and sets the health bar's superSad flag until the meter recovers. An
 * active shield object blocks damage and hugs, and a hug timer set by SetHuggedByKid slows walking
 * and jumping until it runs out.
 */
using UnityEngine;
using Rewired;

public class LondonPlayer : PlayerBase
{
    public AffirmationBubble goodBubble;

    public GameObject shieldObj;

    public Animator sadArt;
    public Animator happyArt;

    float shieldTimer;

    public SwingMeter swingMeter;
    float swingMeterTimer;
    float swingMeterTimeMax = 6f;

    float beingHuggedTimer;
    float beingHuggedTimeMax = 0.2f;

    public LetterShot londonShotPrefab;

    /// <summary>
    /// Power ranges from -30 to 100 and shots fire only at zero or above. After a penalty drop to
    /// -30, the meter needs 1.5 seconds of release at 20 per second before firing can resume.
    /// </summary>
    float powerMeter = 100;
    float powerMeterPenalty = -5;
    float powerMeterMin = -30;
    float powerMeterUse = 15f;
    float powerMeterGrow = 20f;
    float powerMeterMax = 100;

    Vector2 shotOffset = new Vector2(0.4f, 0.75f);
    float shootTimer;
    float shootTimeMax = 0.5f;
    float shootTimeMin = 0.08f;

    public float hugSpeedMod = 0.6f;

    float startWalkSpeed;
    float startJumpSpeed;

    bool isHolding;
    bool superShot;

    public override void Start()
    {
        base.Start();

        swingMeterTimer = swingMeterTimeMax * 0.7f;
        goodBubble.gameObject.SetActive(false);
        shieldObj.gameObject.SetActive(false);

        sadArt.gameObject.SetActive(true);
        happyArt.gameObject.SetActive(false);

        // Base speeds are cached here so the hug slowdown in Update can be undone exactly.
        startWalkSpeed = walkspeed;
        startJumpSpeed = jumpSpeed;
    }

    public void SetSuperShot()
    {
        superShot = true;
    }

    /// <summary>
    /// While blocking, a hit is ignored entirely and reports false without reaching PlayerBase.
    /// </summary>
    public override bool TakeDamage(DamageInfo damageInfo)
    {
        if (isBlocking)
        {
            return false;
        }

        return base.TakeDamage(damageInfo);
    }

    public bool CanBeHugged()
    {
        return !IsInvincible() && !isBlocking;
    }

    void SetSadArt(bool sad)
    {
        // Facing is stored in the sign of the art's x scale. It is read before the swap and copied
        // onto the newly shown art, so the player keeps facing the same way.
        float playerFacingX = playerArt.transform.localScale.x;

        if (sad)
        {
            sadArt.gameObject.SetActive(true);
            happyArt.gameObject.SetActive(false);
            playerArt = sadArt;
        }
        else
        {
            sadArt.gameObject.SetActive(false);
            happyArt.gameObject.SetActive(true);
            playerArt = happyArt;
        }

        playerArt.transform.localScale = new Vector3(playerFacingX, playerArt.transform.localScale.y, playerArt.transform.localScale.z);

    }

    void ShootAttack()
    {
        int maxArrows = 1;

        // where to spawn the shot
        Vector2 posModifier = shotOffset;
        // change the x position if player is not no longer facing right
        if (playerArt.transform.localScale.x < 0)
        {
            posModifier.x *= -1;
        }

        // iterate for x number of spawns
        for (int i = 0; i < maxArrows; i++)
        {
            LetterShot shot = Instantiate(londonShotPrefab, new Vector3(transform.position.x + posModifier.x, transform.position.y + posModifier.y), Quaternion.identity);

            if (shot != null)
            {
                Vector2 shotForce = new Vector2(0.3f, 1f);

                // change the speed if player is not no longer facing right
                if (playerArt.transform.localScale.x < 0)
                {
                    shotForce.x *= -1;
                }

                // change the speed a little no matter what
                float modifier = 0.2f * (1f - powerMeter / powerMeterMax);
                shotForce.x += Random.Range(-modifier, modifier);

                // Part of the player's horizontal velocity is added so shots lean toward the run
                // direction. Normalizing afterwards keeps only the direction.
                shotForce.x += 0.2f * cMotor.Velocity.x;

                shotForce.Normalize();

                // shoot straight
                shot.ShotStart(shotForce, gameObject);
                // Lower power picks different shot art and raises the pitch: at 100 power the
                // pitch is 0.9, and at 0 power it is 1.1.
                float whichArt = powerMeter / powerMeterMax;
                shot.PickArt(1 - whichArt);

                SoundManager.staticThis.PlaySound(SoundManager.staticThis.londonThrow, (1 - whichArt) * 0.2f + 0.9f);
            }
        }
    }

    public void SetHuggedByKid()
    {
        beingHuggedTimer = beingHuggedTimeMax;
    }

    public override void Update()
    {
        // The timer only ticks while positive, so speeds are restored once, on the frame it
        // crosses zero, rather than every frame.
        if (beingHuggedTimer > 0)
        {
            beingHuggedTimer -= Time.deltaTime;

            if (beingHuggedTimer > 0)
            {
                walkspeed = startWalkSpeed * hugSpeedMod;
                jumpSpeed = startJumpSpeed * hugSpeedMod;
            }
            else
            {
                walkspeed = startWalkSpeed;
                jumpSpeed = startJumpSpeed;
            }
        }

        base.Update();
    }

    public override void ProcessAction()
    {
        float prevPower = powerMeter;

        // The shield's active state decides blocking each frame, which in turn gates TakeDamage
        // and CanBeHugged.
        isBlocking = shieldObj.gameObject.activeSelf;

        if (actionHeld && !inBackgroundHiding && takingDamageTime <= 0)
        {
            // Super shot pins the meter at 2, so the interval stays near its minimum (about 0.088
            // s), and any super-sad face is cleared.
            if (superShot)
            {
                powerMeter = 2;

                if (HealthBar.staticThis.superSad)
                {
                    HealthBar.staticThis.superSad = false;
                    HealthBar.staticThis.UpdateFacesForced();
                }
            }
            else
            {
                powerMeter -= powerMeterUse * Time.deltaTime;
            }

            // Comparing against the previous value makes the penalty trigger once, on the frame
            // the meter crosses -5.
            if (prevPower > powerMeterPenalty && powerMeter <= powerMeterPenalty)
            {
                HealthBar.staticThis.superSad = true;
                powerMeter = powerMeterMin;
            }

            // check for power meter bottom out
            if(powerMeter < powerMeterMin)
            {
                powerMeter = powerMeterMin;
            }

            // The shot interval lerps with power, for example 0.5 s at 100 power and 0.29 s at 50.
            // Below zero it clamps to 0.08 s, but no shot fires.
            shootTimer -= Time.deltaTime;

            if (shootTimer <= 0)
            {
                shootTimer = Mathf.Lerp(shootTimeMin,shootTimeMax, powerMeter/ powerMeterMax);

                if (powerMeter >= 0)
                {
                    ShootAttack();
                }
            }
        }
        else
        {
            // not firing
            if (!superShot)
            {
                powerMeter += powerMeterGrow * Time.deltaTime;

                // Rising back above -5 clears superSad and refreshes the faces once.
                if (prevPower <= powerMeterPenalty && powerMeter > powerMeterPenalty)
                {
                    HealthBar.staticThis.superSad = false;
                    HealthBar.staticThis.UpdateFacesForced();
                }

                if (powerMeter >= powerMeterMax)
                {
                    powerMeter = powerMeterMax;
                }
            }
        }

        PowerMeter.staticThis.UpdatePower((int)powerMeter);
    }
}
