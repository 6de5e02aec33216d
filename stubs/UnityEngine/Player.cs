// Part of the plain stand-in of the Unity engine (not Unity's code): MonoBehaviour messages, coroutines and
// the player loop the host steps (Player), with the host's input, physics-message and focus calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine {
    /// <summary>Unity messages (Awake, Start, Update, OnEnable, ...) are found by name, private ones included.</summary>
    public class MonoBehaviour : Behaviour {
        [NonSerialized] internal bool awoken, started, isOn, registered;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public Coroutine StartCoroutine(IEnumerator routine) {
            if (!go.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            if (c.Next()) Player.coroutines.Add(c);
            return c;
        }

        public static void print(object message) { Debug.Log(message); }

        internal void Send(string message, object arg = null, Type argType = null) {
            string key = GetType().FullName + "." + message;
            if (!methods.TryGetValue(key, out MethodInfo m)) {
                for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, argType == null ? Type.EmptyTypes : new[] { argType }, null);
                methods[key] = m;
            }
            try {
                m?.Invoke(this, argType == null ? null : new[] { arg });
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }

        // Brings the messages up to date with the object's state: Awake once when first active, OnEnable/OnDisable.
        internal void Sync() {
            if (destroyed || dying || go.dying || !go.scene) return;
            if (!registered) {
                registered = true;
                Player.behaviours.Add(this);
            }
            bool active = go.activeInHierarchy;
            if (active && !awoken) {
                awoken = true;
                Send("Awake");
                if (destroyed || dying) return;
                active = go.activeInHierarchy;
            }
            if ((active && enabled) != isOn) {
                isOn = !isOn;
                Send(isOn ? "OnEnable" : "OnDisable");
            }
            if (!go.activeInHierarchy) StopCoroutines();
        }

        internal void Stop() {
            if (isOn) {
                isOn = false;
                Send("OnDisable");
            }
            if (awoken) Send("OnDestroy");
            StopCoroutines();
        }

        void StopCoroutines() {
            Player.coroutines.RemoveAll(c => c.owner == this && (c.done = true));
        }
    }

    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object wait;
        float until;

        internal bool Ready {
            get {
                return wait is WaitForSeconds ? Time.time >= until : wait is WWW w ? w.isDone : !(wait is Coroutine c) || c.done;
            }
        }

        // Runs to the next yield that waits (nested IEnumerators run inside); false when finished.
        internal bool Next() {
            while (stack.Count > 0) {
                IEnumerator top = stack.Peek();
                try {
                    if (!top.MoveNext()) {
                        stack.Pop();
                        continue;
                    }
                } catch (Exception e) {
                    Debug.LogException(e);
                    break;
                }
                if (top.Current is IEnumerator nested) {
                    stack.Push(nested);
                    continue;
                }
                wait = top.Current;
                if (wait is WaitForSeconds s) until = Time.time + s.seconds;
                return true;
            }
            done = true;
            return false;
        }
    }

    /// <summary>Waits in scaled time.</summary>
    public sealed class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Host control of the stand-in (Unity's player): frames, input, physics messages, focus.</summary>
    public static class Player {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> doomed = new List<Object>();
        internal static GameObject pointed;  // what the host last pressed, released or clicked (EventSystem.IsPointerOverGameObject)
        static float fixedTime;

        internal static void Sync(GameObject g) {
            foreach (Transform t in g.transform.Walk().ToList())
                foreach (Component c in t.go.components.ToArray()) (c as MonoBehaviour)?.Sync();
        }

        /// <summary>Destroys every object now and resets time, input, EventSystem.current, Random and PlayerPrefs' cache.</summary>
        public static void Reset() {
            for (int i = 0; i < 3 && roots.Count > 0; i++)
                foreach (Transform r in roots.ToArray()) Object.DestroyImmediate(r.gameObject);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            doomed.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = fixedTime = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Input.mousePosition = Vector3.zero;
            Input.pending.Clear();
            Input.down.Clear();
            Input.held = false;
            GUILayout.pending.Clear();
            EventSystem.current = null;
            pointed = null;
            Random.InitState(0);
            PlayerPrefs.prefs = null;
        }

        /// <summary>One frame of 1/60 s: Start, FixedUpdate (per Time.fixedDeltaTime of scaled time), Update,
        /// coroutines, LateUpdate, OnGUI, then the objects given to Destroy are destroyed.</summary>
        public static void Step() {
            Input.down = Input.pending;
            Input.pending = new HashSet<KeyCode>();
            GUILayout.armed = GUILayout.pending.ToList();
            GUILayout.pending.Clear();
            Time.unscaledDeltaTime = 1f / 60;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            behaviours.RemoveAll(b => b.destroyed);
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.isOn && !b.started) {
                    b.started = true;
                    b.Send("Start");
                }
            float dt = Time.deltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            while (fixedTime + Time.fixedDeltaTime <= Time.time) {
                fixedTime += Time.fixedDeltaTime;
                Call("FixedUpdate");
            }
            Time.deltaTime = dt;
            Call("Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.Ready) c.Next();
            coroutines.RemoveAll(c => c.done);
            Call("LateUpdate");
            Call("OnGUI");
            GUILayout.armed = null;
            while (doomed.Count > 0) {
                List<Object> d = doomed;
                doomed = new List<Object>();
                foreach (Object o in d) Object.DestroyImmediate(o);
            }
            Input.down.Clear();
        }

        static void Call(string message) {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.isOn && b.started) b.Send(message);
        }

        /// <summary>Steps round(seconds * 60) frames.</summary>
        public static void Run(float seconds) {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Step();
        }

        static Collider2D ColliderOf(GameObject g) {
            Collider2D c = g.GetComponentsInChildren<Collider2D>(true).FirstOrDefault();
            for (Transform t = g.transform.parentT; c == null && t != null; t = t.parentT) c = t.go.GetComponent<Collider2D>();
            return c;
        }

        static void Deliver(GameObject g, string message, object arg, Type argType) {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) b.Send(message, arg, argType);
        }

        /// <summary>As the physics engine: OnTriggerEnter2D/OnTriggerExit2D(Collider2D other) both ways, to each collider's object; nothing without a collider on each side.</summary>
        public static void Trigger(GameObject a, GameObject b, bool enter) {
            if (!a.activeInHierarchy || !b.activeInHierarchy) return;
            string m = enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
            Collider2D ca = ColliderOf(a), cb = ColliderOf(b);
            if (!ca || !cb) return;
            Deliver(ca.gameObject, m, cb, typeof(Collider2D));
            Deliver(cb.gameObject, m, ca, typeof(Collider2D));
        }

        /// <summary>As the physics engine: OnCollisionEnter2D/OnCollisionStay2D(Collision2D) both ways, one contact; nothing without a collider on each side.</summary>
        public static void Collide(GameObject a, GameObject b, Vector2 contact, bool stay) {
            if (!a.activeInHierarchy || !b.activeInHierarchy) return;
            string m = stay ? "OnCollisionStay2D" : "OnCollisionEnter2D";
            Collider2D ca = ColliderOf(a), cb = ColliderOf(b);
            if (!ca || !cb) return;
            Deliver(ca.gameObject, m, new Collision2D(cb.gameObject, cb, contact), typeof(Collision2D));
            Deliver(cb.gameObject, m, new Collision2D(ca.gameObject, ca, contact), typeof(Collision2D));
        }

        public static void Focus(bool hasFocus) { Broadcast("OnApplicationFocus", hasFocus); }
        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

        static void Broadcast(string message, bool value) {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.isOn) b.Send(message, value, typeof(bool));
        }

        public static void PointerDown(GameObject target) {
            Input.held = true;
            Fire<IPointerDownHandler>(target, (h, e) => h.OnPointerDown(e));
        }

        public static void PointerUp(GameObject target) {
            Input.held = false;
            Fire<IPointerUpHandler>(target, (h, e) => h.OnPointerUp(e));
        }

        public static void MovePointer(Vector2 screenPos) { Input.mousePosition = screenPos; }

        /// <summary>Pointer down, up and click on target, as a raycast hitting it would; true if a handler got any of them.</summary>
        public static bool Click(GameObject target) {
            bool down = Fire<IPointerDownHandler>(target, (h, e) => h.OnPointerDown(e));
            bool up = Fire<IPointerUpHandler>(target, (h, e) => h.OnPointerUp(e));
            return Fire<IPointerClickHandler>(target, (h, e) => h.OnPointerClick(e)) | down | up;
        }

        // Like ExecuteEvents.ExecuteHierarchy: the nearest object (target or a parent) with an enabled handler gets it.
        static bool Fire<T>(GameObject target, Action<T, PointerEventData> f) where T : class {
            pointed = target;
            if (target == null || !target.activeInHierarchy) return false;
            var e = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
            for (Transform t = target.transform; t != null; t = t.parentT) {
                T[] handlers = t.go.components.Where(c => c is T && (!(c is MonoBehaviour b) || b.isOn)).Cast<T>().ToArray();
                if (handlers.Length == 0) continue;
                foreach (T h in handlers) {
                    try {
                        f(h, e);
                    } catch (Exception x) {
                        Debug.LogException(x);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>GetKeyDown(key) and anyKey are true during the next frame.</summary>
        public static void Key(KeyCode key) { Input.pending.Add(key); }

        /// <summary>GUILayout.Button(label) returns true once during the next OnGUI pass.</summary>
        public static void GuiButton(string label) { GUILayout.pending.Add(label); }

        /// <summary>The active root objects of the scene, in order.</summary>
        public static GameObject[] Roots() {
            return roots.Where(t => t.go.activeInHierarchy).Select(t => t.go).ToArray();
        }

        /// <summary>The active scene objects with this name, depth first (for names that several objects share).</summary>
        public static GameObject[] FindAll(string name) {
            return roots.ToArray().SelectMany(r => r.Walk()).Where(t => t.name == name && t.go.activeInHierarchy).Select(t => t.go).ToArray();
        }
    }
}
