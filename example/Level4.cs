using UnityEngine;

/// <summary>
/// Level 4, the library, played as Taylor; its end is the end of the game, so the credits follow.
/// </summary>
public static class Level4
{
    public static void Build()
    {
        global::Build.Solid("Ground", 40f, -0.5f, 100f, 1f);
        TaylorPlayer taylor = global::Build.Player<TaylorPlayer>("Taylor", 0f, 0f);
        taylor.musicTrack = MusicManager.MUSIC_TRACK.TAYLOR;
        global::Build.LevelKit kit = global::Build.Level(taylor, "Level4End-1", true);

        global::Build.Checkpoint("CheckpointStart", 0f, 0f);
        global::Build.Zone("ExitGoal", 80f, 1f, 1f, 2f).AddComponent<ExitGoalObj>();
    }
}
