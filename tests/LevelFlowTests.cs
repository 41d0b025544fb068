/*
 * Drives Level0, and one Level4 sign, through key holds and frame steps, then checks scene
 * objects, the level's save file and the log lines the game writes. Each test calls Play on a
 * scene, then alternates Hold and Host.Step until the outcome can be asserted. The helpers read
 * the current player and the save path at call time, so they stay correct after a defeat replaces
 * the player or a scene is reloaded. Log checks match substrings, so the number of matching lines
 * matters as much as whether one is present.
 */
using System;
using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Level flow and level objects in the example's Level0, driven by keys: checkpoints,
/// defeat, level end, pause, doors, music and signs.
/// </summary>
public class LevelFlowTests : GameTest
{
    const KeyCode Right = KeyCode.RightArrow, Left = KeyCode.LeftArrow, Up = KeyCode.UpArrow;

    /// <summary>
    /// Read on every access rather than cached. After a defeat respawns the player, this returns
    /// the new instance, and the defeat test detects the swap by comparing against an earlier
    /// reference.
    /// </summary>
    static PlayerBase Player { get { return PlayerBase.staticThis; } }

    /// <summary>
    /// Counts log lines that contain the text anywhere, so a fragment such as "[text] SignText:
    /// Press up" matches every repeat of that page.
    /// </summary>
    int Count(string text) { return log.FindAll(l => l.Contains(text)).Count; }

    /// <summary>
    /// The file name uses the active scene's build index, so call this only while the level in
    /// question is loaded.
    /// </summary>
    string LevelSave() { return SavePath("data_" + SceneManager.GetActiveScene().buildIndex + ".dat"); }

    /// <summary>From the yard's checkpoint, the bridge over the pit, then down + jump onto the spikes until defeated.</summary>
    void FallIntoThePitUntilDefeated(int walkRight, int walkBack)
    {
        // Callers differ only in these walk lengths. With 810 and 0 the defeat restarts the level;
        // with 875 and 70 it ends the level, so the end point alone decides the outcome.
        Hold(walkRight, Right);
        Hold(walkBack, Left);
        Hold(1, KeyCode.DownArrow, KeyCode.Space);
        StepUntil(() => Player.health == 0);
    }

    [Fact]
    public void ACheckpointSavesTheObjectsAndItsNameAndASaveOfAnotherSceneMovesNoOne()
    {
        Play("Level0");
        // Walking right for 130 frames reaches CheckpointYard, which writes the save file read
        // below.
        Hold(130, Right);

        Assert.True(Logged("CheckpointReached CheckpointYard"));
        SaveDataType data = JsonUtility.FromJson<SaveDataType>(File.ReadAllText(LevelSave()));
        Assert.Equal("Level0", data.sceneName);
        Assert.Equal("CheckpointYard", data.checkpointName);
        // There is one flag per saved object in HudGroupObj.saveObjList. The false at index 0
        // records the first object as gone, which matches the collectible count of 1 checked after
        // the reload.
        Assert.Equal(new[] { false, true }, data.objIsActiveList);

        // Only sceneName is rewritten, so the save now names another scene. After Level0 reloads,
        // the player starts at x 0 instead of the checkpoint, yet the object flags and the
        // collectible count are still applied.
        data.sceneName = "Level1";
        File.WriteAllText(LevelSave(), JsonUtility.ToJson(data));
        Host.LoadScene("Level0");
        Host.Step(2);

        Assert.Equal(0f, Player.transform.position.x);
        Assert.False(HudGroupObj.staticThis.saveObjList[0].activeSelf);
        Assert.True(HudGroupObj.staticThis.saveObjList[1].activeSelf);
        Assert.Equal(1, CollectibleCountHUD.staticThis.CollectibleCount());
    }

    [Fact]
    public void DefeatRestartsAfterTwoAndAHalfSecondsAtTheSavedCheckpointWithTheCookieCountedAndGone()
    {
        Play("Level0");
        PlayerBase defeated = Player;
        FallIntoThePitUntilDefeated(810, 0);
        Assert.True(Logged("playerDie") && Logged("PlayerIsDefeated"));

        // The restart must not happen within 145 frames of the defeat but must happen within the
        // next 30. It is detected by the player instance changing.
        Host.Step(145);
        Assert.Same(defeated, Player);
        StepUntil(() => Player != defeated, 30);
        // After 60 more frames the new player stands at the checkpoint, x 48, with full health and
        // the camera on it. The object taken before the fall stays gone and counted.
        Host.Step(60);

        Assert.Equal(48f, Player.transform.position.x, 3);
        Assert.Equal(0f, Player.transform.position.y, 3);
        Assert.Equal(100, Player.health);
        Assert.Equal(48f, Camera.main.transform.position.x, 1);
        Assert.False(HudGroupObj.staticThis.saveObjList[0].activeSelf);
        Assert.Equal(1, CollectibleCountHUD.staticThis.CollectibleCount());
    }

