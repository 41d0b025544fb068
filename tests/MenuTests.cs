/*
 * Exercises the menu scenes through command strings passed to Program.Run ("click", "select",
 * "hold", "wait"). The tests check the active scene, MainMenu's and OptionsMenu's static fields,
 * the SFX mixer level and the logged sounds. Several tests seed MainMenu's static progress and
 * save it before Play, so the menu must load it back. One test builds the level select scene
 * directly so it can empty a button slot first.
 */
using System;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The menus, options and control posters, typed as the example takes them.</summary>
public class MenuTests : GameTest
{
    static void Run(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
    }

    static string SceneName() { return SceneManager.GetActiveScene().name; }

    static float SfxVolume()
    {
        float db;
        // Reads the mixer's exposed SfxVolume parameter in decibels. The tests expect -80 when
        // sound effects are off and 0 when they are on.
        Build.Sfx.audioMixer.GetFloat("SfxVolume", out db);
        return db;
    }

    [Fact]
    public void MainMenuLoadsSavedProgressPlaysMenuMusicAndOpensOptionsAndCredits()
    {
        // Progress is saved and then cleared in memory, with maxLevelReached zeroed again
        // explicitly. The values asserted after Play can therefore only come from the save file.
        MainMenu.levelsUnlocked[3] = true;
        MainMenu.maxLevelReached = 3;
        SaveSystem.SaveDataPlayer();
        MainMenu.ResetMe();
        MainMenu.maxLevelReached = 0;

        Play("MainMenu");
        Assert.True(MainMenu.levelsUnlocked[3]);
        Assert.Equal(3, MainMenu.maxLevelReached);
        Assert.True(Logged("[sound] music_MENU"));

        Run("click Options");
        Assert.Equal("optionsMenu", SceneName());
        // Escape in options returns to the main menu and leaves both volume options on.
        Run("hold 1 Escape");
        Assert.Equal("MainMenu", SceneName());
        Assert.True(OptionsMenu.sfxVolumeOn && OptionsMenu.musicVolumeOn);
        Run("click Credits");
        Assert.Equal("creditsScene", SceneName());
    }

    [Fact]
    public void LevelSelectShowsUnlockedLevelsLightsTheGroupAndALevelButtonLoadsItsLevel()
    {
        MainMenu.levelsUnlocked[4] = true;
        MainMenu.gotAllObjectsList[4] = true;
        MainMenu.maxLevelReached = 2;
        SaveSystem.SaveDataPlayer();
        Play("MainMenu");

        // Only levels 0 and 4 are unlocked, so Level1 and Level2 are hidden and selecting or
        // clicking them changes nothing. The scene stays LevelSelect with Level0 selected.
        Run("click Play", "select Level1", "click Level2", "wait 1");
        Assert.Equal("LevelSelect", SceneName());
        Assert.Equal("Level0", EventSystem.current.currentSelectedGameObject.name);
        LevelSelectMenu select = Find<LevelSelectMenu>("LevelSelectMenu");
        Assert.True(select.buttonList[0].activeSelf && select.buttonList[4].activeSelf);
        Assert.False(select.buttonList[1].activeSelf || select.buttonList[2].activeSelf || select.buttonList[3].activeSelf);
        // The star shows only where gotAllObjectsList is set, which here is level 4.
        Assert.True(select.menuButtonList[4].levelStarImage.gameObject.activeSelf);
        Assert.False(select.menuButtonList[0].levelStarImage.gameObject.activeSelf);

        Run("select Level4");
        // Selecting Level4 lights group image 1 fully and dims image 0 to half alpha.
        Assert.Equal(Color.white, select.imageList[1].color);
        Assert.Equal(0.5f, select.imageList[0].color.a);

        Run("click Level4");
        Assert.Equal("Level4", SceneName());
        Assert.Equal(4, MainMenu.currentLevelIndex);
        // Starting level 4 records it as the current level and raises maxLevelReached from 2 to 4.
        Assert.Equal(4, MainMenu.maxLevelReached);
    }

