// Stand-in for the Unity engine: UnityEvent, the UI components the game reads (Text, Image,
// Toggle, Button, ScrollRect), the EventSystem that delivers the host's clicks, and scene loading.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> _calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { _calls.Add(call); }
        public void RemoveListener(UnityAction call) { _calls.Remove(call); }
        public void Invoke() { foreach (var c in _calls.ToArray()) c(); }
        internal override UnityEventBase Copy() { var e = (UnityEvent)MemberwiseClone(); e._calls = new List<UnityAction>(_calls); return e; }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { _calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { _calls.Remove(call); }
        public void Invoke(T0 arg0) { foreach (var c in _calls.ToArray()) c(arg0); }
        internal override UnityEventBase Copy() { var e = (UnityEvent<T0>)MemberwiseClone(); e._calls = new List<UnityAction<T0>>(_calls); return e; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public void SetNativeSize()
        {
            var rt = transform as RectTransform;
            if (sprite != null && rt != null) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Selectable : Behaviour { }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour
    {
        public Vector2 normalizedPosition;
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.UI;

    public class EventSystem : Behaviour
    {
        static readonly Queue<Selectable> clicks = new Queue<Selectable>();
        static int _clickFrame = -1;

        public static EventSystem current
        {
            get
            {
                foreach (var go in Engine.Objects())
                    if (go.activeInHierarchy)
                    {
                        var es = go.GetComponent<EventSystem>();
                        if (es != null && es.enabled) return es;
                    }
                return null;
            }
        }

        /// <summary>
        /// True only during the frame in which a queued click was delivered, wherever the pointer
        /// is; Unity instead reports whether the pointer is over an object hit by the event
        /// system's raycasts.
        /// </summary>
        public bool IsPointerOverGameObject() { return _clickFrame == Time.frameCount; }

        /// <summary>The host's click on a UI element, delivered on the next frame.</summary>
        public static void Click(Selectable target) { clicks.Enqueue(target); }

        internal static void DeliverClicks()
        {
            while (clicks.Count > 0)
            {
                var s = clicks.Dequeue();
                _clickFrame = Time.frameCount;
                try
                {
                    // Invokes onClick or flips the toggle with no check that the target is active
                    // or interactable, both of which Unity's Button and Toggle check before they
                    // respond to a click.
                    if (s is Button) ((Button)s).onClick.Invoke();
                    else if (s is Toggle) ((Toggle)s).isOn = !((Toggle)s).isOn;
                }
                catch (System.Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + s.name + ")"); }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Unloads the current scene (all but DontDestroyOnLoad objects); the host then
        /// builds the named one.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.UnloadScene();
            Input.Reset();
        }
    }
}
