// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Written from the way the game's scripts call them; it is not the
// engine's code. A destroyed object compares equal to null, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, position, rotation);
        }

        public static void Destroy(Object obj) { Host.Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { Host.Destroy(obj, t); }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T));
        }

        /// <summary>Returns an array of the asked type, so "as AudioSource[]" works.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Host.Live())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeField = true;
        internal bool isAsset;
        Transform trans;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            trans = new Transform();
            trans.go = this;
            components.Add(trans);
            if (register) Host.Register(this);
        }

        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeField; } }

        public bool activeInHierarchy
        {
            get { return activeField && !destroyed && (trans.parent is null || trans.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeField == value) return;
            activeField = value;
            // Only turning an object on reaches the host here; turning it off calls nothing, while
            // Unity sends OnDisable to its enabled behaviours.
            if (value) Host.Activated(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.go = this;
            components.Add(c);
            Host.Added(c);
            return c;
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public static GameObject Find(string name)
        {
            // A name is matched whole, so a name with a slash finds only an object named exactly
            // that, while Unity reads a slash as a path through the hierarchy.
            foreach (GameObject go in Host.Live())
                if (go.activeInHierarchy && go.name == name) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined just gives an empty array here, while Unity throws for a
            // tag missing from the project's tag list.
            var found = new List<GameObject>();
            foreach (GameObject go in Host.Live())
                if (go.activeInHierarchy && go.tag == tag) found.Add(go);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public bool CompareTag(string tag) { return go.CompareTag(tag); }

        /// <summary>Called on the copy made by Instantiate, so a copy owns its own inner state.</summary>
        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain property: setting it calls no OnEnable or OnDisable, as setting enabled does in
        /// Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled { get { return enabled && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    /// <summary>
    /// Position, z rotation and scale, local to the parent. A child's world position follows its
    /// parent's position, z rotation and scale.
    /// </summary>
    public class Transform : Component
    {
        Vector3 localPos;
        /// <summary>
        /// One z angle is the whole rotation, so every euler getter gives zero x and y, and setters
        /// read only z, unlike Unity's full 3D Transform.
        /// </summary>
        float localRotZ;
        Vector3 localScl = Vector3.one;
        Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        /// <summary>
        /// Nothing stops a transform from being given itself or one of its own children as parent,
        /// which Unity refuses; such a loop would make position, lossyScale and WorldRotZ recurse
        /// without end.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            float rot = WorldRotZ;
            Vector3 scale = lossyScale;
            if (!(parentT is null)) parentT.children.Remove(this);
            parentT = newParent;
            if (!(newParent is null)) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                localRotZ = rot - (newParent is null ? 0f : newParent.WorldRotZ);
                Vector3 ps = newParent is null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 lossyScale
        {
            get { return parentT is null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
        }

        internal float WorldRotZ { get { return localRotZ + (parentT is null ? 0f : parentT.WorldRotZ); } }

        public Vector3 position
        {
            get
            {
                if (parentT is null) return localPos;
                return parentT.position + Rotate(Vector3.Scale(parentT.lossyScale, localPos), parentT.WorldRotZ);
            }
            set
            {
                if (parentT is null) { localPos = value; return; }
                Vector3 d = Rotate(value - parentT.position, -parentT.WorldRotZ);
                Vector3 s = parentT.lossyScale;
                localPos = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        public Vector3 localEulerAngles
        {
            get { return new Vector3(0f, 0f, Norm(localRotZ)); }
            set { localRotZ = value.z; }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(0f, 0f, Norm(WorldRotZ)); }
            set { localRotZ = value.z - (parentT is null ? 0f : parentT.WorldRotZ); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0f, 0f, WorldRotZ); }
            set { eulerAngles = value.eulerAngles; }
        }

        static float Norm(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        static Vector3 Rotate(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        internal void CopyLocalFrom(Transform other)
        {
            localPos = other.localPos;
            localRotZ = other.localRotZ;
            localScl = other.localScl;
        }

        internal void AttachCopy(Transform newParent)
        {
            parentT = newParent;
            children = new List<Transform>();
            if (!(newParent is null)) newParent.children.Add(this);
        }
    }

    /// <summary>Instantiate: a deep copy of the hierarchy whose inner references point at the copies.</summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool placed, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (Object o in map.Values)
                if (o is Component c && !(c is Transform)) Remap(c, map);

            if (placed)
            {
                copy.transform.AttachCopy(parent);
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            else if (!(parent is null))
            {
                copy.transform.AttachCopy(parent);
            }
            else
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }

            Host.RegisterTree(copy);
            Host.Activated(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeField = source.activeField;
            copy.transform.CopyLocalFrom(source.transform);
            copy.transform.AttachCopy(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                // MemberwiseClone copies every field, private and unserialized ones too, and a
                // field that refers to any other class object is shared with the source unless
                // Remap or OnCloned replaces it. Unity's Instantiate copies only serialized fields
                // and leaves the rest at their defaults.
                var cc = (Component)c.ShallowCopy();
                cc.go = copy;
                cc.awoken = false;
                cc.started = false;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o)
                    {
                        if (map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    }
                    else if (v is Array arr)
                    {
                        var copyArr = (Array)arr.Clone();
                        for (int i = 0; i < copyArr.Length; i++)
                            if (copyArr.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) copyArr.SetValue(me, i);
                        f.SetValue(c, copyArr);
                    }
                    else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var copyList = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in list)
                            copyList.Add(e is Object eo && map.TryGetValue(eo, out Object me) ? me : e);
                        f.SetValue(c, copyList);
                    }
                }
            }
            c.OnCloned();
        }
    }
}
