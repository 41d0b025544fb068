/*
 * Builds scene content in code rather than from saved scenes. Small helpers make a GameObject,
 * then add colliders, audio sources, blank clips and art children to it, and the larger builders
 * compose those helpers into the player, the managers and the shared level kit. The layer
 * constants serve two purposes: they are assigned to objects and shifted into masks, and
 * ProjectSettings uses them to decide which layers collide. Every effect source shares the static
 * Sfx group. Level must be called after the player exists and is positioned, and its returned hud
 * is what Collectible needs.
 */
using System.Reflection;
using Lightbug.Kinematic2D.Core;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The example's part of the engine's editor: it makes the scenes' objects from the real classes
/// and sets their fields as a scene would. Art and sound are missing, so each is a blank object
/// or a named blank clip.
/// </summary>
public static class Build
{
    /// <summary>
    /// Each constant is used both as a layer index and, shifted, as a mask bit; for example
    /// GroundLayer 10 becomes mask 1 &lt;&lt; 10 = 1024.
    /// </summary>
    public const int PlayerLayer = 8, EnemyLayer = 9, GroundLayer = 10, OneWayLayer = 11, LadderLayer = 12;
    public const int EnemyShotLayer = 13, PlayerShotLayer = 14, DamageLayer = 15;

    /// <summary>The sound effects mixer group; the options turn its SfxVolume to -80 dB.</summary>
    public static readonly AudioMixerGroup Sfx = new AudioMixerGroup { name = "SFX", audioMixer = new AudioMixer { name = "Mixer" } };

    /// <summary>The project's layer collision matrix: shots pass their own side.</summary>
    public static void ProjectSettings()
    {
        // Each call stops collisions between one pair of layers: enemy shots pass enemies, player
        // shots pass the player, shots of the same side pass each other, and enemy shots pass
        // player shots. Level calls this for every level, and repeated calls set the same state.
        Physics2D.IgnoreLayerCollision(EnemyShotLayer, EnemyLayer);
        Physics2D.IgnoreLayerCollision(PlayerShotLayer, PlayerLayer);
        Physics2D.IgnoreLayerCollision(EnemyShotLayer, EnemyShotLayer);
        Physics2D.IgnoreLayerCollision(PlayerShotLayer, PlayerShotLayer);
        Physics2D.IgnoreLayerCollision(EnemyShotLayer, PlayerShotLayer);
    }

    /// <summary>
    /// The parent is set with worldPositionStays false and localPosition is written afterwards, so
    /// (x, y) is relative to the parent, or is a world position when there is no parent; z is
    /// always reset to 0.
    /// </summary>
    public static GameObject Obj(string name, float x = 0f, float y = 0f, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// offsetY moves the box centre up from the object's origin; Body passes h / 2, so a 1.6 high
    /// box spans 0 to 1.6 and its bottom sits at the feet.
    /// </summary>
    public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger, float offsetY = 0f)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.offset = new Vector2(0f, offsetY);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>A solid box centred at (x, y), on the ground layer and tagged Environment.</summary>
    public static GameObject Solid(string name, float x, float y, float w, float h, int layer = GroundLayer)
    {
        // The layer decides how character motors treat the box: the ground layer counts as an
        // obstacle and OneWayLayer as a one-way platform, because those are the two masks Body
        // sets.
        GameObject go = Obj(name, x, y);
        go.layer = layer;
        go.tag = "Environment";
        Box(go, w, h, false);
        return go;
    }

    /// <summary>A trigger volume centred at (x, y).</summary>
    public static GameObject Zone(string name, float x, float y, float w, float h, GameObject parent = null)
    {
        GameObject go = Obj(name, x, y, parent);
        Box(go, w, h, true);
        return go;
    }

    /// <summary>
    /// Both clip helpers return objects that carry only a name and no data.
    /// </summary>
    public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    public static AnimationClip Anim(string name) { return new AnimationClip { name = name }; }

    /// <summary>A blank art child: an Animator and a SpriteRenderer.</summary>
    public static Animator Art(GameObject parent, string name, float y = 0f)
    {
        // The art child sits at (0, y) under the parent; only the Animator is returned, and the
        // SpriteRenderer is reached through its gameObject.
        GameObject art = Obj(name, 0f, y, parent);
        art.AddComponent<SpriteRenderer>();
        return art.AddComponent<Animator>();
    }

