// Stand-in for the Unity engine's UI: Image, Button with its onClick event, UnityEvent and the
// EventSystem's selected object. Written from the game's calls; not the engine's code.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        public GameObject firstSelectedGameObject;
        GameObject selected;

        public GameObject currentSelectedGameObject { get { return selected; } }

        /// <summary>
        /// Only stores the selection; Unity's EventSystem also sends deselect and select events to
        /// the old and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selection) { selected = selection; }

        void Awake()
        {
            current = this;
            selected = firstSelectedGameObject;
        }
    }
}
