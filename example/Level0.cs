using UnityEngine;

/// <summary>
/// Level 0, the school yard, played as London: walk right past a collectible and a checkpoint to
/// the exit goal.
/// </summary>
public static class Level0
{
    public static void Build()
    {
        global::Build.Solid("Ground", 40f, -0.5f, 100f, 1f);
        LondonPlayer london = global::Build.London(0f, 0f);
        global::Build.LevelKit kit = global::Build.Level(london, "Level0End-1");

        global::Build.Checkpoint("CheckpointStart", 0f, 0f);
        global::Build.Collectible("Cookie", 4f, 0.8f, kit.hud);
        global::Build.Checkpoint("CheckpointYard", 8f, 0f);
        global::Build.Zone("ExitGoal", 60f, 1f, 1f, 2f).AddComponent<ExitGoalObj>();
    }
}
