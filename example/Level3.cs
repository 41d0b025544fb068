using UnityEngine;

/// <summary>
/// Level 3, the hallway, played as London: the bullies, the teacher, the red alien and the sisters.
/// </summary>
public static class Level3
{
    public static void Build()
    {
        global::Build.Solid("Ground", 40f, -0.5f, 100f, 1f);
        LondonPlayer london = global::Build.London(0f, 0f);
        global::Build.LevelKit kit = global::Build.Level(london, "Level3End-1");

        global::Build.Checkpoint("CheckpointStart", 0f, 0f);
        global::Build.Zone("ExitGoal", 80f, 1f, 1f, 2f).AddComponent<ExitGoalObj>();
    }
}
