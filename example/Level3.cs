/*
 * Builds the hallway level in code, using the shared builder for the ground, London and the level
 * kit, and adding the enemies left to right. The helpers nest: Bully calls Enemy and then Picker
 * and Fx, and Word builds shot objects that are passed through Prefab together with their own hit
 * effect. The static words array keeps the picker art and the shot art in the same order. Both of
 * the sisters' hands share one letter shot.
 */
using UnityEngine;
using B = global::Build;

/// <summary>
/// Level 3, the hallway, played as London: a bully throwing words, one throwing dodge balls, one
/// leaving by a door, a teacher on a balcony, a red alien and the sisters, then the exit.
/// </summary>
public static class Level3
{
    /// <summary>
    /// Arts makes one child per entry for both pickers and shots, so index i means the same word in
    /// both; adding an entry adds art to both.
    /// </summary>
    static readonly string[] words = { "InsultA", "InsultB", "InsultC" };

    public static void Build()
    {
        // A ground box 100 wide centred at x 40 spans x -10 to 90, with its top at y 0.
        B.Solid("Ground", 40f, -0.5f, 100f, 1f);
        LondonPlayer london = B.London(0f, 0f);
        B.LevelKit kit = B.Level(london, "Level3End-1");

        B.Checkpoint("CheckpointStart", 0f, 0f);

        BullyThrower wordBully = Bully("BullyWords", 12f, 3, false);
        // A speed of 6 with gravity 0 means a flat throw; the alternate word below has a speed of
        // 0.
        wordBully.prefabShot = Word<ShotWord>("ShotWord", 6f, 0f);
        wordBully.prefabShot.decelX = 1.5f;
        wordBully.prefabShotAlt = Word<ShotWordBehind>("ShotWordBehind", 0f, 0f);
        wordBully.prefabShotAlt.spinSpeed = 150f;
        wordBully.prefabShotStartFX = Fx("ShotStartFX").gameObject;
        // This object starts inactive and is handed to the bully as triggerOnDeath.
        wordBully.triggerOnDeath = B.Obj("BullyWordsHelped", 12f, 2.5f, null, false);

        BullyThrower balls = Bully("BullyBalls", 24f, 5, true);
        // The dodge ball is solid on the EnemyShot layer, and ProjectSettings stops that layer
        // hitting enemies.
        GameObject ball = B.Obj("DodgeBall");
        ball.layer = B.EnemyShotLayer;
        B.Box(ball, 0.6f, 0.6f, false);
        ball.AddComponent<Rigidbody2D>();
        B.Source(ball).enabled = false;
        balls.prefabBall = B.Prefab(ball.AddComponent<DodgeBall>());

        BullyThrower door = Bully("BullyDoor", 34f, 2, false);
        // These overrides come after Bully, so the range of 6 replaces the 8 that Bully sets.
        door.throwsInsults = false;
        door.triggerActiveRange = 6f;
        GameObject doorObj = B.Obj("SpawnerDoor", 37f, 0f);
        door.exitDoor = doorObj.AddComponent<SpawnerDoor>();
        door.exitDoor.doorAnims = doorObj.AddComponent<Animator>();
        B.Checkpoint("CheckpointHall", 40f, 0f);

        // The balcony is 0.5 thick centred at 2.75, so its top is at 3, where the teacher's feet
        // stand.
        B.Solid("Balcony", 48f, 2.75f, 6f, 0.5f, B.OneWayLayer);
        TeacherObj teacher = Enemy<TeacherObj>("Teacher", 48f, 3f, 0.8f, 1.8f);
        teacher.throwsInsults = true;
        teacher.prefabShot = Word<ShotWord>("TeacherWord", 5f, 1f);
        teacher.insultPicker = Picker(teacher.gameObject);
        teacher.LondonHitFX = Fx("LondonHitFX");

        // Passing false for motor gives a plain trigger box centred on the alien, with no body or
        // motor.
        RedAlien alien = Enemy<RedAlien>("RedAlien", 60f, 3.6f, 0.8f, 0.8f, false);
        alien.healthMax = 2;
        alien.flySpeedX = -0.5f;
        alien.flySpeedY = 0f;
        alien.sineSizeY = 0.8f;
        alien.sineSpeedX = 2f;
        alien.sineSpeedY = 3f;
        alien.particleDieFX = Fx("AlienDieFX");

        Sisters(72f);
        B.Zone("ExitGoal", 84f, 1f, 1f, 2f).AddComponent<ExitGoalObj>();
    }

