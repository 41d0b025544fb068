// Stand-in for the rest of the Unity engine API the game calls: Time, Debug, Application,
// JsonUtility, Resources, Input, SceneManager, Camera, audio, Animator, renderers and attributes.
// Written from the game's calls; not the engine's code. There is no sound device or screen: a
// started clip is written to the log, so a run shows what would be heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(Convert.ToString(message), LogType.Log); }
        public static void LogError(object message) { Write(Convert.ToString(message), LogType.Error); }

        public static void LogException(Exception e)
        {
            string where = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            Write(e.GetType().Name + ": " + e.Message + " " + where, LogType.Exception);
        }

        /// <summary>Pauses the editor in the engine; here it is only logged.</summary>
        public static void Break() { Write("Debug.Break", LogType.Log); }

        static void Write(string text, LogType type)
        {
            if (Application.logToConsole) Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            if (Application.logMessageReceived != null) Application.logMessageReceived(text, "", type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static LogCallback logMessageReceived;

        /// <summary>Stand-in switch: whether Debug output goes to standard output.</summary>
        public static bool logToConsole = true;

        static string dataPath;

        /// <summary>The save folder; the host or a test may set it (stand-in setter).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "platformer-save");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }
    }

    /// <summary>Public fields to and from JSON, handed on to System.Text.Json.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// With IncludeFields, System.Text.Json also handles public properties and skips private
        /// [SerializeField] fields, unlike Unity's JsonUtility, which handles serialized fields
        /// only, private [SerializeField] ones included.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }

        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }

    /// <summary>Loads assets from files under one Resources folder, by path without extension.</summary>
    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.GetDirectoryName(Path.Combine(root, path));
            if (!Directory.Exists(dir)) return null;
            if (Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Length == 0) return null;
            // Only audio clips come back: a load as Object also yields an AudioClip and any other
            // type gives null, while Unity returns the stored asset as its own type.
            if (typeof(T) == typeof(AudioClip) || typeof(T) == typeof(Object))
                return new AudioClip { name = Path.GetFileName(path) } as T;
            return null;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift,
        Mouse0, Mouse1, JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3
    }

    /// <summary>
    /// Keys held by the host, read per frame. One table maps the names the game reads to keys.
    /// </summary>
    public static class Input
    {
        static HashSet<KeyCode> now = new HashSet<KeyCode>();
        static HashSet<KeyCode> last = new HashSet<KeyCode>();

        public static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>
        {
            { "Jump", new[] { KeyCode.Space, KeyCode.Z, KeyCode.JoystickButton0 } },
            { "Interact", new[] { KeyCode.X, KeyCode.JoystickButton2 } },
            { "Action", new[] { KeyCode.X, KeyCode.JoystickButton2 } },
            { "Pause", new[] { KeyCode.P, KeyCode.JoystickButton3 } },
            { "Cancel", new[] { KeyCode.Escape, KeyCode.JoystickButton1 } },
            { "BackButton", new[] { KeyCode.Backspace } },
        };

        /// <summary>Axis name to its (negative key, positive key).</summary>
        public static readonly Dictionary<string, KeyCode[]> axes = new Dictionary<string, KeyCode[]>
        {
            { "Horizontal", new[] { KeyCode.LeftArrow, KeyCode.RightArrow } },
            { "Vertical", new[] { KeyCode.DownArrow, KeyCode.UpArrow } },
        };

        internal static void BeginFrame()
        {
            last = now;
            now = new HashSet<KeyCode>(Host.keysHeld);
        }

        public static bool GetKey(KeyCode key) { return now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !last.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && last.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

        public static bool GetButton(string name) { return Any(name, GetKey); }
        public static bool GetButtonDown(string name) { return Any(name, GetKeyDown); }
        public static bool GetButtonUp(string name) { return Any(name, GetKeyUp); }

        public static float GetAxis(string name)
        {
            KeyCode[] keys;
            if (!axes.TryGetValue(name, out keys)) throw new ArgumentException("Input: no axis named " + name + " in the name table");
            // The value jumps straight to -1, 0 or 1, like Unity's GetAxisRaw, whereas Unity's
            // GetAxis eases toward it.
            return (GetKey(keys[1]) ? 1f : 0f) - (GetKey(keys[0]) ? 1f : 0f);
        }

        static bool Any(string name, Func<KeyCode, bool> test)
        {
            KeyCode[] keys;
            if (!buttons.TryGetValue(name, out keys)) throw new ArgumentException("Input: no button named " + name + " in the name table");
            foreach (KeyCode k in keys)
                if (test(k)) return true;
            return false;
        }

        /// <summary>The characters typed this frame.</summary>
        public static string inputString
        {
            get
            {
                string s = "";
                foreach (KeyCode k in now)
                {
                    if (last.Contains(k)) continue;
                    if (k >= KeyCode.A && k <= KeyCode.Z) s += (char)('a' + (k - KeyCode.A));
                    else if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) s += (char)('0' + (k - KeyCode.Alpha0));
                    else if (k == KeyCode.Space) s += " ";
                    else if (k == KeyCode.Return) s += "\n";
                    else if (k == KeyCode.Backspace) s += "\b";
                }
                return s;
            }
        }
    }

    public class SerializeField : Attribute { }

    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public enum Space { World, Self }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        /// <summary>Orthographic: (0,0) is the bottom left of the view, (1,1) the top right; z is the depth in front.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // Uses only the camera's position, not its rotation or a perspective projection, both
            // of which Unity takes into account.
            return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AnimationClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        bool playing;

        /// <summary>
        /// Stays true after Play until Stop or Pause, as no clip has a length here; in Unity it
        /// turns false when the clip ends.
        /// </summary>
        public bool isPlaying { get { return playing && isActiveAndEnabled; } }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) return;
            playing = true;
            Heard(clip, volume);
        }

        public void Stop() { playing = false; }
        public void Pause() { playing = false; }

        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot == null || !isActiveAndEnabled) return;
            Heard(oneShot, volume * volumeScale);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip != null) Debug.Log("[sound] " + clip.name + " at " + position);
        }

        void Heard(AudioClip played, float vol)
        {
            if (outputAudioMixerGroup != null && outputAudioMixerGroup.audioMixer.Muted()) return;
            Debug.Log("[sound] " + played.name + " (" + name + (pitch != 1f ? ", pitch " + pitch.ToString("F2") : "") + ")");
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, float> floatParams;
        Dictionary<string, bool> boolParams;
        float stateTime;

        /// <summary>Stand-in: the clip the state machine is playing.</summary>
        public AnimationClip currentClip;
        public float speed = 1f;

        Dictionary<string, float> F { get { return floatParams ?? (floatParams = new Dictionary<string, float>(floats)); } }
        Dictionary<string, bool> B { get { return boolParams ?? (boolParams = new Dictionary<string, bool>(bools)); } }

        public void SetBool(string name, bool value)
        {
            bool old;
            if (!B.TryGetValue(name, out old) || old != value) stateTime = 0f;
            // An unknown name is simply added; Unity warns that the parameter does not exist.
            B[name] = value;
        }

        public bool GetBool(string name) { bool v; return B.TryGetValue(name, out v) && v; }

        public void SetFloat(string name, float value)
        {
            float old;
            if (!F.TryGetValue(name, out old) || old != value) stateTime = 0f;
            F[name] = value;
        }

        public float GetFloat(string name) { float v; return F.TryGetValue(name, out v) ? v : 0f; }

        /// <summary>normalizedTime counts the seconds played since a parameter last changed, as if each clip lasted one second.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo(stateTime, currentClip == null ? "" : currentClip.name);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer)
        {
            // With no clip set, a clip named after the object is made and kept; Unity returns an
            // empty array when no clip plays.
            if (currentClip == null) currentClip = new AnimationClip { name = name };
            return new[] { new AnimatorClipInfo(currentClip) };
        }

        void Update() { stateTime += Time.deltaTime * speed; }

        internal override void OnCloned()
        {
            floatParams = new Dictionary<string, float>(F);
            boolParams = new Dictionary<string, bool>(B);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName;

        public AnimatorStateInfo(float time, string name) { normalizedTime = time; stateName = name; }

        public float normalizedTime { get; }

        /// <summary>
        /// Matches the current clip's name, not a state name; Unity matches the state's name or its
        /// layer-qualified path.
        /// </summary>
        public bool IsName(string name) { return stateName == name; }
    }

    public struct AnimatorClipInfo
    {
        public AnimatorClipInfo(AnimationClip clip) { this.clip = clip; }

        public AnimationClip clip { get; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public string sortingLayerName = "Default";
    }

    public class ParticleSystem : Component
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame; every object of the old scene goes.</summary>
        public static void LoadScene(string sceneName) { Host.RequestScene(sceneName); }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.SceneName(Host.sceneIndex), buildIndex = Host.sceneIndex };
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored and true is returned; Unity returns false for a parameter that is not
        /// exposed.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }

        /// <summary>
        /// False until SetFloat has stored the name, where Unity reads an exposed parameter's value
        /// even if it was never set.
        /// </summary>
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }

        /// <summary>An exposed volume at -80 dB silences what plays through the mixer.</summary>
        internal bool Muted()
        {
            foreach (float v in values.Values)
                if (v <= -80f) return true;
            return false;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}

namespace UnityEngine.Tilemaps
{
    public class Tilemap : Behaviour
    {
    }
}