    [Fact]
    public void PastTheExitZoneDefeatEndsTheLevelThroughTheExitGoalAndTheStoryCompletesIt()
    {
        Play("Level0");
        CharacterWrapUp wrapUp = LevelManager.staticThis.characterWrapUp;
        FallIntoThePitUntilDefeated(875, 70);
        // Here the defeat ends the level instead: StartLevelEnd reports the goal as not reached,
        // PlayerIsDefeated is never logged, and the save file stays in place.
        Assert.True(Logged("StartLevelEnd London (LondonPlayer) reached goal False"));
        Assert.False(Logged("PlayerIsDefeated"));
        Assert.True(File.Exists(LevelSave()));

        // Thirty-two frames later the player is hidden and the wrap-up is showing with its fade.
        // After 62 more frames the fade is gone and the next arrow shows.
        Host.Step(32);
        Assert.False(Player.gameObject.activeSelf);
        Assert.True(wrapUp.gameObject.activeSelf && wrapUp.fadeInUI.activeSelf);
        Assert.True(Logged("[text] WrapUpText: London made it across the school yard."));
        Host.Step(62);
        Assert.False(wrapUp.fadeInUI.activeSelf);
        Assert.True(wrapUp.nextArrow.activeSelf);
        Assert.True(Logged("[sound] Level0End-1 (WrapUp)"));

        // Three X presses, two frames apart, page through the remaining clips. Seventy frames
        // later LevelSelect is active and level 1 is unlocked.
        for (int i = 0; i < 3; i++) { Hold(1, KeyCode.X); Host.Step(2); }
        Assert.True(Logged("[sound] Level0End-2 (WrapUp)") && Logged("[sound] Level0End-3 (WrapUp)"));
        Host.Step(70);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        Assert.False(File.Exists(SavePath("data_4.dat")));
        Assert.True(MainMenu.levelsUnlocked[1]);
    }

