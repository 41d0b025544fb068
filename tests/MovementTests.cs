/*
 * Tests the player's movement and Level1's traversal objects, plus an auto-scroll in Level5, by
 * placing London with Warp and holding keys, either through Hold or directly in Host.keysHeld.
 * They measure position, health, animator parameters, the camera and the log. Each Level1 test
 * must call Start first, because it loads the scene and caches the London component that X, Y,
 * Warp, Rise and Apex all read. The Level5 test sets that field itself and refreshes it after a
 * restart, since the respawned player is a new object.
 */
using Lightbug.Kinematic2D.Core;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>The player's movement and Level1's traversal objects.</summary>
public class MovementTests : GameTest
{
    const KeyCode R = KeyCode.RightArrow, L = KeyCode.LeftArrow, Up = KeyCode.UpArrow, Down = KeyCode.DownArrow, Jump = KeyCode.Space;
    LondonPlayer london;

    /// <summary>
    /// This is not a Unity message: each test calls it explicitly.
    /// </summary>
    void Start()
    {
        Play("Level1");
        london = Find<LondonPlayer>("London");
    }

    void Warp(float x, float y)
    {
        // Moves London, snaps the camera to the new target so it does not glide over from the old
        // spot, and steps two frames before the caller continues.
        london.WarpToPos(new Vector2(x, y));
        CameraFollow.staticThis.SnapToTarget();
        Host.Step(2);
    }

    float X { get { return london.transform.position.x; } }
    float Y { get { return london.transform.position.y; } }

    /// <summary>Highest rise above the starting height over the frames.</summary>
    float Rise(int frames)
    {
        // Tracks only the highest Y. A result of 0 means London never rose above the starting
        // height, as when she is held in quicksand.
        float y0 = Y, top = Y;
        for (int i = 0; i < frames; i++) { Host.Step(1); top = System.Math.Max(top, Y); }
        return top - y0;
    }

    [Fact]
    public void WalkingFlipsTheArtAndAJumpSetsItsFlagsAndSoundsWhileTheTeachersArtFollowsHerGround()
    {
        Start();
        Animator teacherArt = Find<Animator>("TeacherArt");
        // Walking left flips the art with a negative x scale, and walking right restores it.
        Hold(20, L);
        Assert.True(X < -1f && london.playerArt.transform.localScale.x < 0f);
        Hold(20, R);
        Assert.True(london.IsFacingRight() && london.playerArt.transform.localScale.x > 0f);
        Assert.True(london.playerArt.GetBool("isWalking"));
        log.Clear();
        Hold(10, Jump);
        Assert.False(london.playerArt.GetBool("isGrounded"));
        Assert.True(london.playerArt.GetFloat("velocityY") > 0f && Logged("playerJump"));
        Assert.True(teacherArt.GetBool("isGrounded"));
        // Lifting the teacher two units clears its grounded flag. After 120 frames both characters
        // are grounded again, with London at y 0.
        Find<CharacterMotor>("Teacher").Teleport(new Vector3(22f, 2f, 0f));
        Host.Step(2);
        Assert.False(teacherArt.GetBool("isGrounded"));
        Host.Step(120);
        Assert.True(teacherArt.GetBool("isGrounded") && london.playerArt.GetBool("isGrounded"));
        Assert.Equal(0f, Y, 3);
        Assert.True(Logged("playerLand"));
    }

    [Fact]
    public void WalkingSoundsThenTheLadderClimbsToItsCentreEndsOnGroundJumpsOffAndLeavesOntoTheLoft()
    {
        Start();
        // After 98 frames London is at the ladder. Climbing pulls her towards its centre, past x
        // 6.85.
        Hold(98, R);
        Assert.True(Logged("[sound] walking"));
        Hold(20, Up);
        Assert.True(london.Climbing() && Y > 1f);
        Assert.True(X > 6.85f, "pulled to the centre: " + X);
        Assert.True(Logged("[sound] climbing"));
        // Climbing down to the ground ends the climb at y 0. Jump while on the ladder leaves it
        // with a rise of more than one unit.
        Hold(40, Down);
        Assert.False(london.Climbing());
        Assert.Equal(0f, Y, 3);
        Hold(20, Up);
        Hold(1, Jump);
        Assert.False(london.Climbing());
        Assert.True(Rise(20) > 1f);
        Host.Step(120);
        // Climbing for 60 frames after landing ends grounded on the loft at y 3, no longer
        // climbing.
        Hold(60, Up);
        Host.Step(60);
        Assert.False(london.Climbing());
        Assert.True(london.IsGrounded());
        Assert.Equal(3f, Y, 2);
    }

