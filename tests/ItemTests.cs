/*
 * Tests for Level2's items, carried numbers, damage hitboxes, HUD bars and sound helpers, driven
 * through held keys and host steps. Most tests start with PlayLevel2, which fills the london
 * field, and then walk London along the level with fixed frame counts, so each count stands for a
 * place reached in the level. Several checks read the HUD singletons and log lines left by the
 * game.
 */
using UnityEngine;
using Xunit;

/// <summary>Items, numbers, hitboxes, HUD bars and sound helpers in the example's Level2.</summary>
public class ItemTests : GameTest
{
    /// <summary>
    /// Set by PlayLevel2; tests read it only after that call.
    /// </summary>
    LondonPlayer london;

    void PlayLevel2()
    {
        Play("Level2");
        london = Find<LondonPlayer>("London");
    }

    /// <summary>Hops the tack at x 4 and walks on to x 12.9, past the cookie and the hidden cookie.</summary>
    void WalkPastTheTack()
    {
        Hold(10, KeyCode.RightArrow);
        Hold(15, KeyCode.RightArrow, KeyCode.Space);
        Hold(170, KeyCode.RightArrow);
    }

    [Fact]
    public void TheFirstCookieHealsLightsItsIconAndShowsTheItemTextAndTheHiddenOneIsTakenOnlyFromTheBackground()
    {
        PlayLevel2();
        FirstItemText text = Find<CollectibleObj>("Cookie").getItemText;
        GameObject hidden = GameObject.Find("HiddenCookie");
        // Health is lowered first so the cookie's heal can show: 50 + 25 = 75.
        london.health = 50;
        Assert.Null(GameObject.Find("IconOn(Clone)"));
        WalkPastTheTack();
        Assert.Null(GameObject.Find("Cookie"));
        Assert.True(Logged("[sound] itemGet") && GameObject.Find("IconOn(Clone)") != null);
        Assert.True(text.gameObject.activeSelf);
        Assert.True(hidden.activeSelf);
        Assert.Equal(75, london.health);

        // Walks back, switches to the background with the HideToggle button, waits 10 frames and
        // walks right again; only then is the hidden cookie taken, making two collected.
        Hold(40, KeyCode.LeftArrow);
        Program.Run("click HideToggle");
        StandIn.Host.Step(10);
        Hold(40, KeyCode.RightArrow);
        Assert.True(london.InBackground());
        Assert.False(hidden.activeSelf);
        Assert.Equal(2, CollectibleCountHUD.staticThis.CollectibleCount());
        // The second pickup does not move the text; it turns off 3 s after the first.
        Assert.True(text.transform.position.x < 10f);
        // Two more seconds turn the item text off.
        StandIn.Host.Step(120);
        Assert.False(text.gameObject.activeSelf);
    }

    [Fact]
    public void HealthIsCappedAtItsMaxAndItsSoundWaitsThreeTenthsOfASecond()
    {
        PlayLevel2();
        london.health = 50;
        // 50 + 25 + 20 = 95, but the second call within the same frame logs no second health
        // sound.
        london.AddHealth(25);
        london.AddHealth(20);
        Assert.Equal(95, london.health);
        Assert.Single(log.FindAll(l => l.Contains("playerGetHealth")));

        // Nineteen frames is just over 0.3 s, so this heal logs a sound; 95 + 25 is capped at 100
        // and the bar shows full scale 1.
        StandIn.Host.Step(19);
        london.AddHealth(25);
        Assert.Equal(100, london.health);
        Assert.Equal(1f, Find<HealthBar>("HealthBar").frontBar.transform.localScale.x, 3);
        Assert.Equal(2, log.FindAll(l => l.Contains("playerGetHealth")).Count);

        StandIn.Host.Step(19);
        // A further heal at full health after another 19 frames adds no sound log.
        london.AddHealth(25);
        Assert.Equal(2, log.FindAll(l => l.Contains("playerGetHealth")).Count);
    }