    [Fact]
    public void MenuButtonsHoverClickToggleAndGoBackWithTheirSounds()
    {
        Play("MainMenu");
        // Ten idle frames on the main menu play no hover sound, so the initial selection is
        // silent, while an explicit select plays one.
        Run("wait 10");
        Assert.False(Logged("buttonHover"));

        Run("select Options");
        Assert.True(Logged("[sound] buttonHover"));
        Run("click Options");
        Assert.True(Logged("[sound] buttonClick"));

        log.Clear();
        // The Music toggle logs toggleOff and then toggleOn, never buttonClick. Backspace acts as
        // going back.
        Run("wait 10", "click Music", "click Music");
        Assert.True(Logged("[sound] toggleOff") && Logged("[sound] toggleOn"));
        Assert.False(Logged("buttonClick"));
        Run("hold 1 Backspace");
        Assert.True(Logged("[sound] goBack"));
        Assert.Equal("MainMenu", SceneName());
    }

    [Fact]
    public void OptionsTurnSoundAndMusicOffAndTheNextStartKeepsThem()
    {
        try
        {
            Play("MainMenu");
            Run("click Options", "wait 10", "click SoundEffects", "click Music");
            Assert.False(OptionsMenu.sfxVolumeOn || OptionsMenu.musicVolumeOn);
            // Sound effects off means -80 dB on the mixer, and music off stops the music source.
            Assert.Equal(-80f, SfxVolume());
            Assert.False(Find<AudioSource>("MusicManager").isPlaying);

            // The next start: a fresh engine and mixer, options at their defaults.
            Host.Reset();
            OptionsMenu.sfxVolumeOn = OptionsMenu.musicVolumeOn = true;
            Build.Sfx.audioMixer.SetFloat("SfxVolume", 0f);
            log.Clear();
            Play("MainMenu");
            Run("wait 5");
            // Both options come back off and the mixer returns to -80, even though memory was
            // reset to defaults, so the menu restores them at start. The menu music is never
            // started.
            Assert.False(OptionsMenu.sfxVolumeOn || OptionsMenu.musicVolumeOn);
            Assert.Equal(-80f, SfxVolume());
            Assert.False(Logged("[sound] music_MENU"));

            // Turning both options back on starts the menu music and returns the SFX level to 0
            // dB.
            Run("click Options", "wait 10", "click Music", "click SoundEffects");
            Assert.True(Find<AudioSource>("MusicManager").isPlaying);
            Assert.True(Logged("[sound] music_MENU"));
            Assert.Equal(0f, SfxVolume());
            Assert.True(Logged("[sound] toggleOn"));
        }
        finally
        {
            // Puts the shared mixer back at 0 dB whether or not the assertions passed, so later
            // tests do not start with sound effects muted.
            Build.Sfx.audioMixer.SetFloat("SfxVolume", 0f);
        }
    }

    [Fact]
    public void CreditsPlayTheEndingMusicAndLeadToOptionsAndTheMainMenu()
    {
        Play("MainMenu");
        Run("click Credits", "wait 2");
        // The credits start the ending music, and Options from there plays uiButtonSelect.
        Assert.True(Logged("[sound] music_ENDING"));

        log.Clear();
        Run("click Options");
        Assert.Equal("optionsMenu", SceneName());
        Assert.True(Logged("[sound] uiButtonSelect"));

        Run("hold 1 Escape", "click Credits", "wait 2", "click MainMenu");
        Assert.Equal("MainMenu", SceneName());
    }