    [Fact]
    public void DownAndJumpDropsThroughTheLoftButJumpsFromSolidGround()
    {
        Start();
        // On the loft at y 3, Down plus Jump drops through to y 0. The same input on solid ground
        // jumps instead.
        Warp(11f, 3f);
        Assert.True(london.IsGrounded());
        Hold(1, Down, Jump);
        Host.Step(60);
        Assert.True(london.IsGrounded());
        Assert.Equal(0f, Y, 3);
        Hold(1, Down, Jump);
        Assert.True(Rise(20) > 1f);
    }

    [Fact]
    public void AHiddenPlayerTakesNoDamageUntilEmerging()
    {
        Start();
        // While London is in the background, the spikes at x 16 do no damage. The 25-point hit
        // comes only after she emerges.
        london.JumpIntoBackground();
        Host.Step(10);
        Assert.True(london.InBackground() && Logged("londonHide"));
        Warp(16f, 0f);
        Host.Step(10);
        Assert.Equal(100, london.health);
        london.JumpOutOfBackground();
        Host.Step(10);
        Assert.False(london.InBackground());
        Assert.Equal(75, london.health);
    }

    [Fact]
    public void SpikesHurtAndKnockThePlayerBack()
    {
        Start();
        // Walking into the spikes from x 14 costs 25 health and sets isHurting. Within 10 frames
        // the knockback has moved her left and upward.
        Warp(14f, 0f);
        Hold(20, R);
        Assert.Equal(75, london.health);
        Assert.True(Logged("playerTakeDamage"));
        Assert.True(london.playerArt.GetBool("isHurting"));
        Host.Step(10);
        Assert.True(X < 15f && Y > 0.2f);
    }

    [Fact]
    public void QuicksandCatchesTheFallAndThePlayerJumpsOut()
    {
        Start();
        Warp(27f, 0f);
        // Quicksand stops the fall just below 0 and leaves London ungrounded while she sinks
        // slowly. Jumping while walking gets her out past x 32 with no damage.
        Hold(30, R);
        Assert.True(Y < 0f && Y > -0.2f && !london.IsGrounded(), "caught at " + Y);
        Host.Step(60);
        Assert.True(Y > -0.5f, "sinks slowly: " + Y);
        Hold(40, R);
        Hold(30, R, Jump);
        Host.Step(60);
        Assert.True(X > 32f && london.IsGrounded());
        Assert.Equal(0f, Y, 3);
        Assert.Equal(100, london.health);
    }

    [Fact]
    public void CameraVolumesLowerTheViewAndLockZoomAndMoveTheHudAtTheLift()
    {
        Start();
        Warp(26f, 0f);
        Hold(30, R);
        // The volume sets a vertical offset of -1.5, and the camera settles at Y + 1 - 1.5. For
        // example, London at -0.1 puts the camera at -0.6.
        Assert.True(Logged("NewOffsetY: -1.5"));
        Warp(27.5f, 0f);
        Host.Step(180);
        Assert.Equal(Y + 1f - 1.5f, Camera.main.transform.position.y, 1);
        // Leaving the volume resets the offset to 0. The next volume holds the camera at x 36 with
        // size 6.5 and shifts the HUD by (0.5, -0.5). At (42, 6.3) the size is back to 5 and the
        // HUD is back at zero.
        Warp(35f, 0f);
        Assert.True(Logged("NewOffsetY: 0"));
        Host.Step(90);
        Assert.Equal(36f, Camera.main.transform.position.x, 2);
        Assert.Equal(6.5f, Camera.main.orthographicSize);
        Assert.Equal(new Vector3(0.5f, -0.5f, 0f), HudGroupObj.staticThis.transform.localPosition);
        Warp(42f, 6.3f);
        Assert.Equal(5f, Camera.main.orthographicSize);
        Assert.Equal(Vector3.zero, HudGroupObj.staticThis.transform.localPosition);
    }

    [Fact]
    public void TheElevatorLiftsThePlayerFromTheGroundAtItsFootUpAndDownEachCycleWhileItsRobotFollowsItsSpeed()
    {
        Start();
        Transform lift = GameObject.Find("Elevator").transform;
        Animator robot = Find<Animator>("RobotArt");
        // Walking right from x 33 stops London at the elevator's foot. robot.speed switching
        // between 1 and 0 marks each leg of the trip.
        Warp(33f, 0f);
        Hold(40, R);
        Assert.True(X > 35.5f && X < 36.5f, "at the foot: " + X);
        Assert.Equal(0f, robot.speed);
        for (int cycle = 0; cycle < 2; cycle++)
        {
            StepUntil(() => robot.speed == 1f, 400);
            Assert.Equal(2f, robot.GetFloat("moveSpeed"));
            Host.Step(30);
            // London's x offset from the lift is recorded mid-ride and must match at the top to
            // within 0.1, so she keeps her place on the platform.
            float offsetX = X - lift.position.x;
            StepUntil(() => robot.speed == 0f, 400);
            Assert.True(london.IsGrounded() && Y > 6.2f, "carried up to " + Y);
            Assert.Equal(offsetX, X - lift.position.x, 1);
            // The next leg brings the lift back down, leaving London grounded at y 0 for the next
            // cycle.
            StepUntil(() => robot.speed == 1f, 400);
            StepUntil(() => robot.speed == 0f, 400);
            Assert.True(london.IsGrounded());
            Assert.Equal(0f, Y, 3);
        }
        Assert.True(Logged("[sound] robotBeep"));
    }

