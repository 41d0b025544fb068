using UnityEngine;
using B = global::Build;

/// <summary>
/// Level 5, the corridor run, played as London under an auto-scrolling camera that carries her:
/// a red alien she passes beneath, a checkpoint, tacks that defeat at a touch (jump them), the exit.
/// </summary>
public static class Level5
{
    public static void Build()
    {
        B.Solid("Ground", 30f, -0.5f, 80f, 1f);
        LondonPlayer london = B.London(0f, 0f);
        B.LevelKit kit = B.Level(london, "Level5End-1");
        kit.cameraFollow.autoScrollXSpeed = 2f;
        london.transform.SetParent(kit.cameraFollow.transform, true);

        B.Checkpoint("CheckpointStart", 0f, 0f);
        RedAlien alien = Level3.Enemy<RedAlien>("RedAlien", 10f, 4.5f, 0.8f, 0.8f, false);
        alien.flySpeedX = -0.5f;
        alien.flySpeedY = 0f;
        alien.sineSizeY = 0.5f;
        B.Checkpoint("CheckpointRun", 16f, 0f);
        B.Zone("Tacks", 24f, 0.2f, 1f, 0.4f).AddComponent<DamagePlayerObj>().damageAmount = 100;
        B.Zone("ExitGoal", 40f, 1f, 1f, 2f).AddComponent<ExitGoalObj>();
    }
}
