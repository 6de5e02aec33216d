// Part of the plain stand-in of the Unity engine (not Unity's code): objects, GameObjects, components,
// transforms, Instantiate (deep clone) and Destroy with Unity's "fake null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object {
        [NonSerialized] internal bool destroyed, dying;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        /// <summary>Destroyed at the end of the current frame (Player.Step).</summary>
        public static void Destroy(Object obj) { if (!Dead(obj)) Player.doomed.Add(obj); }
        public static void DestroyImmediate(Object obj) { if (!Dead(obj) && !obj.dying) obj.Kill(); }
        internal virtual void Kill() { destroyed = true; }
        /// <summary>
        /// An empty body in this stub, so nothing is marked. In Unity the target's root object is
        /// kept alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>A GameObject (or a component's GameObject) is cloned with its children and components; references
        /// inside the clone are remapped to the clone. The clone is named "&lt;name&gt;(Clone)".</summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object {
            GameObject g = original as GameObject ?? (original as Component)?.gameObject;
            if (g == null) {
                // Unlike Unity, which copies a non-GameObject object's serialized fields into a
                // new instance, this stub makes a shallow MemberwiseClone. Lists, arrays and other
                // reference fields therefore stay shared between the original and the clone.
                Object o = (Object)original.MemberwiseClone();
                o.name = original.name + "(Clone)";
                return (T)o;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<Component>();
            GameObject c = Copy(g, map, pairs);
            foreach (Component s in pairs) CopyFields(s, map[s], s.GetType(), typeof(Component), map);
            c.name = g.name + "(Clone)";
            foreach (Transform t in c.transform.Walk()) t.go.scene = true;
            c.transform.Attach(parent);
            Player.Sync(c);
            return (T)map[original];
        }

        static GameObject Copy(GameObject g, Dictionary<Object, Object> map, List<Component> pairs) {
            var c = new GameObject(g.name, false) { layer = g.layer, tag = g.tag, self = g.self };
            if (g.transform is RectTransform) c.MakeRect();
            map[g] = c;
            foreach (Component s in g.components) {
                map[s] = s is Transform ? c.transform : c.AddComponent(s.GetType());
                pairs.Add(s);
            }
            foreach (Transform ch in g.transform.children) Copy(ch.go, map, pairs).transform.Attach(c.transform);
            return c;
        }

        // Unity's serializer rule: engine fields, public fields and [SerializeField] ones; no delegates or dictionaries.
        static bool Serialized(FieldInfo f) {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && !typeof(IDictionary).IsAssignableFrom(f.FieldType)
                && (f.DeclaringType.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        static void CopyFields(object s, object d, Type t, Type stop, Dictionary<Object, Object> map) {
            for (; t != stop && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(d, CopyValue(f.GetValue(s), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map) {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
            Type t = v.GetType();
            if (v is Array a) {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                return r;
            }
            if (v is IList l) {
                var r = (IList)Activator.CreateInstance(t);
                foreach (object e in l) r.Add(CopyValue(e, map));
                return r;
            }
            if (!t.IsDefined(typeof(SerializableAttribute))) return v;
            object n = Activator.CreateInstance(t, true);
            CopyFields(v, n, t, typeof(object), map);
            return n;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true, scene;

        public GameObject(string name = "New Game Object") : this(name, true) { }

        internal GameObject(string name, bool inScene) {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            if (scene = inScene) Player.roots.Add(transform);
        }

        public Transform transform { get; private set; }
        /// <summary>
        /// Any integer is stored here. Unity accepts only layers 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// This stub accepts any string, while Unity throws when the tag is not defined in its tag
        /// settings.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy { get { return self && (transform.parentT == null || transform.parentT.go.activeInHierarchy); } }

        public void SetActive(bool value) {
            if (self == value) return;
            self = value;
            Player.Sync(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type) {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            if (c is UI.Graphic || c is Canvas) MakeRect();
            components.Add(c);
            (c as MonoBehaviour)?.Sync();
            return c;
        }

        // Graphics and canvases require a RectTransform: it replaces the Transform in place.
        internal void MakeRect() {
            Transform o = transform;
            if (o is RectTransform) return;
            var r = new RectTransform { go = this, parentT = o.parentT, localPosition = o.localPosition, localRotation = o.localRotation, localScale = o.localScale };
            r.children.AddRange(o.children);
            foreach (Transform c in r.children) c.parentT = r;
            List<Transform> s = o.Siblings;
            if (s != null) s[s.IndexOf(o)] = r;
            components[0] = transform = r;
            o.destroyed = true;
        }

        internal Component Get(Type t) { return components.FirstOrDefault(t.IsInstanceOfType); }
        public T GetComponent<T>() { return (T)(object)Get(typeof(T)); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        internal T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            return transform.Walk().Where(t => includeInactive || t.go.activeInHierarchy).SelectMany(t => t.go.components.OfType<T>()).ToArray();
        }

        /// <summary>An active scene object by name, or by path ("a/b") from a root object.</summary>
        public static GameObject Find(string name) {
            string[] p = name.TrimStart('/').Split(new[] { '/' }, 2);
            IEnumerable<Transform> found = p.Length > 1
                ? Player.roots.Where(r => r.name == p[0]).Select(r => r.Find(p[1]))
                : Player.roots.ToArray().SelectMany(r => r.Walk()).Where(t => t.name == name);
            return found.FirstOrDefault(t => t != null && t.go.activeInHierarchy)?.go;
        }

        public static GameObject FindGameObjectWithTag(string tag) {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Player.roots.ToArray().SelectMany(r => r.Walk()).FirstOrDefault(t => t.go.tag == tag && t.go.activeInHierarchy)?.go;
        }

        internal override void Kill() {
            List<Transform> all = transform.Walk().ToList();
            foreach (Transform t in all) t.go.dying = true;
            foreach (Transform t in all)
                foreach (Component c in t.go.components.ToArray()) (c as MonoBehaviour)?.Stop();
            transform.Attach(null, false);
            foreach (Transform t in all) {
                t.go.destroyed = true;
                foreach (Component c in t.go.components) c.destroyed = true;
            }
        }
    }

    public class Component : Object {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

        internal override void Kill() {
            if (this is Transform) { Debug.LogError("Can't destroy Transform component of '" + name + "'."); return; }
            dying = true;
            (this as MonoBehaviour)?.Stop();
            go.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component {
        bool _enabled = true;

        public bool enabled {
            get { return _enabled; }
            set { if (_enabled != value) { _enabled = value; (this as MonoBehaviour)?.Sync(); } }
        }
    }

    public class Transform : Component, IEnumerable {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get { return parentT; } }

        public Vector3 position {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        internal Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

        internal Vector3 TransformPoint(Vector3 p) {
            Vector3 w = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return parentT == null ? w : parentT.TransformPoint(w);
        }

        internal Vector3 InverseTransformPoint(Vector3 p) {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            return Vector3.Unscale(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        /// <summary>A direct child by name, or a path "a/b"; inactive children included.</summary>
        public Transform Find(string path) {
            Transform t = this;
            foreach (string n in path.Split('/')) {
                t = t.children.FirstOrDefault(c => c.name == n);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>Keeps the world position, rotation and scale, as Unity's default.</summary>
        public void SetParent(Transform parent) {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            Attach(parent);
            position = p;
            rotation = r;
            localScale = parentT == null ? s : Vector3.Unscale(s, parentT.lossyScale);
            Player.Sync(go);
        }

        public void SetAsLastSibling() {
            List<Transform> s = Siblings;
            s.Remove(this);
            s.Add(this);
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal List<Transform> Siblings { get { return parentT != null ? parentT.children : go.scene ? Player.roots : null; } }

        internal void Attach(Transform p, bool asRoot = true) {
            Siblings?.Remove(this);
            parentT = p;
            if (p != null || asRoot) Siblings?.Add(this);
        }

        internal IEnumerable<Transform> Walk() {
            yield return this;
            foreach (Transform c in children.ToArray())
                foreach (Transform d in c.Walk()) yield return d;
        }
    }

    /// <summary>anchoredPosition is the local position's x, y (anchors and pivot at the centre).</summary>
    public sealed class RectTransform : Transform {
        public Vector2 anchoredPosition {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get; set; }
    }
}
