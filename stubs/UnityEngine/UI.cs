// Stand-in for the Unity engine, written from what the game's scripts call: uGUI's Text,
// Image and Button, and the events that a button invokes. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        internal readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // A copied button keeps the listeners it had and gets its own list.
        internal override void Made()
        {
            var copy = new ButtonClickedEvent();
            copy.listeners.AddRange(onClick.listeners);
            onClick = copy;
        }
    }
}
