using UnityEngine;

/// <summary>
/// Level 1, the playground, played as London: ladders, platforms, hazards and the camera's volumes.
/// </summary>
public static class Level1
{
    public static void Build()
    {
        global::Build.Solid("Ground", 40f, -0.5f, 100f, 1f);
        LondonPlayer london = global::Build.London(0f, 0f);
        global::Build.LevelKit kit = global::Build.Level(london, "Level1End-1");

        global::Build.Checkpoint("CheckpointStart", 0f, 0f);
        global::Build.Zone("ExitGoal", 80f, 1f, 1f, 2f).AddComponent<ExitGoalObj>();
    }
}
