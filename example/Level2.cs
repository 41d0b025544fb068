using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level 2, the classroom, played as London: items, numbers and hitboxes. Walking right: a tack
/// on the floor (jump over it), a cookie (first-item text), a cookie taken only from the
/// background (click HideToggle), the numbers 5 and 3, the math switch overhead (jump into it
/// with the right number), the elevator it starts up to the shelf cookie, the drop zone, a hitbox
/// a red alien flies through once woken, the exit. H lists the playing audio.
/// </summary>
public static class Level2
{
    public static void Build()
    {
        global::Build.Solid("Ground", 40f, -0.5f, 100f, 1f);
        LondonPlayer london = global::Build.London(0f, 0f);
        global::Build.LevelKit kit = global::Build.Level(london, "Level2End-1");

        global::Build.Checkpoint("CheckpointStart", 0f, 0f);

        // A hazard on the floor: solid, off the damage layer, so only DamagePlayerObj hurts.
        GameObject tack = global::Build.Obj("Tack", 4f, 0.15f);
        global::Build.Box(tack, 0.5f, 0.3f, false);
        DamagePlayerObj tackHit = tack.AddComponent<DamagePlayerObj>();
        tackHit.colliderLifetime = 10f;

        TextMeshPro firstText = global::Build.Obj("FirstItemText", 0f, 0f, null, false).AddComponent<TextMeshPro>();
        FirstItemText firstItem = firstText.gameObject.AddComponent<FirstItemText>();
        global::Build.Collectible("Cookie", 9f, 0.8f, kit.hud).getItemText = firstItem;
        CollectibleObj hidden = global::Build.Collectible("HiddenCookie", 12f, 0.8f, kit.hud);
        hidden.backgroundOnly = true;
        hidden.getItemText = firstItem;
        // The scene's wiring of the player's background toggle to a button.
        HideButton(london);

        PlayerCarryObj right = Number("Number5", 15f);
        Number("Number3", 18f);

        // The switch hangs overhead: a jump touches it, walking under does not.
        GameObject switchObj = global::Build.Zone("MathSwitch", 22f, 3f, 1f, 0.8f);
        MathQuestionSwitch mathSwitch = switchObj.AddComponent<MathQuestionSwitch>();
        mathSwitch.answerObj = right.gameObject;
        mathSwitch.answerObjPos = global::Build.Obj("AnswerPos", 22f, 4f);
        GameObject lift = global::Build.Solid("NumberElevator", 22f, -0.25f, 2f, 0.5f);
        mathSwitch.numberElevator = lift.AddComponent<NumberElevator>();
        mathSwitch.numberElevator.endPoint = global::Build.Obj("ElevatorTop", 22f, 5.75f);
        global::Build.Solid("Shelf", 25f, 5.75f, 4f, 0.5f);
        global::Build.Collectible("ShelfCookie", 25.5f, 6.8f, kit.hud);

        global::Build.Zone("DropZone", 33f, 1f, 1f, 2f).AddComponent<DropNumberObj>();

        // The alien wakes when the player passes x 40 and drifts left through the hitbox.
        GameObject hitbox = global::Build.Zone("EnemyHitbox", 41.5f, 3.5f, 1f, 3f);
        hitbox.AddComponent<DamageEnemyObj>();
        GameObject alienObj = global::Build.Obj("RedAlien", 44f, 3.5f);
        alienObj.tag = "Enemy";
        alienObj.layer = global::Build.EnemyLayer;
        global::Build.Box(alienObj, 1f, 1f, true);
        RedAlien alien = alienObj.AddComponent<RedAlien>();
        alien.enemyArt = global::Build.Art(alienObj, "RedAlienArt");
        alien.healthMax = 2;
        alien.triggerActiveRange = 4f;
        alien.flySpeedY = 0f;
        alien.sineSizeY = 0.5f;

        CooldownBar cooldown = global::Build.Obj("CooldownBar", 0f, -2f, kit.hud.gameObject).AddComponent<CooldownBar>();
        cooldown.frontBar = global::Build.Obj("CooldownFront", 0f, 0f, cooldown.gameObject);

        GameObject shared = global::Build.Obj("SingleSound", 37f, 1f);
        global::Build.Source(shared).clip = global::Build.Clip("robotHum");
        shared.AddComponent<SingleSoundManager>();

        global::Build.Obj("AudioList").AddComponent<PlayingListAudio>();

        global::Build.Zone("ExitGoal", 60f, 1f, 1f, 2f).AddComponent<ExitGoalObj>();
    }

    /// <summary>A number on a trigger box, carried 2.2 above the player's feet.</summary>
    static PlayerCarryObj Number(string name, float x)
    {
        PlayerCarryObj number = global::Build.Zone(name, x, 0.8f, 0.6f, 0.6f).AddComponent<PlayerCarryObj>();
        global::Build.Art(number.gameObject, name + "Art");
        number.offset = new Vector2(0f, 2.2f);
        return number;
    }

    static void HideButton(PlayerBase player)
    {
        GameObject go = global::Build.Obj("HideToggle");
        go.AddComponent<Image>();
        go.AddComponent<Button>().onClick.AddListener(player.JumpBackgroundToggle);
    }
}