    /// <summary>Gives every unset AudioClip field (and empty clip array) a named blank clip.</summary>
    public static T Clips<T>(T component, int arrayLength = 3) where T : Component
    {
        // Reflection walks the public instance fields of the runtime type, so fields of base
        // classes are included, while properties and non-public fields are not. A field that
        // already holds a clip is left alone. A null array field receives arrayLength clips named
        // after the field plus an index, for example walk0, walk1 and walk2 with the default of 3.
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.FieldType == typeof(AudioClip) && (AudioClip)f.GetValue(component) == null)
                f.SetValue(component, Clip(f.Name));
            else if (f.FieldType == typeof(AudioClip[]) && f.GetValue(component) == null)
            {
                var clips = new AudioClip[arrayLength];
                for (int i = 0; i < clips.Length; i++) clips[i] = Clip(f.Name + i);
                f.SetValue(component, clips);
            }
        }
        return component;
    }

    /// <summary>
    /// Effect sources output to the shared Sfx group so the options volume reaches them; the music
    /// source passes false and keeps its default output.
    /// </summary>
    public static AudioSource Source(GameObject go, bool sfx = true)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        if (sfx) source.outputAudioMixerGroup = Sfx;
        return source;
    }

    public static T Prefab<T>(T obj) where T : Object { return Host.Prefab(obj); }

    /// <summary>Sound, music and the HUD group that every scene has.</summary>
    public static HudGroupObj Managers()
    {
        // Only the sound manager's fields are filled by Clips; the music and HUD clips are set by
        // hand below.
        GameObject sound = Obj("SoundManager");
        Source(sound);
        Clips(sound.AddComponent<SoundManager>());

        GameObject music = Obj("MusicManager");
        Source(music, false);
        MusicManager musicManager = music.AddComponent<MusicManager>();
        musicManager.musicClips = new AudioClip[8];
        // Clip i is named after MUSIC_TRACK value i, so each array index matches the enum value of
        // the same number.
        for (int i = 0; i < 8; i++) musicManager.musicClips[i] = Clip("music_" + (MusicManager.MUSIC_TRACK)i);

        GameObject hud = Obj("HudGroup");
        Source(hud);
        HudGroupObj hudGroup = hud.AddComponent<HudGroupObj>();
        hudGroup.audioClips = new[] { Clip("uiButtonSelect") };
        return hudGroup;
    }

    public static EventSystem Events(GameObject firstSelected)
    {
        EventSystem events = Obj("EventSystem").AddComponent<EventSystem>();
        events.firstSelectedGameObject = firstSelected;
        return events;
    }

    /// <summary>A UI button with its MenuButton; click runs onClick then the button's sound.</summary>
    public static Button Button(string name, GameObject parent, UnityAction onClick, bool backButton = false)
    {
        // Listeners run in the order they are added, so onClick, when given, runs before the
        // MenuButton handler, which is BackClicked for back buttons and ButtonClicked otherwise.
        GameObject go = Obj(name, 0f, 0f, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        MenuButton menuButton = go.AddComponent<MenuButton>();
        menuButton.isBackButton = backButton;
        if (onClick != null) button.onClick.AddListener(onClick);
        if (backButton) button.onClick.AddListener(menuButton.BackClicked);
        else button.onClick.AddListener(menuButton.ButtonClicked);
        return button;
    }

    /// <summary>A button that loads a scene through LoadSceneButton.</summary>
    public static Button SceneButton(string name, GameObject parent, string sceneName, int levelIndex = -1, bool backButton = false)
    {
        // The button gets no action of its own, so the MenuButton handler is registered first and
        // the scene load added below runs after it.
        Button button = Button(name, parent, null, backButton);
        LoadSceneButton loader = button.gameObject.AddComponent<LoadSceneButton>();
        loader.sceneName = sceneName;
        button.GetComponent<MenuButton>().levelIndex = levelIndex;
        // The lambda reads loader.sceneName at click time, so a later change to that field changes
        // which scene loads.
        button.onClick.AddListener(() => loader.LoadScene(loader.sceneName));
        return button;
    }

    public static TextMeshProUGUI UIText(string name, GameObject parent)
    {
        return Obj(name, 0f, 0f, parent).AddComponent<TextMeshProUGUI>();
    }

    /// <summary>A character body on the player or enemy layer: box collider, body and motor.</summary>
    public static CharacterMotor Body(GameObject go, float w, float h, bool trigger)
    {
        // The trigger flag passes through: the player's box is solid, while enemies pass true.
        // Ladder, damage and shot layers are not put in either motor mask.
        Box(go, w, h, trigger, h / 2f);
        go.AddComponent<CharacterBody2D>().size = new Vector2(w, h);
        CharacterMotor motor = go.AddComponent<CharacterMotor>();
        motor.layerMaskSettings.profile.obstacles = 1 << GroundLayer;
        motor.layerMaskSettings.profile.oneWayPlatforms = 1 << OneWayLayer;
        return motor;
    }

    /// <summary>The player's common fields, as its prefab sets them.</summary>
    public static T Player<T>(string name, float x, float y) where T : PlayerBase, new()
    {
        GameObject go = Obj(name, x, y);
        go.tag = PlayerBase.playerTag;
        go.layer = PlayerLayer;
        // A 0.8 by 1.6 solid body whose box starts at the feet.
        Body(go, 0.8f, 1.6f, false);
        T player = go.AddComponent<T>();
        player.playerArt = Art(go, name + "Art");
        player.climbAnim = Anim("climb");
        player.walkingSound = Clip("walking");
        player.climbingSound = Clip("climbing");
        player.audioSourceClimb = Source(go);
        player.audioSourceClimb.clip = player.walkingSound;
        // This gives 512 | 32768 = 33280, meaning enemies and damage zones hurt the player.
        player.damagePlayerMask = (1 << EnemyLayer) | (1 << DamageLayer);
        player.ladderMask = 1 << LadderLayer;
        return player;
    }

    public static LondonPlayer London(float x, float y)
    {
        LondonPlayer london = Player<LondonPlayer>("London", x, y);
        london.musicTrack = MusicManager.MUSIC_TRACK.LONDON;
        GameObject go = london.gameObject;
        // sadArt and playerArt are the same Animator; happyArt is a second art child.
        london.sadArt = london.playerArt;
        london.happyArt = Art(go, "LondonHappyArt");
        london.shieldObj = Obj("Shield", 0f, 0.8f, go);
        london.goodBubble = Obj("GoodBubble", 0f, 2f, go).AddComponent<AffirmationBubble>();
        london.swingMeter = Obj("SwingMeter", 0f, 2.2f, go).AddComponent<SwingMeter>();

        // The letter is built as a separate root object, not a child of London, and then handed to
        // Prefab.
        LetterShot letter = Obj("Letter").AddComponent<LetterShot>();
        letter.gameObject.layer = PlayerShotLayer;
        Box(letter.gameObject, 0.3f, 0.3f, true);
        letter.initialSpeed = 9f;
        letter.gravityMod = 1f;
        letter.lifetime = 2f;
        letter.letterArt = new[] { Obj("LetterA", 0f, 0f, letter.gameObject), Obj("LetterB", 0f, 0f, letter.gameObject), Obj("LetterC", 0f, 0f, letter.gameObject) };
        london.londonShotPrefab = Prefab(letter);
        return london;
    }

    /// <summary>What every level has besides its own objects: managers, camera, HUD, level manager and the end-of-level story.</summary>
    public class LevelKit
    {
        public LevelManager levelManager;
        public HudGroupObj hud;
        public CameraFollow cameraFollow;
        public CharacterWrapUp wrapUp;
        public ItemHUD itemHud;
    }

    /// <summary>
    /// Order matters here: the collision matrix comes first, Managers supplies the HUD object that
    /// the bars are parented to, and the camera starts at the player's current position.
    /// </summary>
    public static LevelKit Level(PlayerBase player, string endTerm, bool endGame = false)
    {
        ProjectSettings();
        var kit = new LevelKit();
        kit.hud = Managers();

        GameObject cam = Obj("Main Camera", player.transform.position.x, player.transform.position.y);
        // Obj forces z to 0, so the camera is moved back to -10 afterwards. The follow bounds of
        // ±1000 leave it effectively unclamped.
        cam.transform.position = new Vector3(cam.transform.position.x, cam.transform.position.y, -10f);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        kit.cameraFollow = cam.AddComponent<CameraFollow>();
        kit.cameraFollow.followTarget = player.gameObject;
        kit.cameraFollow.offset = new Vector3(0f, 1f, 0f);
        kit.cameraFollow.min = new Vector3(-1000f, -1000f, 0f);
        kit.cameraFollow.max = new Vector3(1000f, 1000f, 0f);

        GameObject hud = kit.hud.gameObject;
        HealthBar health = Obj("HealthBar", 0f, 0f, hud).AddComponent<HealthBar>();
        health.frontBar = Obj("HealthFront", 0f, 0f, health.gameObject);
        health.healthFaces = new[] { Obj("FaceSad", 0f, 0f, health.gameObject), Obj("FaceOk", 0f, 0f, health.gameObject), Obj("FaceHappy", 0f, 0f, health.gameObject) };
        // The super sad face starts inactive, unlike the other three faces.
        health.superSadFace = Obj("FaceSuperSad", 0f, 0f, health.gameObject, false);

        PowerMeter power = Obj("PowerMeter", 0f, -0.5f, hud).AddComponent<PowerMeter>();
        power.frontBar = Obj("PowerFront", 0f, 0f, power.gameObject);
        power.frontBar.AddComponent<SpriteRenderer>();

        CollectibleCountHUD count = Obj("CollectibleCount", 0f, -1f, hud).AddComponent<CollectibleCountHUD>();
        count.iconPrefab = Obj("IconOn", 0f, 0f, count.gameObject).AddComponent<SpriteRenderer>();
        count.iconPrefabOff = Obj("IconOff", 0f, 0f, count.gameObject).AddComponent<SpriteRenderer>();

        kit.itemHud = Obj("ItemHUD", 0f, -1.5f, hud).AddComponent<ItemHUD>();
        kit.itemHud.greenKeyObj = Obj("GreenKeyIcon", 0f, 0f, kit.itemHud.gameObject, false);

        kit.levelManager = Obj("LevelManager").AddComponent<LevelManager>();
        GameObject pauseMenu = Obj("PauseMenu");
        // Resume is a back button, so ResumeGame runs before BackClicked. It is also the
        // EventSystem's first selection.
        Button resume = Button("Resume", pauseMenu, kit.levelManager.ResumeGame, true);
        kit.levelManager.pauseMenu = pauseMenu;
        Events(resume.gameObject);

        // The wrap-up object and both of its fades start inactive. endTerm becomes the key of the
        // end text.
        GameObject wrapObj = Obj("WrapUp", 0f, 0f, null, false);
        Source(wrapObj);
        kit.wrapUp = wrapObj.AddComponent<CharacterWrapUp>();
        kit.wrapUp.endTextLoc = new I2.Loc.LocalizedString(endTerm);
        kit.wrapUp.endGame = endGame;
        kit.wrapUp.textObj = UIText("WrapUpText", wrapObj);
        kit.wrapUp.nextArrow = Obj("NextArrow", 0f, 0f, wrapObj);
        kit.wrapUp.fadeInUI = Fade("FadeIn", wrapObj, true);
        kit.wrapUp.fadeOutUI = Fade("FadeOut", wrapObj, false);
        kit.levelManager.characterWrapUp = kit.wrapUp;
        return kit;
    }

    /// <summary>
    /// The fade object starts inactive and holds both the FadeUI and the Image it is given. The
    /// flag is true for the fade-in copy and false for the fade-out copy.
    /// </summary>
    static GameObject Fade(string name, GameObject parent, bool fadeIn)
    {
        GameObject go = Obj(name, 0f, 0f, parent, false);
        FadeUI fade = go.AddComponent<FadeUI>();
        fade.fadeImage = go.AddComponent<Image>();
        fade.fadeIn = fadeIn;
        return go;
    }

    /// <summary>A checkpoint trigger; its name is what the save keeps.</summary>
    public static Checkpoint Checkpoint(string name, float x, float y)
    {
        // The 1 by 2 zone is centred at y + 1, so it spans y to y + 2, standing on ground whose
        // top is at y.
        return Zone(name, x, y + 1f, 1f, 2f).AddComponent<Checkpoint>();
    }

    public static CollectibleObj Collectible(string name, float x, float y, HudGroupObj hud)
    {
        // The object is added to the hud's saveObjList, so hud must be the one returned by
        // Managers through Level, and the list keeps the order in which collectibles are created.
        GameObject go = Zone(name, x, y, 0.5f, 0.5f);
        go.tag = CollectibleObj.collectibleTag;
        hud.saveObjList.Add(go);
        return go.AddComponent<CollectibleObj>();
    }
}