    [Fact]
    public void TheBlockSlidesAwayFromThePusherUpToItsLimitAndBack()
    {
        Start();
        Transform block = GameObject.Find("SlidingBlock").transform;
        Warp(44f, 6.3f);
        // Pushing for 240 frames from x 44 slides the block to x 52 and no further. Pushing from
        // the other side moves it back below 51.5.
        Hold(240, R);
        Assert.Equal(52f, block.position.x, 3);
        Assert.True(Logged("[sound] blockSlide (SlidingBlock)"));
        Warp(53.5f, 6.3f);
        Hold(40, L);
        Assert.True(block.position.x < 51.5f, "pushed back to " + block.position.x);
    }

    [Fact]
    public void DeadZoneIgnoresSmallTiltsAndOnlyAnEarlyReleaseCutsTheJump()
    {
        Start();
        // A dead zone of 1 ignores even a full press, so 20 frames leave X at 0. The dead zone is
        // set to 0.25 for the jump checks that follow.
        london.deadZone = 1f;
        Hold(20, R);
        Assert.Equal(0f, X);
        london.deadZone = 0.25f;
        // Holding Jump for 70 or 14 frames gives the same apex, while releasing after 8 frames
        // cuts it below 60% of the full height. The end of the cut window therefore lies between 8
        // and 14 frames.
        float full = Apex(70), late = Apex(14), inWindow = Apex(8);
        Assert.Equal(full, late, 2);
        Assert.True(inWindow < full * 0.6f, "cut " + inWindow + " full " + full);
    }

    /// <summary>Jumps from the ground holding Jump for frames; the rise above the ground.</summary>
    float Apex(int frames)
    {
        // Thirty frames first let London land from any earlier jump. Jump is then added to
        // keysHeld and removed when i reaches frames, and the highest point over 150 frames is
        // returned.
        Host.Step(30);
        float y0 = Y, top = Y;
        Host.keysHeld.Add(Jump);
        for (int i = 0; i < 150; i++)
        {
            if (i == frames) Host.keysHeld.Remove(Jump);
            Host.Step(1);
            top = System.Math.Max(top, Y);
        }
        return top - y0;
    }

    [Fact]
    public void AJumpJustAfterWalkingOffAnEdgeStillWorksButNotLater()
    {
        Start();
        // For each delay London walks off the loft edge from x 13, and Jump is pressed for one
        // frame after late - 1 further frames. Only the 3-frame delay must raise Y within five
        // frames.
        foreach (int late in new[] { 3, 10 })
        {
            Warp(13f, 3f);
            Host.keysHeld.Add(R);
            StepUntil(() => !london.IsGrounded(), 60);
            Host.keysHeld.Remove(R);
            Host.Step(late - 1);
            float y = Y;
            Hold(1, Jump);
            Host.Step(5);
            Assert.Equal(late == 3, Y > y);
        }
    }

    [Fact]
    public void InvincibilityFollowsTheKnockbackAndShiftIToggles()
    {
        Start();
        Warp(14f, 0f);
        Host.keysHeld.Add(R);
        // Stepping until the first hit counts the invincibility from that hit: London is still
        // invincible 80 frames later and no longer after 30 more.
        StepUntil(() => london.health < 100, 60);
        Host.keysHeld.Remove(R);
        Host.Step(80);
        Assert.True(london.IsInvincible());
        Host.Step(30);
        Assert.False(london.IsInvincible());

        Hold(1, KeyCode.LeftShift, KeyCode.I);
        Assert.True(PlayerBase.invincibleCheat);
        Warp(16f, 0f);
        Host.Step(10);
        Assert.Equal(75, london.health);
        Hold(1, KeyCode.LeftShift, KeyCode.I);
        Host.Step(2);
        Assert.Equal(50, london.health);
    }

    [Fact]
    public void TouchingTheTeacherDefeatsOnceInvincibilityEnds()
    {
        Start();
        Warp(20f, 0f);
        // SetInvincible(1f) keeps health at 100 through 40 frames of contact. Within 40 more
        // frames the teacher's touch takes all health and defeats London.
        london.SetInvincible(1f);
        Hold(40, R);
        Assert.Equal(100, london.health);
        Host.Step(40);
        Assert.Equal(0, london.health);
        Assert.True(Logged("playerDie") && Logged(" PlayerIsDefeated"));
    }