    [Fact]
    public void PauseStopsTimeAndShowsTheMenuAndCancelResumes()
    {
        Play("Level0");
        GameObject pauseMenu = LevelManager.staticThis.pauseMenu;
        Assert.False(pauseMenu.activeSelf);
        Hold(10, Right);

        // P stops time at once: with timeScale 0, holding Right for 30 frames leaves x unchanged.
        Hold(1, KeyCode.P);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(pauseMenu.activeSelf);
        float x = Player.transform.position.x;
        Hold(30, Right);
        Assert.Equal(x, Player.transform.position.x);

        // Escape on the pause menu restores timeScale 1 and plays goBack. Walking afterwards moves
        // the player by more than one unit.
        Hold(1, KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(pauseMenu.activeSelf);
        Assert.True(Logged("goBack"));
        Hold(30, Right);
        Assert.True(Player.transform.position.x > x + 1f);
    }

    [Fact]
    public void UpAtALinkedDoorWarpsToItsPartnerAtTheSameOffsetAndBack()
    {
        Play("Level0");
        DoorPortal doorA = Find<DoorPortal>("DoorA"), doorB = Find<DoorPortal>("DoorB");
        Hold(245, Right);
        Assert.True(doorA.dpadIcon.activeSelf);
        Hold(1, Up);
        Assert.True(Logged("doorOpen"));
        StepUntil(() => !Player.gameObject.activeSelf, 80);
        // offset is the player's x relative to 16, and arrival is checked at the same offset from
        // 22. For example, entering at 16.3 must land at 22.3.
        float offset = Player.transform.position.x - 16f;
        StepUntil(() => Player.gameObject.activeSelf, 20);
        Assert.Equal(22f + offset, Player.transform.position.x, 3);
        Assert.True(doorB.doorAnims.GetBool("openWait"));

        // After 30 frames both doors are flagged to close, yet only one doorClosed line is logged,
        // and DoorB now offers its icon.
        Host.Step(30);
        Assert.True(doorA.doorAnims.GetBool("needsClose") && doorB.doorAnims.GetBool("needsClose"));
        Assert.Equal(1, Count("doorClosed"));
        Assert.True(doorB.dpadIcon.activeSelf);

        // With DoorA's link cleared, Up at DoorB still returns the player to 16 plus the same
        // offset, so the return trip uses DoorB's own link. DoorA then shows no icon, and Up there
        // does not stop the player walking on.
        doorA.warpConnection = null;
        Hold(1, Up);
        StepUntil(() => !Player.gameObject.activeSelf, 80);
        StepUntil(() => Player.gameObject.activeSelf, 20);
        Assert.Equal(16f + offset, Player.transform.position.x, 3);
        Host.Step(30);
        Assert.False(doorA.dpadIcon.activeSelf);
        Hold(1, Up);
        Hold(20, Right);
        Assert.True(Player.transform.position.x > 16.5f + offset);
    }

    [Fact]
    public void ALockedDoorWithoutTheKeyOnlySoundsLockedAndTheKeyUnlocksItOnceThenBothDoorsVanish()
    {
        Play("Level0");
        DoorPortal locked = Find<DoorPortal>("DoorLocked");
        GameObject hudKey = ItemHUD.staticThis.greenKeyObj;
        // After 505 frames the player is at the locked door. doorLocked is logged once, the key
        // cover shows and no icon is offered; Up neither opens the door nor moves the player.
        Hold(505, Right);
        Assert.Equal(1, Count("doorLocked"));
        Assert.True(locked.keyCover.activeSelf);
        Assert.False(locked.dpadIcon.activeSelf);
        Hold(1, Up);
        Host.Step(90);
        Assert.False(Logged("doorOpen"));
        Assert.Equal(0f, Player.transform.position.y);

        // Walking 107 frames right collects the key, and 107 frames back return to the door, which
        // uses the key on arrival.
        Hold(107, Right);
        Assert.True(Logged("keyCollect") && hudKey.activeSelf);
        Hold(107, Left);
        Assert.True(Logged("keyUse"));
        Assert.False(hudKey.activeSelf || locked.keyCover.activeSelf);
        Assert.True(locked.dpadIcon.activeSelf);
        Hold(20, Right);
        // A second key given directly shows in the HUD, but keyUse stays at 1, so the door takes a
        // key only once.
        ItemHUD.staticThis.GetGreenKey();
        Hold(20, Left);
        Assert.True(hudKey.activeSelf && locked.dpadIcon.activeSelf);
        Assert.Equal(1, Count("keyUse"));

        Hold(1, Up);
        // Going through lands the player at y 6. Thirty frames later both doors are destroyed, and
        // each logs doorDisappears.
        StepUntil(() => Player.gameObject.activeSelf && Player.transform.position.y > 5f, 100);
        Assert.Equal(6f, Player.transform.position.y, 3);
        Host.Step(30);
        Assert.Null(GameObject.Find("DoorLedge"));
        Assert.Null(GameObject.Find("DoorLocked"));
        Assert.Equal(2, Count("doorDisappears"));
    }

    [Fact]
    public void AMusicVolumeFadesToItsTrackOnceAndNoneLeavesTheMusicAlone()
    {
        Play("Level0");
        AudioSource music = Find<AudioSource>("MusicManager");
        MusicVolume zone = Find<MusicVolume>("MusicZone");
        // With the zone set to NONE, walking through it keeps the London track at full volume and
        // never requests BOSS.
        zone.musicTrack = MusicManager.MUSIC_TRACK.NONE;
        Hold(660, Right);
        Assert.Equal("music_LONDON", music.clip.name);
        Assert.Equal(1f, music.volume);
        Assert.False(Logged("PlayMusic BOSS"));

        Hold(40, Right);
        // With BOSS set before walking back, the zone requests it. At 20 frames the old clip is
        // still playing at a volume between 0.1 and 0.9, then it swaps to BOSS near silence and
        // climbs back to 1 within 62 more frames.
        zone.musicTrack = MusicManager.MUSIC_TRACK.BOSS;
        Hold(40, Left);
        Assert.True(Logged("PlayMusic BOSS"));
        Host.Step(20);
        Assert.Equal("music_LONDON", music.clip.name);
        Assert.InRange(music.volume, 0.1f, 0.9f);
        StepUntil(() => music.clip.name == "music_BOSS", 60);
        Assert.True(music.volume < 0.05f);
        Host.Step(62);
        Assert.Equal(1f, music.volume);

        // Crossing again requests BOSS a second time, but the clip already playing is not
        // restarted: music_BOSS is logged once and the volume stays at 1.
        Hold(40, Right);
        Hold(40, Left);
        Assert.Equal(2, Count("PlayMusic BOSS"));
        Assert.Equal(1, Count("[sound] music_BOSS"));
        Assert.Equal(1f, music.volume);

        // After a fade-out, PlayMusic with false still brings the London track back to full volume
        // within 60 frames.
        MusicManager.staticThis.FadeOutMusic();
        Host.Step(30);
        MusicManager.staticThis.PlayMusic(MusicManager.MUSIC_TRACK.LONDON, false);
        Host.Step(60);
        Assert.Equal("music_LONDON", music.clip.name);
        Assert.Equal(1f, music.volume);
    }

    [Fact]
    public void UpAtASignPagesItsTextToTheEndAndLeavingClosesIt()
    {
        Play("Level0");
        SignPost sign = Find<SignPost>("Sign");
        GameObject box = sign.playerTextBox.gameObject;
        GameObject hint = GameObject.Find("SignHintZone").GetComponent<ShowDPad>().artIcon;
        // After 183 frames the player is at the sign, and both its icon and the hint zone's
        // separate icon are showing.
        Hold(183, Right);
        Assert.True(sign.dpadIcon.activeSelf && hint.activeSelf);

        AudioSource music = Find<AudioSource>("MusicManager");
        Assert.Equal(1f, music.volume);
        // Opening the sign ducks the music to 0.4. Up and Space both turn pages, each page with
        // its own voice clip, and Up after the last page closes the box and restores volume 1. The
        // two page turns log two textBoxNext lines.
        Hold(1, Up);
        Assert.True(box.activeSelf && Logged("textBoxAppear"));
        Assert.True(Logged("[text] SignText: Press up at a door to go through it."));
        Assert.True(Logged("[sound] Level0Sign-1 (Sign)"));
        Assert.Equal(0.4f, music.volume);
        Host.Step(5);
        Hold(1, Up);
        Assert.True(Logged("[text] SignText: A locked door needs the green key."));
        Assert.True(Logged("[sound] Level0Sign-2 (Sign)"));
        Host.Step(5);
        Hold(1, KeyCode.Space);
        Assert.True(Logged("[text] SignText: Mind the pit past the bridge."));
        Assert.True(Logged("[sound] Level0Sign-3 (Sign)"));
        Host.Step(5);
        Hold(1, Up);
        Assert.True(Logged("textBoxDisappear"));
        Assert.False(box.activeSelf);
        Assert.Equal(1f, music.volume);
        Assert.Equal(2, Count("textBoxNext"));

        // After 60 frames Up reopens the sign at its first page. Walking 60 frames away closes the
        // box and hides both icons.
        Host.Step(60);
        Hold(1, Up);
        Assert.True(box.activeSelf);
        Assert.Equal(2, Count("[text] SignText: Press up"));
        Hold(60, Right);
        Assert.False(box.activeSelf || sign.dpadIcon.activeSelf || hint.activeSelf);
    }

    [Fact]
    public void AnAutoPagingSignReadsItselfOnceOnEntryThenNeedsUp()
    {
        Play("Level4");
        SignPost sign = Find<SignPost>("NoticeBoard");
        // Teleporting to x 23 and walking right enters the board's zone, which shows the first
        // page at once without Up.
        Player.Teleport(new Vector3(23f, 0f, 0f));
        Hold(20, Right);
        Assert.True(Logged("[text] NoticeBoardText: Quiet, please: this is a library."));
        Assert.False(Logged("Books left"));
        // Pages advance on their own every 120 frames, and the box closes after the last one,
        // leaving no icon.
        Host.Step(120);
        Assert.True(Logged("[text] NoticeBoardText: Books left on the floor trip the careless."));
        Host.Step(120);
        Assert.False(sign.playerTextBox.gameObject.activeSelf);
        Assert.False(sign.dpadIcon.activeSelf);

        // Leaving and re-entering does not read the board again, even after 150 frames. Only Up
        // opens it, which logs the first page a second time.
        Hold(30, Left);
        Hold(30, Right);
        Host.Step(150);
        Assert.False(sign.playerTextBox.gameObject.activeSelf);
        Hold(1, Up);
        Assert.True(sign.playerTextBox.gameObject.activeSelf);
        Assert.Equal(2, Count("NoticeBoardText: Quiet"));
    }
}
