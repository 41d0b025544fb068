using UnityEngine;

/// <summary>
/// Level 2, the classroom, played as London: items, numbers and hitboxes.
/// </summary>
public static class Level2
{
    public static void Build()
    {
        global::Build.Solid("Ground", 40f, -0.5f, 100f, 1f);
        LondonPlayer london = global::Build.London(0f, 0f);
        global::Build.LevelKit kit = global::Build.Level(london, "Level2End-1");

        global::Build.Checkpoint("CheckpointStart", 0f, 0f);
        global::Build.Zone("ExitGoal", 80f, 1f, 1f, 2f).AddComponent<ExitGoalObj>();
    }
}
