// Part of the plain stand-in of the Unity engine (not Unity's code): Canvas, UI components, UnityEvent,
// the EventSystem's pointer handlers, RectTransformUtility and GUILayout.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent {
        [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }
}

namespace UnityEngine.EventSystems {
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    /// <summary>The enabled EventSystem is current; the host's pointer calls are Player.PointerDown/PointerUp/Click.</summary>
    public class EventSystem : MonoBehaviour {
        public static EventSystem current { get; set; }

        /// <summary>True while the object the host last pointed at is active under a Canvas (a UI object).</summary>
        public bool IsPointerOverGameObject() {
            for (Transform t = Player.pointed != null && Player.pointed.activeInHierarchy ? Player.pointed.transform : null; t != null; t = t.parentT)
                if (t.go.Get(typeof(Canvas)) != null) return true;
            return false;
        }
        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }
    }
}

namespace UnityEngine.UI {
    public class Graphic : MonoBehaviour {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class Text : Graphic {
        public string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour {
        public bool interactable { get; set; } = true;
        /// <summary>The Image on the same object.</summary>
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable, IPointerClickHandler {
        public UnityEvent onClick { get; } = new UnityEvent();

        public virtual void OnPointerClick(PointerEventData eventData) {
            if (isOn && interactable) onClick.Invoke();
        }
    }

    public class CanvasScaler : MonoBehaviour { }
}

namespace UnityEngine {
    public sealed class Canvas : Behaviour {
        public Camera worldCamera { get; set; }
    }

    public static class RectTransformUtility {
        /// <summary>As for a canvas covering the screen at scale 1: the screen centre is the root canvas' origin.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            Transform root = rect;
            for (Transform t = rect; t != null; t = t.parentT) if (t.go.Get(typeof(Canvas)) != null) root = t;
            localPoint = rect.InverseTransformPoint(root.TransformPoint(new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f)));
            return true;
        }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout {
        internal static readonly List<string> pending = new List<string>();
        internal static List<string> armed;

        /// <summary>True once for a label given to Player.GuiButton, during the next OnGUI pass.</summary>
        public static bool Button(string text, params GUILayoutOption[] options) { return armed != null && armed.Remove(text); }
    }
}
