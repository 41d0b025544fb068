using UnityEngine;
using B = global::Build;

/// <summary>
/// Level 4, the library, played as Taylor: her book comes back to her; a bully throwing words that
/// speed up stands in the way and a teacher waits behind the start. Further right: a notice board
/// that reads itself once, a patrolling bully, a chasing bully that jumps the book pile, a bully
/// that jumps while Taylor is near, a patrolling and a chasing teacher up on the shelves, the exit.
/// Its end is the end of the game, so the credits follow.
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
        bully.prefabShot.accelerationX = -3f;

        TeacherObj teacher = Level3.Enemy<TeacherObj>("Librarian", -12f, 0f, 0.8f, 1.8f);
        teacher.throwsInsults = true;
        teacher.prefabShot = Level3.Word<ShotWord>("LibrarianWord", 5f, 1f);
        teacher.insultPicker = Level3.Picker(teacher.gameObject);
        teacher.LondonHitFX = Level3.Fx("LibrarianHitFX");

        Level0.Sign("NoticeBoard", 25f, 0f, "Level4Sign-1").autoPageTime = 2f;

        BullyThrower patrol = Walker("BullyPatrol", 32f, 3f);
        patrol.patrolWalk = true;
        B.Solid("BookPile", 43f, 0.3f, 0.8f, 0.6f);
        Walker("BullyChase", 47f, 6f).chasesPlayer = true;
        Walker("BullyJump", 58f, 5f);

        B.Solid("ShelfA", 68f, 2.75f, 8f, 0.5f, B.OneWayLayer);
        Teacher("TeacherPatrol", 68f).patrolWalk = true;
        B.Solid("ShelfB", 78f, 2.75f, 8f, 0.5f, B.OneWayLayer);
        Teacher("TeacherChase", 78f).chasesPlayer = true;

        B.Zone("ExitGoal", 88f, 1f, 1f, 2f).AddComponent<ExitGoalObj>();
    }

    /// <summary>A bully that throws nothing, with its patrol span: it jumps there unless it patrols or chases.</summary>
    static BullyThrower Walker(string name, float x, float span)
    {
        BullyThrower bully = Level3.Bully(name, x, 2, true);
        bully.throwsInsults = false;
        bully.leftPatrolX = -span;
        bully.rightPatrolX = span;
        return bully;
    }

    /// <summary>A teacher standing on a shelf, throwing nothing, with a patrol span of 3.</summary>
    static TeacherObj Teacher(string name, float x)
    {
        TeacherObj teacher = Level3.Enemy<TeacherObj>(name, x, 3f, 0.8f, 1.8f);
        teacher.leftPatrolX = -3f;
        teacher.rightPatrolX = 3f;
        teacher.LondonHitFX = Level3.Fx(name + "HitFX");
        return teacher;
    }
}
