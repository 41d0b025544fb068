using System;
using System.Collections.Generic;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh stand-in engine, a fresh save folder and default progress, and
/// collects the log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> log = new List<string>();
    protected readonly string saveDir;

    protected GameTest()
    {
        Host.Reset();
        Application.logToConsole = false;
        Application.logMessageReceived = (text, stack, type) => log.Add(text);
        saveDir = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(saveDir);
        Application.persistentDataPath = saveDir;
        MainMenu.ResetMe();
        MainMenu.maxLevelReached = 0;
        MainMenu.currentLevelIndex = 0;
        OptionsMenu.sfxVolumeOn = true;
        OptionsMenu.musicVolumeOn = true;
        PlayerBase.invincibleCheat = false;
        PosterControls.controllerActive = false;
        Build.Sfx.audioMixer.SetFloat("SfxVolume", 0f);
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        Host.Reset();
        Directory.Delete(saveDir, true);
    }

    protected string SavePath(string file) { return Path.Combine(saveDir, file); }

    protected bool Logged(string text) { return log.Exists(l => l.Contains(text)); }

    /// <summary>Loads one of the example's scenes and runs its first frame.</summary>
    protected void Play(string sceneName)
    {
        Program.RegisterScenes();
        Host.LoadScene(sceneName);
        Host.Step(1);
    }

    protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    /// <summary>Registers one scene built by build, and loads it.</summary>
    protected void Scene(string name, Action build)
    {
        Host.RegisterScene(name, build);
        Host.LoadScene(name);
    }

    /// <summary>Runs frames until done holds, and fails if it never does.</summary>
    protected static void StepUntil(Func<bool> done, int maxFrames = 900)
    {
        for (int i = 0; i < maxFrames && !done(); i++) Host.Step(1);
        Assert.True(done(), "not reached in " + maxFrames + " frames");
    }

    protected void Hold(int frames, params KeyCode[] keys)
    {
        foreach (KeyCode k in keys) Host.keysHeld.Add(k);
        Host.Step(frames);
        foreach (KeyCode k in keys) Host.keysHeld.Remove(k);
    }
}
