/*
 * Tests for the enemies and their shots in Level3 and Level4, driven frame by frame. Each test
 * starts a level and places or moves a player, steps the host, and checks positions, health,
 * layers, colliders and log lines. The small helpers build one-point damage, find spawned copies
 * by Unity's "(Clone)" suffix, and read which face or word art is active. The timing checks count
 * 60 steps as one second, as the red alien test does with dt = 1/60. Level state is shared between
 * steps within a test, so the order of Hold, Step and direct calls in each test matters.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>London and Taylor, the enemies and their shots in the example's levels 3 and 4.</summary>
public class EnemyTests : GameTest
{
    /// <summary>
    /// Builds one point of damage of the given type, with the component's own GameObject passed as
    /// both source arguments.
    /// </summary>
    static DamageInfo Hit(DamageInfo.DAMAGE_TYPE type, Component from) { return DamageInfo.GetDamageInfo(1, type, from.gameObject, from.gameObject); }

    /// <summary>
    /// Finds a spawned copy by the name Unity gives an instantiated object, for example
    /// "LondonHitFX(Clone)".
    /// </summary>
    static GameObject Clone(string name) { return GameObject.Find(name + "(Clone)"); }

    /// <summary>
    /// Puts the super-sad face after the health faces and keeps only the active ones in that order,
    /// so a check can see both which face shows and that no other face shows with it.
    /// </summary>
    static GameObject[] ShownFaces(HealthBar bar) { return new List<GameObject>(bar.healthFaces) { bar.superSadFace }.FindAll(f => f.activeSelf).ToArray(); }

    /// <summary>
    /// Index of the first active art object, or -1 when none is active, as Array.FindIndex returns.
    /// </summary>
    static int ActiveIndex(GameObject[] arts) { return System.Array.FindIndex(arts, a => a.activeSelf); }

    /// <summary>
    /// Restarts Level3 for each call, teleports London to x on the ground, then runs 30 frames so
    /// enemies near her can react before the test checks them.
    /// </summary>
    LondonPlayer London(float x)
    {
        Play("Level3");
        LondonPlayer london = Find<LondonPlayer>("London");
        london.Teleport(new Vector3(x, 0f, 0f));
        Host.Step(30);
        return london;
    }

    [Fact]
    public void LondonThrowsLettersWhileActionIsHeldAndTheMeterRefills()
    {
        Play("Level3");
        Hold(60, KeyCode.X);
        Assert.NotEmpty(Object.FindObjectsOfType<LetterShot>());
        Assert.True(Logged("londonThrow"));
        // Sixty frames of throwing take the meter from 100 to 85, and another 60 frames without
        // the key bring it back to 100.
        Assert.Equal(85, PowerMeter.staticThis.powerTotal);
        Host.Step(60);
        Assert.Equal(100, PowerMeter.staticThis.powerTotal);
    }

    [Fact]
    public void DrainingThePowerMeterGivesThePenaltySuperShotPinsItAndHugsSlowLondon()
    {
        Play("Level3");
        LondonPlayer london = Find<LondonPlayer>("London");
        HealthBar bar = HealthBar.staticThis;
        Assert.Equal(new[] { bar.healthFaces[2] }, ShownFaces(bar));
        // Holding the key for 425 frames drains the meter past zero to -30, and the health faces
        // swap to the super-sad face alone.
        Hold(425, KeyCode.X);
        Assert.Equal(-30, PowerMeter.staticThis.powerTotal);
        Assert.Equal(new[] { bar.superSadFace }, ShownFaces(bar));
        log.Clear();
        // While the meter is in penalty, holding the key throws nothing; the sad face still shows
        // 130 frames after this hold starts and is gone by 140.
        Hold(60, KeyCode.X);
        Assert.False(Logged("londonThrow"));
        Host.Step(70);
        Assert.True(bar.superSadFace.activeSelf);
        Host.Step(10);
        Assert.Equal(new[] { bar.healthFaces[2] }, ShownFaces(bar));

        // With the super shot on, 60 frames of holding give at least ten throws, the meter sits at
        // 2, and 60 idle frames leave it at 2 instead of refilling.
        london.SetSuperShot();
        log.Clear();
        Hold(60, KeyCode.X);
        Assert.Equal(2, PowerMeter.staticThis.powerTotal);
        Assert.True(log.FindAll(l => l.Contains("londonThrow")).Count >= 10);
        Host.Step(60);
        Assert.Equal(2, PowerMeter.staticThis.powerTotal);

        Assert.True(london.CanBeHugged());
        float x = london.transform.position.x;
        // The hug is set again before each of the 30 frames so that it lasts the whole walk; the
        // distance is then compared with 30 free frames.
        for (int i = 0; i < 30; i++) { london.SetHuggedByKid(); Hold(1, KeyCode.RightArrow); }
        float hugged = london.transform.position.x - x;
        Hold(30, KeyCode.RightArrow);
        float free = london.transform.position.x - x - hugged;
        // A hugged London must cover 55 to 70 percent of the free distance; for example 3 units
        // hugged against 5 free gives 0.6.
        Assert.InRange(hugged / free, 0.55f, 0.7f);
    }

    [Fact]
    public void TaylorThrowsOneBookAtATimeItHurtsTheBullyAndOnceCaughtOrGoneIsThrownAgain()
    {
        Play("Level4");
        BullyThrower bully = Find<BullyThrower>("BullyLibrary");
        Hold(120, KeyCode.RightArrow);
        // Two presses one frame apart must still leave a single book, since she holds no book
        // while one is out.
        Hold(1, KeyCode.X);
        Host.Step(1);
        Hold(1, KeyCode.X);
        Assert.Single(Object.FindObjectsOfType<ShotBoomerang>());
        // Fifty frames later the book has hit the bully: its collider is off and its health is 2.
        // By 150 frames after that, no book is left.
        Host.Step(50);
        Assert.False(bully.GetComponent<Collider2D>().enabled);
        Assert.Equal(2, bully.health);
        Host.Step(150);
        Assert.Empty(Object.FindObjectsOfType<ShotBoomerang>());
        Hold(1, KeyCode.X);
        ShotBoomerang book = Assert.Single(Object.FindObjectsOfType<ShotBoomerang>());

        // A book that ends against a wall, not in her hands, gives her the book back too.
        book.DestroyMe();
        Host.Step(1);
        Hold(1, KeyCode.X);
        Assert.Single(Object.FindObjectsOfType<ShotBoomerang>());
    }

    [Fact]
    public void TheBullyThrowsTheWordItsPickerShowsAndLondonsLettersDefeatIt()
    {
        Play("Level3");
        BullyThrower bully = Find<BullyThrower>("BullyWords");
        Hold(120, KeyCode.RightArrow);
        string shown = null;
        // Samples the bully's picker every frame until a word exists, for at most 300 frames, so
        // shown keeps the name of the last art shown before the throw, or null while the picker is
        // hidden. If no word appears, the index at [0] throws and the test fails.
        for (int i = 0; i < 300 && Object.FindObjectsOfType<ShotWord>().Length == 0; i++)
        {
            int index = ActiveIndex(bully.insultPicker.wordArt);
            shown = bully.insultPicker.gameObject.activeSelf && index >= 0 ? bully.insultPicker.wordArt[index].name : null;
            Host.Step(1);
        }
        ShotWord word = Object.FindObjectsOfType<ShotWord>()[0];
        // The thrown word must show the same art the picker showed, and the picker hides once it
        // has thrown.
        Assert.Equal(shown, word.insultArt[ActiveIndex(word.insultArt)].name);
        Assert.False(bully.insultPicker.gameObject.activeSelf);

        Hold(120, KeyCode.X);
        Host.Step(60);
        Assert.True(Logged("studentHelped"));
        // A defeated bully shrinks to 0.7 in x, shows its helped object and spawns its death
        // effect; 400 frames later its collider is still off.
        Assert.Equal(0.7f, bully.transform.localScale.x, 3);
        Assert.True(GameObject.Find("BullyWordsHelped").activeSelf);
        Assert.NotNull(Clone("BullyWordsDieFX"));
        Host.Step(400);
        Assert.False(bully.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void EvilHealthStartsTwoBelowItsMaxInsultsGrowItToTheCapAndComplimentsDefeatIt()
    {
        LondonPlayer london = London(0f);
        BullyThrower balls = Find<BullyThrower>("BullyBalls");
        // Three insults grow the ball bully's scale to 1.6; four compliments bring it down to 0.4,
        // and a fifth destroys it.
        for (int i = 0; i < 3; i++) balls.TakeDamage(Hit(DamageInfo.DAMAGE_TYPE.INSULT, london));
        Assert.Equal(1.6f, balls.transform.localScale.x, 3);
        for (int i = 0; i < 4; i++) balls.TakeDamage(Hit(DamageInfo.DAMAGE_TYPE.COMPLIMENT, london));
        Host.Step(1);
        Assert.Equal(0.4f, balls.transform.localScale.x, 3);
        balls.TakeDamage(Hit(DamageInfo.DAMAGE_TYPE.COMPLIMENT, london));
        Host.Step(1);
        // Relies on == being true for a destroyed object, the Unity convention, rather than the
        // reference being null.
        Assert.True(balls == null);
        Assert.NotNull(Clone("BullyBallsDieFX"));

        BullyThrower door = Find<BullyThrower>("BullyDoor");
        // The door bully needs a single compliment to reach its defeated scale of 0.7, and its
        // collider goes off.
        door.TakeDamage(Hit(DamageInfo.DAMAGE_TYPE.COMPLIMENT, london));
        Host.Step(1);
        Assert.Equal(0.7f, door.transform.localScale.x, 3);
        Assert.False(door.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void ABullyWithAnExitDoorWaitsThenWalksOutThroughTheOpeningDoor()
    {
        // With London at x 29, the door bully is at x 34 after 140 frames. The door's animator
        // asks to open within 120 more frames, and the bully is gone 62 frames after that.
        London(29f);
        BullyThrower bully = Find<BullyThrower>("BullyDoor");
        SpawnerDoor door = Find<SpawnerDoor>("SpawnerDoor");
        Host.Step(140);
        Assert.Equal(34f, bully.transform.position.x, 2);
        Host.Step(120);
        Assert.True(door.doorAnims.GetBool("needsOpen"));
        Assert.True(Logged("doorOpen"));
        Host.Step(62);
        Assert.True(bully == null);
    }

    [Fact]
    public void AnAttackThrowsOneWordAndAHurtBullyTurnsItsColliderOffUntilItRecovers()
    {
        Play("Level4");
        BullyThrower bully = Find<BullyThrower>("BullyLibrary");
        TaylorPlayer taylor = Find<TaylorPlayer>("Taylor");
        taylor.Teleport(new Vector3(7f, 0f, 0f));
        var words = new HashSet<ShotWord>();
        // Collects every word seen over 350 frames into a set, so a word that lives across many
        // frames counts once and a single attack must throw exactly one.
        for (int i = 0; i < 350; i++) { Host.Step(1); words.UnionWith(Object.FindObjectsOfType<ShotWord>()); }
        Assert.Single(words);

        bully.TakeDamage(Hit(DamageInfo.DAMAGE_TYPE.SHOT, taylor));
        Assert.False(bully.GetComponent<Collider2D>().enabled);
        // The collider is still off 295 frames after the hit and back on by 305, so recovery falls
        // between about 4.9 and 5.1 seconds; the hit left health at 2.
        Host.Step(295);
        Assert.False(bully.GetComponent<Collider2D>().enabled);
        Host.Step(10);
        Assert.True(bully.GetComponent<Collider2D>().enabled);
        Assert.Equal(2, bully.health);
    }

    [Fact]
    public void LondonsLettersStunTheTeacherOnItsBalcony()
    {
        London(44f);
        TeacherObj teacher = Find<TeacherObj>("Teacher");
        Hold(60, KeyCode.X);
        Host.Step(60);
        // A stunned teacher is moved to layer 0, which leaves the enemy layer, and its insult
        // picker is hidden.
        Assert.Equal(0, teacher.gameObject.layer);
        Assert.True(Logged("studentHelped"));
        Assert.NotNull(Clone("LondonHitFX"));
        Assert.False(teacher.insultPicker.gameObject.activeSelf);
    }

    [Fact]
    public void AStunnedTeacherThrowsAgainAboutFourAndAHalfSecondsLaterAndTaylorsHitsMakeItCry()
    {
        LondonPlayer london = London(44f);
        TeacherObj teacher = Find<TeacherObj>("Teacher");
        Host.Step(60);
        // Clears the words already in the air so that the later check for a new teacher word
        // cannot be satisfied by an old one.
        foreach (ShotWord w in Object.FindObjectsOfType<ShotWord>()) Object.Destroy(w.gameObject);
        teacher.TakeDamage(Hit(DamageInfo.DAMAGE_TYPE.COMPLIMENT, london));
        // The teacher is still on layer 0 after 268 frames and back on the enemy layer by 272,
        // about 4.5 seconds. Its picker shows again, but its word comes only within the next 50
        // frames.
        Host.Step(268);
        Assert.Equal(0, teacher.gameObject.layer);
        Host.Step(4);
        Assert.Equal(Build.EnemyLayer, teacher.gameObject.layer);
        Assert.True(teacher.insultPicker.gameObject.activeSelf);
        Assert.Null(Clone("TeacherWord"));
        Host.Step(50);
        Assert.NotNull(Clone("TeacherWord"));

        Play("Level4");
        TaylorPlayer taylor = Find<TaylorPlayer>("Taylor");
        teacher = Find<TeacherObj>("Librarian");
        // In Level4, a shot from Taylor makes the librarian cry, and within 60 frames she is right
        // of x -11.
        teacher.TakeDamage(Hit(DamageInfo.DAMAGE_TYPE.SHOT, taylor));
        Assert.True(Logged("crySounds"));
        Host.Step(60);
        Assert.True(teacher.transform.position.x > -11f);
    }

    [Fact]
    public void TheRedAlienWakesFliesItsWaveAndDiesWithItsEffect()
    {
        LondonPlayer london = London(49f);
        RedAlien alien = Find<RedAlien>("RedAlien");
        Assert.Equal(new Vector3(60f, 3.6f, 0f), alien.transform.position);
        london.Teleport(new Vector3(51f, 0f, 0f));
        // The first frame after the teleport wakes the alien and the second starts its flight, so
        // frame k below is the k-th frame of flight.
        Host.Step(1);
        float dt = 1f / 60f;
        Host.Step(1);
        for (int k = 1; k <= 40; k++)
        {
            Host.Step(1);
            // x is a unit sine wave around 60 that drifts left at 0.5 per second, one frame
            // behind; for k = 30, sin(1) + 60 - 0.5 × 29/60 ≈ 60.60. y is 0.8 × sin(3t) + 3.6,
            // about 4.40 at that frame.
            Assert.Equal(Mathf.Sin(2f * k * dt) + 60f - 0.5f * (k - 1) * dt, alien.transform.position.x, 2);
            Assert.Equal(0.8f * Mathf.Sin(3f * k * dt) + 3.6f, alien.transform.position.y, 2);
        }
        london.Teleport(new Vector3(55f, 0f, 0f));
        // From x 55, three seconds of letters must kill the alien, log its hurt and die sounds,
        // and spawn its death effect.
        Hold(180, KeyCode.X);
        Assert.True(alien == null);
        Assert.True(Logged("DoHurt RedAlien") && Logged("shooterEnemyDie"));
        Assert.NotNull(Clone("AlienDieFX"));
    }

    [Fact]
    public void TheSistersRiseWhenLondonEntersTheirSpanAndTheirLettersHurtHer()
    {
        LondonPlayer london = London(70f);
        Animator art = Find<Animator>("SisterArt");
        // The sisters start out not hiding; within 60 frames of London being at x 70 they appear
        // and their looping sound is on.
        Assert.False(art.GetBool("isHiding"));
        Host.Step(60);
        Assert.True(Logged("taylorSisterAppear"));
        Assert.True(GameObject.Find("SisterLoopSound").activeSelf);
        // Waits up to 900 frames for the first hit; one sister letter takes exactly 5 of London's
        // 100 health.
        for (int i = 0; i < 900 && london.health == 100; i++) Host.Step(1);
        Assert.Equal(95, london.health);
        Assert.NotNull(Clone("SisterLetter"));
    }

    [Fact]
    public void TheBullysWordHitsLondonAndEndsWithItsEffect()
    {
        Play("Level3");
        LondonPlayer london = Find<LondonPlayer>("London");
        // London walks right for 75 frames and then stands; within 300 frames the bully's word
        // must have hit her once, for 5.
        Hold(75, KeyCode.RightArrow);
        Host.Step(300);
        Assert.Equal(95, london.health);
        Assert.True(Logged("laughSounds"));
        Assert.NotNull(Clone("ShotWordHitFX") ?? Clone("ShotWordBehindHitFX"));
    }

    [Fact]
    public void AWordDeceleratesToAStopAndEndsWithItsLifetimeALetterSpinsAndALibraryWordSpeedsUp()
    {
        Play("Level3");
        BullyThrower bully = Find<BullyThrower>("BullyWords");
        // Places the word and the letter high above the level at y 20 and 30 so that nothing in
        // the scene meets them.
        ShotWord word = Object.Instantiate(bully.prefabShot, new Vector3(0f, 20f, 0f), Quaternion.identity);
        word.ShotStart(1f, bully.gameObject);
        TaylorSisterHandShooter hand = Find<TaylorSisterHandShooter>("SisterArmLeft");
        LetterShot letter = Object.Instantiate(hand.prefabShot, new Vector3(0f, 30f, 0f), Quaternion.identity);
        letter.ShotStart(Vector2.zero, hand.gameObject);
        Host.Step(30);
        // After 30 frames the letter is a half turn around z.
        Assert.Equal(180f, letter.transform.localEulerAngles.z, 1);
        Host.Step(30);
        // After 60 frames the word is at x 5.25. That matches a start speed of 6 slowed by 1.5 per
        // second for one second: 6 - 0.5 × 1.5 = 5.25.
        Assert.Equal(6f - 0.75f, word.transform.position.x, 1);
        // A larger deceleration stops the word within 60 frames and then zeroes decelX. The word
        // stays put for 60 frames and is gone with its hit effect 31 frames later.
        word.decelX = 12f;
        Host.Step(60);
        Assert.Equal(0f, word.decelX);
        float x = word.transform.position.x;
        Host.Step(60);
        Assert.Equal(x, word.transform.position.x);
        Host.Step(31);
        Assert.True(word == null);
        Assert.NotNull(Clone("ShotWordHitFX"));

        Play("Level4");
        bully = Find<BullyThrower>("BullyLibrary");
        word = Object.Instantiate(bully.prefabShot, new Vector3(0f, 20f, 0f), Quaternion.identity);
        word.ShotStart(-1f, bully.gameObject);
        Host.Step(60);
        // The library word thrown left reaches x -7.5 in one second, past the -6 a constant speed
        // of 6 would give, so it speeds up.
        Assert.Equal(-6f - 1.5f, word.transform.position.x, 1);
    }

    /// <summary>Lowest x, highest x and highest y of the object over the frames.</summary>
    static (float, float, float) Span(Transform t, int frames)
    {
        // Starts from the current position, so the span includes where the object stood before the
        // first step.
        float min = t.position.x, max = min, top = t.position.y;
        for (int i = 0; i < frames; i++)
        {
            Host.Step(1);
            min = System.Math.Min(min, t.position.x);
            max = System.Math.Max(max, t.position.x);
            top = System.Math.Max(top, t.position.y);
        }
        return (min, max, top);
    }

    /// <summary>
    /// Restarts Level4 for each call and places Taylor before any frame runs, so the enemy's first
    /// update already sees her there.
    /// </summary>
    Transform Enemy(string name, float taylorX)
    {
        Play("Level4");
        Find<TaylorPlayer>("Taylor").Teleport(new Vector3(taylorX, 0f, 0f));
        return GameObject.Find(name).transform;
    }

    [Fact]
    public void BulliesThatThrowNothingPatrolTheirSpanChaseOverAPileOrJumpWhileThePlayerIsInIt()
    {
        Transform patrol = Enemy("BullyPatrol", 0f);
        TaylorPlayer taylor = Find<TaylorPlayer>("Taylor");
        // First samples the patrol with Taylor far away, then with her inside its span at x 28,
        // then to its left, then inside again. Every sample must stay within 28.9 to 35.1, and
        // each inside run must reach below 29.5 and above 34.5.
        var (awayMin, awayMax, _) = Span(patrol, 200);
        taylor.Teleport(new Vector3(28f, 0f, 0f));
        var (min, max, _) = Span(patrol, 300);
        Assert.True(min < 29.5f && max > 34.5f, "patrols " + min + ".." + max);
        taylor.Teleport(new Vector3(20f, 0f, 0f));
        var (leftMin, leftMax, _) = Span(patrol, 200);
        taylor.Teleport(new Vector3(28f, 0f, 0f));
        var (backMin, backMax, _) = Span(patrol, 300);
        Assert.True(backMin < 29.5f && backMax > 34.5f, "patrols again " + backMin + ".." + backMax);
        foreach (float x in new[] { awayMin, awayMax, min, max, leftMin, leftMax, backMin, backMax })
            Assert.InRange(x, 28.9f, 35.1f);

        var (chaseMin, _, chaseTop) = Span(Enemy("BullyChase", 41.5f), 180);
        // The chasing bully must get left of 42.5 and rise above 0.6, getting over the pile with a
        // logged jump.
        Assert.True(chaseMin < 42.5f && chaseTop > 0.6f, "over the pile to " + chaseMin + ", top " + chaseTop);
        Assert.True(Logged("npcJump"));

        var (jumpMin, jumpMax, jumpTop) = Span(Enemy("BullyJump", 55f), 120);
        // The jumping bully stays exactly at x 58 for 120 frames while rising above 0.8.
        Assert.Equal(58f, jumpMin, 3);
        Assert.Equal(58f, jumpMax, 3);
        Assert.True(jumpTop > 0.8f);
    }

    [Fact]
    public void TeachersOnTheShelvesPatrolTheirSpanOrFollowThePlayerBelow()
    {
        var (min, max, _) = Span(Enemy("TeacherPatrol", 64f), 360);
        // Over 6 seconds the shelf teacher must cover nearly all of its span, reaching below 65.6
        // and above 70.4.
        Assert.True(min < 65.6f && max > 70.4f, "patrols " + min + ".." + max);

        Transform chase = Enemy("TeacherChase", 76f);
        Host.Step(240);
        // Precision 0 rounds to whole units: the follower must end within about half a unit of
        // Taylor's x 76 while staying at shelf height 3.
        Assert.Equal(76f, chase.position.x, 0);
        Assert.Equal(3f, chase.position.y, 3);
    }

    [Fact]
    public void AWordFacesItsReaderAndFlipsWhenBlocked()
    {
        Play("Level3");
        BullyThrower bully = Find<BullyThrower>("BullyWords");
        ShotWord word = Object.Instantiate(bully.prefabShot, new Vector3(0f, 20f, 0f), Quaternion.identity);
        // SetText shows art 2 and flips the whole word to scale x -1. That art is flipped back to
        // -1 in x, so its text still reads forward, and it sits at local x 3.5.
        word.SetText(2, -1f);
        Assert.Equal(2, ActiveIndex(word.insultArt));
        Assert.Equal(-1f, word.transform.localScale.x);
        Assert.Equal(new Vector3(-1f, 1f, 1f), word.insultArt[2].transform.localScale);
        Assert.Equal(3.5f, word.insultArt[2].transform.localPosition.x);

        word.ShotStart(-1f, bully.gameObject);
        // Blocking turns the word round: scale x goes back to 1, the art back to 1, it moves to
        // the player shot layer with a 5 second lifetime, and within 10 frames it is right of x 0.
        word.IsBlocked();
        Assert.Equal(1f, word.transform.localScale.x);
        Assert.Equal(new Vector3(1f, 1f, 1f), word.insultArt[2].transform.localScale);
        Assert.Equal(Build.PlayerShotLayer, word.gameObject.layer);
        Assert.Equal(5f, word.lifetime);
        Host.Step(10);
        Assert.True(word.transform.position.x > 0f);
    }

    [Fact]
    public void ABehindWordSwingsRoundAPivotAboveTheMidpointThatSinks()
    {
        LondonPlayer london = London(4f);
        BullyThrower bully = Find<BullyThrower>("BullyWords");
        var start = new Vector3(11.5f, 0.7f, 0f);
        ShotWord word = Object.Instantiate(bully.prefabShotAlt, start, Quaternion.identity);
        word.ShotStart(-1f, bully.gameObject);
        Transform pivot = word.transform.parent;
        // The pivot sits over the midpoint between the throw start and London, raised by 0.85
        // times their distance. A word thrown left spins at 150.
        Vector3 mid = 0.5f * (start + london.transform.position);
        Assert.Equal(mid.x, pivot.position.x, 3);
        Assert.Equal(mid.y + 0.85f * Vector3.Distance(start, london.transform.position), pivot.position.y, 3);
        Assert.Equal(150f, word.spinSpeed);
        float radius = Vector3.Distance(word.transform.position, pivot.position);
        // In 30 frames the pivot sinks 1.5, that is 3 units a second, while the word's distance
        // from it stays the same, so the word swings on a fixed radius.
        Host.Step(30);
        Assert.Equal(mid.y + 0.85f * Vector3.Distance(start, london.transform.position) - 1.5f, pivot.position.y, 3);
        Assert.Equal(radius, Vector3.Distance(word.transform.position, pivot.position), 3);

        ShotWord right = Object.Instantiate(bully.prefabShotAlt, new Vector3(3f, 0.7f, 0f), Quaternion.identity);
        right.ShotStart(1f, bully.gameObject);
        Assert.Equal(-150f, right.spinSpeed);
        // A word thrown right spins the other way at -150, and its pivot is expected 0.85 × 3 =
        // 2.55 above the midpoint height.
        Assert.Equal(3f * 0.85f, right.transform.parent.position.y - 0.5f * (0.7f + london.transform.position.y), 3);
    }

    [Fact]
    public void TheBallBullyLaunchesADodgeBallAtLondonThatGoesAfterFiveSeconds()
    {
        London(19f);
        DodgeBall ball = null;
        // Waits up to 300 frames for the ball bully to launch a ball.
        for (int i = 0; i < 300 && ball == null; i++) { Host.Step(1); ball = Object.FindObjectOfType<DodgeBall>(); }
        Assert.True(ball.GetComponent<AudioSource>().enabled);
        float x = ball.transform.position.x;
        Host.Step(10);
        // The ball must travel more than 1 unit left in 10 frames, and it is gone 300 frames after
        // it was first seen.
        Assert.True(ball.transform.position.x < x - 1f);
        Host.Step(290);
        Assert.True(ball == null);
    }

    [Fact]
    public void APlayerLandingOnADodgeBallBouncesOffIt()
    {
        LondonPlayer london = London(0f);
        DodgeBall ball = Object.Instantiate(Find<BullyThrower>("BullyBalls").prefabBall, new Vector3(2f, 0.3f, 0f), Quaternion.identity);
        // Drops London from y 2 onto a ball resting at x 2; within 60 frames she must bounce with
        // its sound to above y 3.
        london.Teleport(new Vector3(2f, 2f, 0f));
        float top = 0f;
        for (int i = 0; i < 60; i++) { Host.Step(1); top = System.Math.Max(top, london.transform.position.y); }
        Assert.True(Logged("redBallBounce"));
        Assert.True(top > 3f);
    }
}