    /// <summary>An enemy with art, a trigger collider on the Enemy layer, its 3D sound and its clips.</summary>
    internal static T Enemy<T>(string name, float x, float y, float w, float h, bool motor = true) where T : EnemyBase, new()
    {
        // When motor is true, Body adds a trigger box starting at the feet along with a
        // CharacterMotor. Clips runs last, filling only the clip fields still unset, and returns
        // the same enemy.
        GameObject go = B.Obj(name, x, y);
        go.layer = B.EnemyLayer;
        go.tag = "Enemy";
        if (motor) B.Body(go, w, h, true);
        else B.Box(go, w, h, true);
        T enemy = go.AddComponent<T>();
        enemy.enemyArt = B.Art(go, name + "Art");
        enemy.audioSource3D = B.Source(go);
        return B.Clips(enemy);
    }

    internal static BullyThrower Bully(string name, float x, int evilHealthMax, bool disappear)
    {
        // Every bully gets a range of 8, its own word picker and its own death effect.
        BullyThrower bully = Enemy<BullyThrower>(name, x, 0f, 0.9f, 1.8f);
        bully.evilHealthMax = evilHealthMax;
        bully.disappearOnDeath = disappear;
        bully.triggerActiveRange = 8f;
        bully.insultPicker = Picker(bully.gameObject);
        bully.particleDieFX = Fx(name + "DieFX");
        return bully;
    }

    /// <summary>The word picker over an enemy's head, its words in the shots' insultArt order.</summary>
    internal static WordPicker Picker(GameObject owner)
    {
        // The picker sits at (1, 2.4) relative to its owner.
        WordPicker picker = B.Obj(owner.name + "Picker", 1f, 2.4f, owner).AddComponent<WordPicker>();
        picker.wordArt = Arts(picker.gameObject);
        return picker;
    }

    static GameObject[] Arts(GameObject parent)
    {
        var arts = new GameObject[words.Length];
        for (int i = 0; i < arts.Length; i++) arts[i] = B.Obj(words[i], 0f, 0f, parent);
        return arts;
    }

    /// <summary>An enemy word: a trigger on the EnemyShot layer with one art per word.</summary>
    internal static T Word<T>(string name, float speed, float gravityMod) where T : ShotWord, new()
    {
        // Each shot lives for 3.5 and deals 5 damage, and each kind gets its own hit effect
        // prefab.
        GameObject go = B.Obj(name);
        go.layer = B.EnemyShotLayer;
        B.Box(go, 1f, 0.4f, true);
        T shot = go.AddComponent<T>();
        shot.initialSpeed = speed;
        shot.gravityMod = gravityMod;
        shot.lifetime = 3.5f;
        shot.damageAmount = 5;
        shot.insultArt = Arts(go);
        shot.hitWallFXPrefab = Fx(name + "HitFX").gameObject;
        return B.Prefab(shot);
    }

    internal static ParticleSystem Fx(string name)
    {
        return B.Prefab(B.Obj(name).AddComponent<ParticleSystem>());
    }

    /// <summary>The sisters in the background, a hand on each arm throwing spinning letters at the player.</summary>
    static void Sisters(float x)
    {
        GameObject go = B.Obj("TaylorSisters", x, 0f);
        TaylorSisterBackground sisters = go.AddComponent<TaylorSisterBackground>();
        sisters.leftPatrolX = -6f;
        sisters.rightPatrolX = 6f;
        sisters.sisterArt = B.Art(go, "SisterArt");
        sisters.leftArm = B.Obj("SisterArmLeft", -1.5f, 3f, go);
        sisters.rightArm = B.Obj("SisterArmRight", 1.5f, 3f, go);
        sisters.sisterLoopSound = B.Obj("SisterLoopSound", 0f, 0f, go, false);
        B.Source(sisters.sisterLoopSound).clip = B.Clip("sisterLoop");

        // One letter is built for both hands: a trigger on the EnemyShot layer with a spin of 360
        // and a single art child.
        LetterShot letter = B.Obj("SisterLetter").AddComponent<LetterShot>();
        letter.gameObject.layer = B.EnemyShotLayer;
        B.Box(letter.gameObject, 0.3f, 0.3f, true);
        letter.gravityMod = 1f;
        letter.lifetime = 3f;
        letter.damageAmount = 5;
        letter.spinSpeed = 360f;
        letter.letterArt = new[] { B.Obj("SisterLetterA", 0f, 0f, letter.gameObject) };
        B.Prefab(letter);

        sisters.leftShooter = sisters.leftArm.AddComponent<TaylorSisterHandShooter>();
        sisters.rightShooter = sisters.rightArm.AddComponent<TaylorSisterHandShooter>();
        // Both hands get the same owner, the same shot and a throwX of 0.5.
        foreach (TaylorSisterHandShooter hand in new[] { sisters.leftShooter, sisters.rightShooter })
        {
            hand.myOwner = go;
            hand.prefabShot = letter;
            hand.throwX = 0.5f;
        }
    }
}
