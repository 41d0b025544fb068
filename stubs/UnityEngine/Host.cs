// Stand-in for the Unity engine's player loop and scene loading: the part of the engine that a
// host program (the example, or a test) drives. Not the engine's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Host
    {
        /// <summary>Seconds per frame before Time.timeScale: 60 frames a second.</summary>
        public static float frameStep = 1f / 60f;

        /// <summary>Keys the host holds down this frame; Input and Rewired read them.</summary>
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> callbacks = new Dictionary<string, MethodInfo>();
        static bool building;
        static string pendingScene;
        internal static int sceneIndex = -1;

        /// <summary>Adds a scene in build order; build makes its objects with their fields set.</summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>Forgets every scene, object and held key, for a fresh start.</summary>
        public static void Reset()
        {
            UnloadAll();
            scenes.Clear();
            keysHeld.Clear();
            Input.BeginFrame();
            Input.BeginFrame();
            pendingScene = null;
            sceneIndex = -1;
            Time.timeScale = 1f;
        }

        internal static int SceneIndex(string name)
        {
            for (int i = 0; i < scenes.Count; i++)
                if (scenes[i].Key == name) return i;
            return -1;
        }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < scenes.Count ? scenes[index].Key : "";
        }

        /// <summary>Loads a scene at once (the host's start); SceneManager.LoadScene waits for the frame's end.</summary>
        public static void LoadScene(string name)
        {
            int index = SceneIndex(name);
            if (index < 0)
            {
                Debug.LogError("LoadScene: the host has no scene named " + name);
                return;
            }
            UnloadAll();
            sceneIndex = index;
            building = true;
            try { scenes[index].Value(); }
            finally { building = false; }
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy) AwakeObject(go);
            // As in the engine, nothing in the new scene can be clicked before its Start has run.
            StartPending();
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        static void UnloadAll()
        {
            foreach (GameObject go in objects) MarkDestroyed(go);
            objects.Clear();
            destroys.Clear();
            Physics2D.ClearContacts();
        }

        /// <summary>Marks a prefab: it is kept out of the scene, and Instantiate copies it.</summary>
        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? ((Component)(Object)obj).gameObject;
            RemoveTree(go);
            return obj;
        }

        static void RemoveTree(GameObject go)
        {
            objects.Remove(go);
            go.isAsset = true;
            foreach (Transform child in go.transform.children) RemoveTree(child.gameObject);
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void RegisterTree(GameObject go)
        {
            objects.Add(go);
            foreach (Transform child in go.transform.children) RegisterTree(child.gameObject);
        }

        internal static IEnumerable<GameObject> Live()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed) yield return go;
        }

        internal static void Activated(GameObject go)
        {
            if (building || go.isAsset || !go.activeInHierarchy) return;
            AwakeObject(go);
        }

        internal static void Added(Component c)
        {
            if (!building && !c.gameObject.isAsset && c.gameObject.activeInHierarchy)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
        }

        static void AwakeObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken || c.destroyed) continue;
                c.awoken = true;
                Call(c, "Awake");
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) AwakeObject(child.gameObject);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed) return;
            destroys.Add(new KeyValuePair<Object, float>(obj, delay));
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component c && !(c is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            Transform parent = go.transform.parent;
            if (!(parent is null)) parent.children.Remove(go.transform);
            MarkDestroyed(go);
            objects.RemoveAll(o => o.destroyed);
        }

        /// <summary>
        /// One frame: Start for components not yet started, the physics step, Update, LateUpdate, then
        /// the destroys that are due and a pending SceneManager.LoadScene.
        /// </summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            Input.BeginFrame();
            Time.deltaTime = frameStep * Time.timeScale;
            StartPending();
            Physics2D.Step();
            foreach (Behaviour b in Running(true))
                if (!b.destroyed && b.isActiveAndEnabled) Call(b, "Update");
            foreach (Behaviour b in Running(true))
                if (!b.destroyed && b.isActiveAndEnabled) Call(b, "LateUpdate");

            for (int i = 0; i < destroys.Count; i++)
            {
                float left = destroys[i].Value - Time.deltaTime;
                destroys[i] = new KeyValuePair<Object, float>(destroys[i].Key, left);
            }
            foreach (var due in destroys.FindAll(d => d.Value <= 0f)) DestroyNow(due.Key);
            destroys.RemoveAll(d => d.Value <= 0f || d.Key.destroyed);

            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        static void StartPending()
        {
            foreach (Behaviour b in Running(false))
            {
                if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
                b.started = true;
                Call(b, "Start");
            }
        }

        static List<Behaviour> Running(bool startedOnly)
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && b.awoken && (!startedOnly || b.started)) list.Add(b);
            }
            return list;
        }

        /// <summary>
        /// Sends a message to every component of the object that declares the method, as the
        /// engine sends collision and trigger messages (disabled components receive them too).
        /// </summary>
        public static void Send(GameObject go, string method, object arg)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Call(c, method, arg);
        }

        /// <summary>
        /// Calls a callback found by name on the most-derived type that declares it, private or
        /// public. An exception is logged, as the engine does, and the frame goes on.
        /// </summary>
        internal static void Call(Component c, string method, params object[] args)
        {
            MethodInfo m = FindCallback(c.GetType(), method, args.Length);
            if (m == null) return;
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        static MethodInfo FindCallback(Type type, string method, int argCount)
        {
            string key = type.FullName + "." + method + "/" + argCount;
            if (callbacks.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == method && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            callbacks[key] = found;
            return found;
        }
    }
}