    [Fact]
    public void BlockingHurtsTheEnemyOnlyAfterTheChangeVolume()
    {
        Start();
        GameObject teacher = GameObject.Find("Teacher");
        // With teacher contact no longer fatal and the shield up, only the blocking damage is
        // under test. Before the change volume the teacher stays on the enemy layer and blocking
        // does no damage.
        london.diesByTeacher = false;
        london.shieldObj.SetActive(true);
        Warp(20f, 0f);
        Hold(40, R);
        Assert.Equal(100, london.health);
        Assert.Equal(Build.EnemyLayer, teacher.layer);
        Assert.False(london.doesDamageBlocking);

        // Walking through the volume from x 17 enables blocking damage, removes the volume and
        // moves the teacher to layer 0. It also logs studentHelped and spawns the hit effect, with
        // London unhurt.
        Warp(17f, 0f);
        Hold(90, R);
        Assert.True(london.doesDamageBlocking);
        Assert.Null(GameObject.Find("BlockingZone"));
        Assert.Equal(0, teacher.layer);
        Assert.True(Logged("studentHelped"));
        Assert.NotNull(GameObject.Find("TeacherHitFX(Clone)"));
        Assert.Equal(100, london.health);
    }

    [Fact]
    public void DeepQuicksandMakesWeakJumpsAndGoingUnderDefeatsAndRestarts()
    {
        Start();
        Warp(30f, 0.5f);
        Host.Step(30);
        // Rise(1) of 0 confirms London is held rather than rising. A jump near the surface rises
        // more than 0.6, while one from below -1.1 rises less.
        Assert.True(Rise(1) == 0f && Y > -0.2f, "caught at " + Y);
        Hold(1, Jump);
        float strong = Rise(60);
        Assert.True(strong > 0.6f, "strong " + strong);
        StepUntil(() => Y < -1.1f);
        Hold(1, Jump);
        float weak = Rise(60);
        Assert.True(weak > 0f && weak < 0.6f, "weak " + weak);
        // Sinking further defeats London below -1.6. The restart is logged after 145 frames but
        // within 155, and the new London stands at x 0.
        StepUntil(() => london.health == 0);
        Assert.True(Y < -1.6f);
        Assert.True(Logged(" PlayerIsDefeated"));
        Host.Step(145);
        Assert.False(Logged("restarting Level1"));
        Host.Step(10);
        Assert.True(Logged("restarting Level1"));
        Host.Step(2);
        Assert.Equal(0f, Find<LondonPlayer>("London").transform.position.x);
    }

    [Fact]
    public void CameraHoldsItsHeightDuringJumpsAndVolumesLockAnAxis()
    {
        Start();
        Transform cam = Camera.main.transform;
        Warp(25f, 0f);
        Host.Step(60);
        // Jumping above 3 units leaves the camera at its ground height, while at x 8 a volume
        // locks the camera's y at 3.
        float groundY = cam.position.y;
        Hold(40, Jump);
        Assert.True(Y > 3f);
        Assert.Equal(groundY, cam.position.y, 2);
        Warp(8f, 0f);
        Host.Step(90);
        Assert.Equal(3f, cam.position.y, 2);
    }

    [Fact]
    public void TheAutoScrollCarriesThePlayerAndADefeatRestartsAtTheCheckpointWithTheEnemiesBehindGone()
    {
        Play("Level5");
        london = Find<LondonPlayer>("London");
        Transform cam = Camera.main.transform;
        float x0 = X, cam0 = cam.position.x;
        // Over 60 frames the auto-scroll moves both the camera and the player 2 units right, with
        // the player at z 10.
        Host.Step(60);
        Assert.Equal(cam0 + 2f, cam.position.x, 2);
        Assert.Equal(x0 + 2f, X, 2);
        Assert.Equal(10f, london.transform.position.z);

        // The defeat comes after CheckpointRun, past x 23, with RedAlien still present. The
        // restart removes RedAlien and starts with the camera at x 16 and the player level with
        // it.
        StepUntil(() => london.health == 0);
        Assert.True(Logged("CheckpointReached CheckpointRun") && X > 23f);
        Assert.NotNull(GameObject.Find("RedAlien"));
        StepUntil(() => Logged("restarting Level5"));
        Host.Step(2);
        // The respawned London is a new object, so the cached field is refreshed before X is read.
        london = Find<LondonPlayer>("London");
        Assert.Null(GameObject.Find("RedAlien"));
        Assert.Equal(16f, Camera.main.transform.position.x, 0);
        Assert.Equal(Camera.main.transform.position.x, X, 2);
        Assert.Equal(100, london.health);
    }
}
