using UnityEngine;
using B = global::Build;

/// <summary>
/// Level 4, the library, played as Taylor: her book comes back to her; a bully stands in the way
/// and a teacher waits behind the start. Its end is the end of the game, so the credits follow.
/// </summary>
public static class Level4
{
    public static void Build()
    {
        B.Solid("Ground", 35f, -0.5f, 110f, 1f);
        TaylorPlayer taylor = B.Player<TaylorPlayer>("Taylor", 0f, 0f);
        taylor.musicTrack = MusicManager.MUSIC_TRACK.TAYLOR;
        B.LevelKit kit = B.Level(taylor, "Level4End-1", true);

        GameObject book = B.Obj("Book");
        B.Box(book, 0.5f, 0.5f, true);
        ShotBoomerang boomerang = book.AddComponent<ShotBoomerang>();
        boomerang.initialSpeed = 10f;
        boomerang.homingAcc = 8f;
        boomerang.damageAmount = 1;
        taylor.bookPrefab = B.Prefab(boomerang);

        B.Checkpoint("CheckpointStart", 0f, 0f);

        BullyThrower bully = Level3.Bully("BullyLibrary", 14f, 2, true);
        bully.healthMax = 3;
        bully.prefabShot = Level3.Word<ShotWord>("LibraryWord", 6f, 0f);

        TeacherObj teacher = Level3.Enemy<TeacherObj>("Librarian", -12f, 0f, 0.8f, 1.8f);
        teacher.throwsInsults = true;
        teacher.prefabShot = Level3.Word<ShotWord>("LibrarianWord", 5f, 1f);
        teacher.insultPicker = Level3.Picker(teacher.gameObject);
        teacher.LondonHitFX = Level3.Fx("LibrarianHitFX");

        B.Zone("ExitGoal", 40f, 1f, 1f, 2f).AddComponent<ExitGoalObj>();
    }
}