    [Fact]
    public void PostersFollowTheLastDeviceUsedAcrossScenes()
    {
        Play("MainMenu");
        PosterControls poster = Find<PosterControls>("ControlPoster");
        // The poster starts on the keyboard group. A joystick button switches it to the controller
        // art, and a keyboard key or mouse button switches it back.
        Assert.True(poster.keyboardGroup.activeSelf && !poster.controllerGroup.activeSelf);

        Run("hold 1 JoystickButton0");
        Assert.True(poster.controllerGroup.activeSelf && !poster.keyboardGroup.activeSelf);
        Run("hold 1 RightArrow");
        Assert.True(poster.keyboardGroup.activeSelf && !poster.controllerGroup.activeSelf);
        Run("hold 1 JoystickButton0", "hold 1 Mouse0", "wait 1");
        Assert.True(poster.keyboardGroup.activeSelf && !poster.controllerGroup.activeSelf);

        // JoystickButton2 in LevelSelect switches that scene's own poster to the controller.
        Run("click Play", "wait 1", "hold 1 JoystickButton2");
        Assert.True(Find<PosterControls>("ControlPoster").controllerGroup.activeSelf);

        // The controller's Cancel goes back; the main menu's new poster starts on the controller.
        Run("hold 1 JoystickButton1", "wait 1");
        Assert.Equal("MainMenu", SceneName());
        poster = Find<PosterControls>("ControlPoster");
        Assert.True(poster.controllerGroup.activeSelf && !poster.keyboardGroup.activeSelf);
    }

    [Fact]
    public void LevelSelectSkipsAnEmptySlotAndLightsOnlyTheSelectedLevelsGroupImage()
    {
        LevelSelectMenu select = null;
        Program.RegisterScenes();
        // The scene is built by hand so that slot 3 of buttonList can be emptied before the menu
        // starts. The menu then leaves menuButtonList[3] null and logs no crash.
        Scene("Select", () =>
        {
            Menus.LevelSelectScene();
            select = GameObject.Find("LevelSelectMenu").GetComponent<LevelSelectMenu>();
            select.buttonList[3] = null;
        });
        Host.Step(2);
        Assert.Null(select.menuButtonList[3]);
        Assert.False(Logged("CRASH"));

        MenuButton level0 = Find<MenuButton>("Level0");
        // Each pair maps a levelIndex on the selected Level0 button to the group image that should
        // be lit at alpha 1, with the others dimmed to 0.5; -1 means all four stay at 1. For
        // example, levelIndex 8 lights only image 2, and 16 lights all four.
        foreach (var (index, image) in new[] { (3, 0), (8, 2), (12, 3), (16, -1) })
        {
            level0.levelIndex = index;
            Host.Step(1);
            for (int i = 0; i < 4; i++)
                Assert.Equal(image < 0 || i == image ? 1f : 0.5f, select.imageList[i].color.a);
        }

        // A selection without a MenuButton leaves the images as they were.
        level0.levelIndex = 9;
        Host.Step(1);
        EventSystem.current.SetSelectedGameObject(GameObject.Find("GroupImage0"));
        Host.Step(1);
        // Image 2 is still lit from levelIndex 9 and image 0 is still dimmed, so the images keep
        // their last state.
        Assert.Equal(0.5f, select.imageList[0].color.a);
        Assert.Equal(1f, select.imageList[2].color.a);
    }

    [Fact]
    public void MenuButtonSoundsStaySilentForTheFirstNineFramesEvenWithTimeStopped()
    {
        Play("MainMenu");
        MenuButton button = Find<MenuButton>("Options");
        // Time is stopped and seven frames are stepped, yet the sounds stay silent and then play
        // one frame later. The start-up silence therefore counts frames even while timeScale is 0.
        Time.timeScale = 0f;
        Host.Step(7);
        Action sounds = () =>
        {
            button.ButtonClicked();
            button.BackClicked();
            button.ButtonSelected();
            button.ButtonToggled(true);
            button.ButtonToggled(false);
        };
        log.Clear();
        sounds();
        Assert.Empty(log);

        Host.Step(1);
        sounds();
        // The trailing space makes each clip name match exactly, so a longer name that merely
        // starts with it cannot satisfy the check.
        foreach (string clip in new[] { "buttonClick", "goBack", "buttonHover", "toggleOn", "toggleOff" })
            Assert.True(Logged("[sound] " + clip + " "), clip);
    }
}