    [Fact]
    public void TheRightNumberAtTheSwitchGlidesInAndStartsTheElevator()
    {
        PlayLevel2();
        WalkPastTheTack();
        // Eighty-five frames on, London holds Number3; after 3 seconds a walk back swaps it for
        // Number5.
        Hold(85, KeyCode.RightArrow);
        Assert.Equal("Number3", london.GetCarryObj().name);
        StandIn.Host.Step(180);
        Hold(40, KeyCode.LeftArrow);
        Assert.Equal("Number5", london.GetCarryObj().name);
        Hold(80, KeyCode.RightArrow);
        // Jumping at the switch with Number5 logs a correct answer and empties her hands.
        Hold(20, KeyCode.Space);
        Assert.True(Logged("answerCorrect"));
        Assert.Null(london.GetCarryObj());

        // After 250 frames the number and switch are gone and the elevator has risen to 5.75;
        // walking on for a second puts London at y 6 on it.
        StandIn.Host.Step(250);
        Assert.Null(GameObject.Find("Number5"));
        Assert.Null(GameObject.Find("MathSwitch"));
        Assert.Equal(5.75f, GameObject.Find("NumberElevator").transform.position.y, 3);
        Hold(60, KeyCode.RightArrow);
        Assert.Equal(6f, london.transform.position.y, 2);
    }

    [Fact]
    public void ASwappedNumberCoolsDownAWrongAnswerSoundsWrongAndTheDropZoneClearsIt()
    {
        PlayLevel2();
        WalkPastTheTack();
        Hold(85, KeyCode.RightArrow);
        PlayerCarryObj five = Find<PlayerCarryObj>("Number5");
        // After the swap Number5 lies at y 1.1 with its collider off, so walking back at once
        // still leaves her holding Number3.
        Assert.True(Logged("taylorGetNumber") && Logged("taylorSwapNumber"));
        Assert.False(five.GetComponent<Collider2D>().enabled);
        Assert.Equal(1.1f, five.transform.position.y, 3);
        Hold(40, KeyCode.LeftArrow);
        Assert.Equal("Number3", london.GetCarryObj().name);

        Hold(80, KeyCode.RightArrow);
        Hold(20, KeyCode.Space);
        // The wrong number logs an incorrect answer and stays in her hands. Number5 can be picked
        // up again one second later.
        Assert.True(Logged("answerInCorrect") && !Logged("answerCorrect"));
        Assert.Equal("Number3", london.GetCarryObj().name);
        StandIn.Host.Step(60);
        Assert.True(five.GetComponent<Collider2D>().enabled);

        // Walking on puts Number3 in the drop zone: it leaves her hands with its collider off, and
        // the elevator stays at y -0.25.
        Hold(170, KeyCode.RightArrow);
        Assert.Null(london.GetCarryObj());
        Assert.False(Find<PlayerCarryObj>("Number3").GetComponent<Collider2D>().enabled);
        Assert.Equal(0f, GameObject.Find("NumberElevator").transform.position.y + 0.25f, 3);
    }

    [Fact]
    public void TheTackHurtsThePlayerAndTheHitboxHurtsTheWokenAlienOnce()
    {
        PlayLevel2();
        // A second of walking right reaches the tack, which costs 10 of 100 health.
        Hold(60, KeyCode.RightArrow);
        Assert.Equal(90, london.health);
        Assert.True(Logged("playerTakeDamage"));

        RedAlien alien = Find<RedAlien>("RedAlien");
        StandIn.Host.Step(60);
        WalkPastTheTack();
        // Walking on reaches the woken alien left of x 41. The hitbox hurts it once, leaving 1
        // health with a single hurt log, and the level end starts.
        Hold(700, KeyCode.RightArrow);
        Assert.True(alien.transform.position.x < 41f);
        Assert.Equal(1, alien.health);
        Assert.Single(log.FindAll(l => l.Contains("DoHurt RedAlien")));
        Assert.True(Logged("StartLevelEnd"));
    }

    [Fact]
    public void EachEnemyIsHitOnceAndBothHitboxesSwitchOffAfterTheirLifetime()
    {
        PlayLevel2();
        DamageEnemyObj hitbox = Find<DamageEnemyObj>("EnemyHitbox");
        RedAlien alien = Find<RedAlien>("RedAlien");
        // A second alien checks that the one-hit rule holds per enemy. Each alien enters the
        // hitbox, leaves and enters again, and still has only lost one point.
        RedAlien other = Object.Instantiate(alien);
        foreach (RedAlien a in new[] { alien, other })
        {
            a.transform.position = hitbox.transform.position;
            StandIn.Host.Step(2);
            a.transform.position = new Vector3(50f, 3.5f, 0f);
            StandIn.Host.Step(2);
            a.transform.position = hitbox.transform.position;
            StandIn.Host.Step(2);
            Assert.Equal(1, a.health);
        }

        // With a 0.5 s lifetime, 30 frames are enough to switch off both the hitbox component and
        // its collider.
        hitbox.colliderLifetime = 0.5f;
        Assert.True(hitbox.GetComponent<Collider2D>().enabled);
        StandIn.Host.Step(30);
        Assert.False(hitbox.enabled || hitbox.GetComponent<Collider2D>().enabled);

        // The tack lives 10 s from the level's start: after that the player walks over it unhurt.
        StandIn.Host.Step(600);
        Assert.False(Find<DamagePlayerObj>("Tack").GetComponent<Collider2D>().enabled);
        Hold(90, KeyCode.RightArrow);
        Assert.Equal(100, london.health);
        Assert.True(london.transform.position.x > 5f);
    }

