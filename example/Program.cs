using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start. The engine would call the game's classes; here this host does the engine's part:
/// it registers the scenes in build order, starts at MainMenu, runs 60 frames a second and reads
/// typed commands from standard input, one a line:
///   hold N KEY [KEY...]   hold keys (Unity KeyCode names) for N frames
///   wait N                run N frames
///   click NAME            click the named button (selects it, then runs its onClick)
///   select NAME           select the named button
///   quit                  stop (also at the end of input)
/// After each command one line shows the scene and, in a level, the player's position and health.
/// </summary>
public static class Program
{
    public static void RegisterScenes()
    {
        Host.RegisterScene("MainMenu", Menus.MainMenuScene);
        Host.RegisterScene("LevelSelect", Menus.LevelSelectScene);
        Host.RegisterScene("optionsMenu", Menus.OptionsScene);
        Host.RegisterScene("creditsScene", Menus.CreditsScene);
        Host.RegisterScene("Level0", Level0.Build);
        Host.RegisterScene("Level1", Level1.Build);
        Host.RegisterScene("Level2", Level2.Build);
        Host.RegisterScene("Level3", Level3.Build);
        Host.RegisterScene("Level4", Level4.Build);
        Host.RegisterScene("Level5", Level5.Build);
    }

    public static void Main(string[] args)
    {
        RegisterScenes();
        Host.LoadScene("MainMenu");
        Host.Step(1);
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (!Run(line)) break;
            Console.WriteLine(Status());
        }
    }

    /// <summary>Runs one command; false to quit.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        string command = words[0].ToLowerInvariant();
        int frames = 0;
        var keys = new List<KeyCode>();
        // An unknown command, a missing name or frame count, or a bad number or key name is not understood.
        bool counted = (command == "wait" || command == "hold") && words.Length > 1 && int.TryParse(words[1], out frames);
        bool named = (command == "click" || command == "select") && words.Length > 1;
        bool understood = command == "quit" || counted || named;
        for (int i = 2; command == "hold" && i < words.Length; i++)
        {
            KeyCode key;
            understood &= Enum.TryParse(words[i], true, out key) && Enum.IsDefined(key);
            keys.Add(key);
        }
        if (!understood)
        {
            Console.WriteLine("command not understood: " + line);
            return true;
        }
        switch (command)
        {
            case "quit":
                return false;
            case "wait":
                Host.Step(frames);
                break;
            case "hold":
                foreach (KeyCode k in keys) Host.keysHeld.Add(k);
                Host.Step(frames);
                foreach (KeyCode k in keys) Host.keysHeld.Remove(k);
                break;
            case "click":
            case "select":
                GameObject go = GameObject.Find(words[1]);
                if (go == null || go.GetComponent<Button>() == null)
                {
                    Console.WriteLine("no button " + words[1]);
                    break;
                }
                EventSystem.current.SetSelectedGameObject(go);
                if (command == "click")
                {
                    // A click is a mouse press on the button, once the pointer is over it.
                    Host.Step(1);
                    go.GetComponent<Button>().onClick.Invoke();
                    Host.keysHeld.Add(KeyCode.Mouse0);
                    Host.Step(1);
                    Host.keysHeld.Remove(KeyCode.Mouse0);
                }
                else
                {
                    Host.Step(1);
                }
                break;
        }
        return true;
    }

    public static string Status()
    {
        string status = "[" + SceneManager.GetActiveScene().name + "]";
        PlayerBase player = PlayerBase.staticThis;
        if (player != null)
            status += " player " + player.transform.position + " health " + player.health;
        else if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null)
            status += " selected " + EventSystem.current.currentSelectedGameObject.name;
        return status;
    }
}
