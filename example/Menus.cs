/*
 * Builds the four menu scenes in code: each one sets up the managers, a canvas and the scene's
 * menu component, wires its buttons to scene loads or to methods on that component, and ends by
 * passing one of its buttons to Build.Events. The main menu reaches the level select through a
 * scene button and reaches options and credits through MainMenu's methods. The level select makes
 * one button per level, all sharing one star prefab. The options toggles swap the usual click
 * sound for a toggle sound chosen from the setting at the moment of the click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The menu scenes: main menu, level select, options and credits.</summary>
public static class Menus
{
    /// <summary>
    /// One button per level: the loop below names them Level0 to Level5, matching the level scenes
    /// Program registers.
    /// </summary>
    public const int LevelCount = 6;

    public static void MainMenuScene()
    {
        HudGroupObj hud = Build.Managers();
        // The HUD group is placed here, but it only moves when SetMenuPos is called.
        hud.menuPos = new Vector3(0f, 4f, 0f);
        GameObject canvas = Build.Obj("Canvas");
        MainMenu menu = Build.Obj("MainMenu").AddComponent<MainMenu>();
        menu.audioMixerSFX = Build.Sfx;
        Button play = Build.SceneButton("Play", canvas, "LevelSelect");
        Build.Button("Options", canvas, menu.OptionsButton);
        Build.Button("Credits", canvas, menu.CreditsButton);
        Posters(canvas);
        Build.Events(play.gameObject);
    }

    /// <summary>The control posters: keyboard and controller hints.</summary>
    public static PosterControls Posters(GameObject parent)
    {
        PosterControls poster = Build.Obj("ControlPoster", 0f, 0f, parent).AddComponent<PosterControls>();
        poster.keyboardGroup = Build.Obj("KeyboardHints", 0f, 0f, poster.gameObject);
        poster.controllerGroup = Build.Obj("ControllerHints", 0f, 0f, poster.gameObject);
        return poster;
    }

    public static void LevelSelectScene()
    {
        Build.Managers();
        GameObject canvas = Build.Obj("Canvas");
        Posters(canvas);
        LevelSelectMenu select = Build.Obj("LevelSelectMenu").AddComponent<LevelSelectMenu>();
        // A single prefab is shared by all six level buttons rather than made once for each.
        Image star = Build.Prefab(Build.Obj("LevelStar").AddComponent<Image>());
        select.buttonList = new GameObject[LevelCount];
        for (int i = 0; i < LevelCount; i++)
        {
            // The scene name is built from the index, so i = 3 gives the button "Level3", which
            // loads scene "Level3" and carries index 3.
            Button level = Build.SceneButton("Level" + i, canvas, "Level" + i, i);
            level.GetComponent<MenuButton>().levelStarPrefab = star;
            select.buttonList[i] = level.gameObject;
        }
        // Four group images, a count separate from LevelCount.
        select.imageList = new Image[4];
        for (int i = 0; i < 4; i++) select.imageList[i] = Build.Obj("GroupImage" + i, 0f, 0f, canvas).AddComponent<Image>();
        Build.SceneButton("Back", canvas, "MainMenu", -1, true);
        Build.Events(select.buttonList[0]);
    }

    public static void OptionsScene()
    {
        Build.Managers();
        OptionsMenu options = Build.Obj("OptionsMenu").AddComponent<OptionsMenu>();
        options.audioMixerSFX = Build.Sfx;
        GameObject canvas = Build.Obj("Canvas");
        // The lambdas read the static flags at click time, not when the scene is built.
        Button sfx = Toggle("SoundEffects", canvas, options.ToggleSfx, () => OptionsMenu.sfxVolumeOn);
        Toggle("Music", canvas, options.ToggleMusic, () => OptionsMenu.musicVolumeOn);
        Build.SceneButton("Back", canvas, "MainMenu", -1, true);
        Build.Events(sfx.gameObject);
    }

    /// <summary>An on/off toggle: it plays the toggle sound for its new value instead of the click.</summary>
    static Button Toggle(string name, GameObject canvas, UnityEngine.Events.UnityAction toggle, Func<bool> isOn)
    {
        Button button = Build.Button(name, canvas, toggle);
        MenuButton menuButton = button.GetComponent<MenuButton>();
        // The plain click sound is taken off so a click doesn't play both sounds.
        button.onClick.RemoveListener(menuButton.ButtonClicked);
        // isOn is called inside the listener, so it reports the flag as it stands at that click.
        button.onClick.AddListener(() => menuButton.ButtonToggled(isOn()));
        return button;
    }

    public static void CreditsScene()
    {
        Build.Managers();
        CreditsScene credits = Build.Obj("Credits").AddComponent<CreditsScene>();
        GameObject canvas = Build.Obj("Canvas");
        Button options = Build.Button("Options", canvas, credits.GotoOptionsMenu);
        Build.Button("MainMenu", canvas, credits.GotoMainMenu, true);
        Build.Events(options.gameObject);
    }
}