    [Fact]
    public void TheHudBarsFollowHealthAndPowerGreyBelowZeroAndTheCooldownCallsAndItsTotal()
    {
        PlayLevel2();
        Hold(60, KeyCode.RightArrow);
        // A tack hit leaves 90 health, shown as a front bar scale of 0.9.
        Assert.Equal(0.9f, Find<HealthBar>("HealthBar").frontBar.transform.localScale.x, 3);

        PowerMeter power = Find<PowerMeter>("PowerMeter");
        SpriteRenderer art = power.frontBar.GetComponent<SpriteRenderer>();
        Hold(60, KeyCode.X);
        Assert.InRange(power.frontBar.transform.localScale.x, 0.5f, 0.95f);
        Assert.Equal(Color.yellow, art.color);
        // Power below zero shows as a negative scale, -30 giving -0.3, and greys the bar, which is
        // yellow while positive.
        power.UpdatePower(-30);
        Assert.Equal(-0.3f, power.frontBar.transform.localScale.x, 3);
        Assert.Equal(Color.grey, art.color);

        CooldownBar cooldown = Find<CooldownBar>("CooldownBar");
        cooldown.SetupNum(4f);
        // UpdateNum divides by the total from SetupNum: 1 of 4 gives 0.25. Setting currentTotal to
        // 2 gives 0.5 after one frame.
        cooldown.UpdateNum(1f);
        Assert.Equal(0.25f, cooldown.frontBar.transform.localScale.x, 3);
        cooldown.currentTotal = 2f;
        StandIn.Host.Step(1);
        Assert.Equal(0.5f, cooldown.frontBar.transform.localScale.x, 3);
    }

    [Fact]
    public void TheSharedSoundMovesToTheNearestCallerAndSwitchesOffTwoFramesAfterItsLast()
    {
        Program.RegisterScenes();
        // Loads Level2 directly instead of using PlayLevel2, then checks that the shared sound is
        // off after its first frame.
        StandIn.Host.LoadScene("Level2");
        SingleSoundManager sound = Find<SingleSoundManager>("SingleSound");
        StandIn.Host.Step(1);
        Assert.False(sound.gameObject.activeSelf);

        sound.gameObject.SetActive(true);
        GameObject near = new GameObject("Near"), far = new GameObject("Far");
        near.transform.position = new Vector3(3f, 1f, 0f);
        far.transform.position = new Vector3(-20f, 1f, 0f);
        sound.UpdatePosition(near);
        // Both callers in one frame move the sound to the closer one; with the far caller alone it
        // moves to the far one.
        sound.UpdatePosition(far);
        StandIn.Host.Step(1);
        Assert.Equal(near.transform.position, sound.transform.position);
        sound.UpdatePosition(far);
        StandIn.Host.Step(1);
        Assert.Equal(far.transform.position, sound.transform.position);

        // The sound stays on one frame after its last caller and is off on the second.
        StandIn.Host.Step(1);
        Assert.True(sound.gameObject.activeSelf);
        StandIn.Host.Step(1);
        Assert.False(sound.gameObject.activeSelf);
    }

    [Fact]
    public void HoldingHListsThePlayingAudio()
    {
        PlayLevel2();
        Hold(1, KeyCode.H);
        // One frame with H held, then one more step, before the audio list lines are checked.
        StandIn.Host.Step(1);
        Assert.True(Logged("LIST ALL AUDIO"));
        Assert.True(Logged("MusicManager is playing music_LONDON"));
        Assert.True(Logged("AUDIO LIST COMPLETE"));
    }
}
