/*
 * Checks the player progress held in MainMenu's static fields and written by SaveSystem: finishing
 * a level through IncreaseCurrentLevel, reading the player file back, the reset after a broken
 * file, and each delete call. GameTest gives every test its own temporary save folder.
 */
using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Progress saved, loaded and reset, and the save data deletions.</summary>
public class ProgressTests : GameTest
{
    [Fact]
    public void FinishingALevelUnlocksFromBothTablesSavesAndLoadsBack()
    {
        Play("Level3");
        MainMenu.currentLevelIndex = 1;
        MainMenu.maxLevelReached = 1;

        MainMenu.IncreaseCurrentLevel();

        Assert.True(File.Exists(SavePath("data_player.dat")));
        // Wiping in-memory progress here means every assertion below can only pass if
        // LoadDataPlayer restores it from the file.
        MainMenu.ResetMe();
        MainMenu.maxLevelReached = 0;
        SaveSystem.LoadDataPlayer();
        // Finishing index 1 unlocks levels 2 and 4 yet leaves 3 locked, so unlocking is not just
        // the next index.
        Assert.True(MainMenu.levelsUnlocked[2]);
        Assert.True(MainMenu.levelsUnlocked[4]);
        Assert.False(MainMenu.levelsUnlocked[3]);
        Assert.True(MainMenu.gotAllObjectsList[1]);
        Assert.Equal(2, MainMenu.maxLevelReached);
        Assert.Equal(2, MainMenu.currentLevelIndex);
    }

    [Fact]
    public void TheStarNeedsEveryCollectibleAndAReplayKeepsTheMaxLevel()
    {
        Play("Level0");
        MainMenu.currentLevelIndex = 3;
        MainMenu.maxLevelReached = 5;

        // From index 3 with a max of 5, the index moves to 4 while the max stays 5; the
        // collectible flag for index 3 stays false in Level0.
        MainMenu.IncreaseCurrentLevel();

        Assert.False(MainMenu.gotAllObjectsList[3]);
        Assert.Equal(4, MainMenu.currentLevelIndex);
        Assert.Equal(5, MainMenu.maxLevelReached);
    }

    [Fact]
    public void WithoutALevelManagerNothingIsUnlockedButProgressIsSaved()
    {
        // No scene is loaded, so the unlock table stays untouched, yet the max still goes from 0
        // to 1 and the file is written.
        MainMenu.currentLevelIndex = 0;
        MainMenu.IncreaseCurrentLevel();
        Assert.False(MainMenu.levelsUnlocked[1]);
        Assert.Equal(1, MainMenu.maxLevelReached);
        Assert.True(File.Exists(SavePath("data_player.dat")));
    }

    [Fact]
    public void ABrokenPlayerFileIsDeletedAndProgressReset()
    {
        // Unlocking level 5 first lets the last assertion prove the failed load reset progress.
        MainMenu.levelsUnlocked[5] = true;
        File.WriteAllText(SavePath("data_player.dat"), "{ not json");

        Assert.ThrowsAny<System.Exception>(() => SaveSystem.LoadDataPlayer());

        Assert.False(File.Exists(SavePath("data_player.dat")));
        Assert.False(MainMenu.levelsUnlocked[5]);
    }

    [Fact]
    public void EachDeleteCallRemovesItsFiles()
    {
        Play("Level0");
        // DeleteData must remove data_0 and data_29 but keep data_30; the other files each belong
        // to a later delete call.
        foreach (string f in new[] { "data_0.dat", "data_29.dat", "data_30.dat", "data_options.dat", "data_inventory0.dat", "data_inventory9.dat", "data_player.dat" })
            File.WriteAllText(SavePath(f), "{}");
        MainMenu.maxLevelReached = 4;
        MainMenu.levelsUnlocked[2] = true;

        SaveSystem.DeleteData();
        Assert.False(File.Exists(SavePath("data_0.dat")));
        Assert.False(File.Exists(SavePath("data_29.dat")));
        Assert.True(File.Exists(SavePath("data_30.dat")));

        SaveSystem.DeleteDataOptions();
        Assert.False(File.Exists(SavePath("data_options.dat")));

        SaveSystem.DeleteDataInventory();
        Assert.False(File.Exists(SavePath("data_inventory0.dat")));
        Assert.False(File.Exists(SavePath("data_inventory9.dat")));

        SaveSystem.DeleteDataPlayer();
        Assert.False(File.Exists(SavePath("data_player.dat")));
        Assert.Equal(0, MainMenu.maxLevelReached);
        Assert.False(MainMenu.levelsUnlocked[2]);

        // Written after DeleteData already ran, so only DeleteCurrentLevelData can remove it.
        File.WriteAllText(SavePath("data_4.dat"), "{}");
        SaveSystem.DeleteCurrentLevelData();
        Assert.False(File.Exists(SavePath("data_4.dat")));
    }
}
