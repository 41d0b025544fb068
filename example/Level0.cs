using UnityEngine;

/// <summary>
/// Level 0, the school yard, played as London. Walking right: a collectible and a checkpoint, a
/// tutorial poster, a sign (up reads it), a linked door pair (up warps between them), a locked door (its key lies
/// just past it; its partner is on a ledge with a second collectible, and both vanish once used), a music volume, a
/// checkpoint before a pit (a one-way bridge; down + jump drops onto spikes), the zone after the
/// pit that makes a later defeat end the level, and the exit goal.
/// </summary>
public static class Level0
{
    public static void Build()
    {
        global::Build.Solid("Ground", 21f, -2.5f, 62f, 5f);
        global::Build.Solid("GroundEnd", 72.5f, -2.5f, 35f, 5f);
        LondonPlayer london = global::Build.London(0f, 0f);
        global::Build.LevelKit kit = global::Build.Level(london, "Level0End-1");

        global::Build.Checkpoint("CheckpointStart", 0f, 0f);
        global::Build.Collectible("Cookie", 4f, 0.8f, kit.hud);
        global::Build.Checkpoint("CheckpointYard", 8f, 0f);
        global::Build.Obj("TutorialPoster", 10f, 2f).AddComponent<PosterTutorial>();

        Sign("Sign", 12f, 0f, "Level0Sign-1");

        DoorPortal doorA = Door<DoorPortal>("DoorA", 16f, 0f);
        DoorPortal doorB = Door<DoorPortal>("DoorB", 22f, 0f);
        doorA.warpConnection = doorB;
        doorB.warpConnection = doorA;

        global::Build.Solid("Ledge", 35f, 5.5f, 6f, 1f);
        DoorPortal locked = Door<DoorPortalLocked>("DoorLocked", 33f, 0f);
        locked.keyCover = global::Build.Obj("KeyCover", 0f, 1f, locked.gameObject, false);
        DoorPortal ledgeDoor = Door<DoorPortal>("DoorLedge", 33f, 6f);
        locked.warpConnection = ledgeDoor;
        ledgeDoor.warpConnection = locked;
        ledgeDoor.destroyBothAfterUse = true;
        global::Build.Collectible("CookieLedge", 36.5f, 6.8f, kit.hud);
        global::Build.Zone("GreenKey", 40f, 0.8f, 0.5f, 0.5f).AddComponent<DoorKeyObj>();

        global::Build.Zone("MusicZone", 44f, 1f, 1f, 2f).AddComponent<MusicVolume>().musicTrack = MusicManager.MUSIC_TRACK.BOSS;

        global::Build.Checkpoint("CheckpointPit", 48f, 0f);
        global::Build.Solid("Bridge", 53.5f, -0.1f, 3f, 0.2f, global::Build.OneWayLayer);
        global::Build.Solid("PitFloor", 53.5f, -4.5f, 3f, 1f);
        global::Build.Zone("Spikes", 53.5f, -3.5f, 3f, 1f).layer = global::Build.DamageLayer;

        ExitGoalObj exitGoal = global::Build.Zone("ExitGoal", 60f, 1f, 1f, 2f).AddComponent<ExitGoalObj>();
        global::Build.Zone("ExitOnDefeat", 57.5f, 1f, 1f, 2f).AddComponent<PlayerGetExitGoal>().exitGoal = exitGoal;
    }

    /// <summary>A door standing at (x, y): trigger, door art animator and the up-arrow prompt.</summary>
    static T Door<T>(string name, float x, float y) where T : DoorPortal, new()
    {
        GameObject go = global::Build.Obj(name, x, y);
        global::Build.Box(go, 1.2f, 2f, true, 1f);
        T door = go.AddComponent<T>();
        door.doorAnims = global::Build.Art(go, name + "Art", 1f);
        door.doorAnims.currentClip = global::Build.Anim("doorIdle");
        door.dpadIcon = global::Build.Obj(name + "DPad", 0f, 2.5f, go);
        return door;
    }

    /// <summary>A sign with its prompt, its text box and a hint zone around it.</summary>
    internal static SignPost Sign(string name, float x, float y, string term)
    {
        GameObject go = global::Build.Obj(name, x, y);
        global::Build.Box(go, 1.5f, 2f, true, 1f);
        global::Build.Source(go);
        SignPost sign = go.AddComponent<SignPost>();
        sign.textGroup = new I2.Loc.LocalizedString(term);
        sign.dpadIcon = global::Build.Obj(name + "DPad", 0f, 2.5f, go);
        GameObject box = global::Build.Obj(name + "TextBox", 0f, 3f, go, false);
        sign.playerTextBox = box.AddComponent<PlayerTextBox>();
        sign.playerTextBox.storyTextUI = global::Build.UIText(name + "Text", box);

        GameObject hint = global::Build.Zone(name + "HintZone", x, y + 1f, 4f, 2f);
        hint.AddComponent<ShowDPad>().artIcon = global::Build.Obj(name + "UpHint", 0f, 2f, hint, false);
        return sign;
    }
}
