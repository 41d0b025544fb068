using UnityEngine;

/// <summary>
/// Level 1, the playground, played as London, left to right: a cookie seen only from the
/// background (x 3), a ladder up to a one-way loft (x 6..14, top 3), spikes (x 16), a zone that
/// makes blocking hurt enemies (x 18), a standing teacher (x 22), a quicksand pit (x 28..32), a
/// robot elevator (x 36) up to the high ledge (top 6.3), a sliding block (x 46) and the exit (x 58).
/// Camera volumes look up at the loft, down into the pit, lock on the elevator with a wider view.
/// </summary>
public static class Level1
{
    public static void Build()
    {
        const float ledgeTop = 6.3f;
        global::Build.Solid("Ground", 9f, -2f, 38f, 4f);
        global::Build.Solid("PitFloor", 30f, -3.5f, 4f, 1f);
        global::Build.Solid("GroundB", 35.15f, -2f, 6.3f, 4f);
        global::Build.Solid("HighLedge", 54.15f, (ledgeTop - 4f) / 2f, 31.7f, ledgeTop + 4f);
        LondonPlayer london = global::Build.London(0f, 0f);
        global::Build.LevelKit kit = global::Build.Level(london, "Level1End-1");

        global::Build.Checkpoint("CheckpointStart", 0f, 0f);
        global::Build.Collectible("HiddenCookie", 3f, 0.8f, kit.hud).backgroundOnly = true;

        global::Build.Zone("Ladder", 7f, 1.5f, 1f, 3f).layer = global::Build.LadderLayer;
        global::Build.Solid("Loft", 10f, 2.9f, 8f, 0.2f, global::Build.OneWayLayer);
        Cam("CamLoft", 10f, 3f, 8f, 6f, false, true);

        global::Build.Zone("Spikes", 16f, 0.2f, 1f, 0.4f).layer = global::Build.DamageLayer;
        global::Build.Zone("BlockingZone", 18.5f, 4f, 1f, 8f).AddComponent<PlayerChangeVolume>().blockingDoesDamage = true;
        Teacher(22f, 0f);

        GameObject sand = global::Build.Zone("QuickSand", 30f, -1.5f, 4f, 3f);
        sand.AddComponent<QuickSandBox>();
        CamVolume camPit = Cam("CamPit", 30f, 0f, 6f, 8f, false, false);
        camPit.setOffsetY = true;
        camPit.offsetY = -1.5f;

        Elevator(36f, -0.15f, ledgeTop);
        CamVolume camLift = Cam("CamLift", 36f, 4f, 4f, 8f, true, false);
        camLift.updateZoom = true;
        camLift.newZoom = 6.5f;
        Hud(camLift, kit.hud.gameObject, 0.5f, -0.5f);
        CamVolume camLedge = Cam("CamLedge", 42f, ledgeTop + 1.5f, 4f, 3f, false, false);
        camLedge.updateZoom = true;
        camLedge.newZoom = 5f;
        Hud(camLedge, kit.hud.gameObject, 0f, 0f);

        global::Build.Checkpoint("CheckpointLedge", 40f, ledgeTop);
        GameObject block = global::Build.Solid("SlidingBlock", 46f, ledgeTop + 0.5f, 1f, 1f);
        block.AddComponent<Rigidbody2D>().isKinematic = true;
        global::Build.Source(block).clip = global::Build.Clip("blockSlide");
        SlidingObject sliding = block.AddComponent<SlidingObject>();
        sliding.leftSlideX = -2f;
        sliding.rightSlideX = 6f;

        global::Build.Solid("EndWall", 70.5f, ledgeTop + 5f, 1f, 10f);
        global::Build.Zone("ExitGoal", 58f, ledgeTop + 4f, 1f, 8f).AddComponent<ExitGoalObj>();
    }

    static CamVolume Cam(string name, float x, float y, float w, float h, bool followX, bool followY)
    {
        CamVolume cam = global::Build.Zone(name, x, y, w, h).AddComponent<CamVolume>();
        cam.followX = followX;
        cam.followY = followY;
        return cam;
    }

    static void Hud(CamVolume cam, GameObject hud, float x, float y)
    {
        cam.setHudPos = true;
        cam.hudObj = hud;
        cam.newHudX = x;
        cam.newHudY = y;
    }

    /// <summary>A teacher who stands still; touching her defeats London. Her art follows her grounded state.</summary>
    static void Teacher(float x, float y)
    {
        GameObject go = global::Build.Obj("Teacher", x, y);
        go.layer = global::Build.EnemyLayer;
        go.tag = "Enemy";
        global::Build.Body(go, 0.8f, 1.8f, true);
        TeacherObj teacher = go.AddComponent<TeacherObj>();
        teacher.enemyArt = global::Build.Art(go, "TeacherArt");
        teacher.enemyArt.gameObject.AddComponent<SetGroundedAnim>().cMotor = go.GetComponent<Lightbug.Kinematic2D.Core.CharacterMotor>();
        teacher.audioSource3D = global::Build.Source(go);
        teacher.crySounds = new[] { global::Build.Clip("teacherCry") };
        GameObject fx = global::Build.Obj("TeacherHitFX");
        fx.AddComponent<ParticleSystem>();
        teacher.LondonHitFX = global::Build.Prefab(fx.GetComponent<ParticleSystem>());
    }

    /// <summary>A robot-carried platform that rises by rise from its start, swaying a little, with its beeping art.</summary>
    static void Elevator(float x, float y, float rise)
    {
        GameObject go = global::Build.Solid("Elevator", x, y, 2f, 0.3f);
        MovingPlatform platform = go.AddComponent<MovingPlatform>();
        platform.vertical = true;
        platform.downPatrolY = 0f;
        platform.upPatrolY = rise;
        platform.moveSpeedSide = 2f;
        platform.sineSize = 0.3f;
        platform.waitTime = 2f;
        Animator art = global::Build.Art(go, "RobotArt", -0.8f);
        RobotPlatformArt robot = art.gameObject.AddComponent<RobotPlatformArt>();
        robot.movingPlatform = platform;
        robot.audioSource3D = global::Build.Source(art.gameObject);
    }
}
