/*
 * Drives the game through Program.Run text commands from the main menu: one script plays the first
 * level to the level select, another feeds malformed commands and expects Run to keep returning
 * true.
 */
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The start: typed commands play from the main menu through the first level and back.</summary>
public class StartTests : GameTest
{
    [Fact]
    public void TypedCommandsPlayTheFirstLevelToTheLevelSelectWithTheNextLevelUnlocked()
    {
        Play("MainMenu");
        foreach (string command in new[] { "click Play", "click Level0", "wait 2", "hold 900 RightArrow", "wait 100", "hold 1 X", "wait 2", "hold 1 Space", "wait 2", "hold 1 X", "wait 100" })
            Program.Run(command);

        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        Assert.True(MainMenu.levelsUnlocked[1]);
        Assert.True(UnityEngine.GameObject.Find("Level1").activeSelf);
        Assert.True(Logged("[text] WrapUpText: Tomorrow there will be more to do."));
        Assert.Equal(1, MainMenu.maxLevelReached);
    }

    [Fact]
    public void AMalformedCommandIsNotUnderstoodAndTheRunGoesOn()
    {
        Play("MainMenu");
        foreach (string command in new[] { "wait", "wait many", "hold 5 Foo", "hold 5 RightArrow Foo", "click", "dance" })
            Assert.True(Program.Run(command));
        // A bad key name, even after a valid RightArrow, must leave no key held.
        Assert.Empty(StandIn.Host.keysHeld);
        // A valid command after the bad ones still works and opens the options scene.
        Assert.True(Program.Run("click Options"));
        Assert.Equal("optionsMenu", SceneManager.GetActiveScene().name);
    }
}
