// Part of the plain stand-in of the Unity engine (not Unity's code): assets, WWW, Caching, asset bundles in
// the stand-in's JSON format (see the team conventions), Resources and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine {
    public sealed class Sprite : Object { }
    public sealed class Font : Object { }

    public sealed class TextAsset : Object {
        public string text { get; internal set; }
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    public struct Hash128 {
        readonly uint a, b, c, d;

        internal Hash128(uint a, uint b, uint c, uint d) { this.a = a; this.b = b; this.c = c; this.d = d; }

        /// <summary>32 hex digits (shorter text is padded with zeros).</summary>
        public static Hash128 Parse(string hashString) {
            string s = (hashString ?? "").PadRight(32, '0');
            Func<int, uint> part = i => uint.TryParse(s.Substring(i * 8, 8), NumberStyles.HexNumber, null, out uint v) ? v : 0;
            return new Hash128(part(0), part(1), part(2), part(3));
        }

        public override string ToString() { return a.ToString("x8") + b.ToString("x8") + c.ToString("x8") + d.ToString("x8"); }
        public override bool Equals(object obj) { return obj is Hash128 h && h.a == a && h.b == b && h.c == c && h.d == d; }
        public override int GetHashCode() { return (int)(a ^ b ^ c ^ d); }
        public static bool operator ==(Hash128 x, Hash128 y) { return x.Equals(y); }
        public static bool operator !=(Hash128 x, Hash128 y) { return !x.Equals(y); }
    }

    /// <summary>Bundles cached by WWW.LoadFromCacheOrDownload, keyed by bundle name (the URL's last part) and hash (or
    /// version), at persistentDataPath/UnityCache/&lt;name&gt;/&lt;hash&gt;/__data.</summary>
    public static class Caching {
        public static bool IsVersionCached(string url, Hash128 hash) { return File.Exists(PathOf(url, hash)); }

        public static bool ClearCache() {
            string p = Path.Combine(Application.persistentDataPath, "UnityCache");
            if (Directory.Exists(p)) Directory.Delete(p, true);
            // Always true in this stub; Unity's ClearCache gives false when the cache is in use
            // and can't be cleared.
            return true;
        }

        internal static string PathOf(string url, Hash128 hash) {
            string name = url.Split('?')[0].Split('/', '\\').Last();
            return Path.Combine(Application.persistentDataPath, "UnityCache", name, hash.ToString(), "__data");
        }
    }

    /// <summary>Reads local paths, file:// and http(s) URLs; done at once.</summary>
    public class WWW : IDisposable {
        static readonly HttpClient http = new HttpClient();
        AssetBundle bundle;
        bool parsed;

        public WWW(string url) : this(url, url) { }

        /// <summary>
        /// The whole read, local or over HTTP, happens here and blocks until it ends; Unity's WWW
        /// starts the request and fills bytes, text and error later, as the download proceeds.
        /// </summary>
        WWW(string url, string source) {
            this.url = url;
            try {
                if (source.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || source.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
                    HttpResponseMessage r = http.Send(new HttpRequestMessage(HttpMethod.Get, source));
                    if (!r.IsSuccessStatusCode) throw new Exception((int)r.StatusCode + " " + r.ReasonPhrase);
                    var m = new MemoryStream();
                    r.Content.ReadAsStream().CopyTo(m);
                    bytes = m.ToArray();
                } else {
                    string path = source.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? source.Substring(7) : source;
                    bytes = File.ReadAllBytes(File.Exists(path) ? path : Uri.UnescapeDataString(path));
                }
            } catch (Exception e) {
                error = e.Message;
                bytes = new byte[0];
            }
        }

        /// <summary>From Caching when this bundle name and version are there, otherwise read from url and stored in Caching.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, new Hash128(0, 0, 0, (uint)version)); }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) {
            string p = Caching.PathOf(url, hash);
            bool cached = File.Exists(p);
            var w = new WWW(url, cached ? p : url);
            if (!cached && w.assetBundle != null) {
                Directory.CreateDirectory(Path.GetDirectoryName(p));
                File.WriteAllBytes(p, w.bytes);
            }
            return w;
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        public string url { get; }
        /// <summary>
        /// Fixed at true and 1 in this stub, since the constructor has already finished the read;
        /// in Unity they change while the request runs.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1; } }
        public string error { get; }
        public byte[] bytes { get; }
        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }

        public AssetBundle assetBundle {
            get {
                // Unity builds the bundle from its binary bundle format; here the bytes must hold
                // this stub's JSON, and any other content gives null, with the error logged by
                // Bundles.Parse.
                if (!parsed && error == null) bundle = Bundles.Parse(bytes, url);
                parsed = true;
                return bundle;
            }
        }

        /// <summary>
        /// Does nothing in this stub; Unity's Dispose ends a running request and releases its data.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class AssetBundle : Object {
        internal Object[] assets;

        public T[] LoadAllAssets<T>() where T : Object { return assets.OfType<T>().ToArray(); }
        public Object LoadAsset(string name) { return assets.FirstOrDefault(a => string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase)); }

        public void Unload(bool unloadAllLoadedObjects) {
            if (unloadAllLoadedObjects) foreach (Object o in assets) DestroyImmediate(o);
            destroyed = true;
        }
    }

    public sealed class AssetBundleManifest : Object {
        internal sealed class Entry {
            public Hash128 hash = default(Hash128);
            public string[] deps = new string[0];
        }

        [SerializeField] Dictionary<string, Entry> bundles = new Dictionary<string, Entry>();

        public string[] GetAllAssetBundles() { return bundles.Keys.ToArray(); }
        public Hash128 GetAssetBundleHash(string assetBundleName) { return bundles.TryGetValue(assetBundleName, out Entry e) ? e.hash : default(Hash128); }

        /// <summary>Direct and indirect dependencies.</summary>
        public string[] GetAllDependencies(string assetBundleName) {
            var all = new List<string>();
            for (int i = -1; i < all.Count; i++)
                if (bundles.TryGetValue(i < 0 ? assetBundleName : all[i], out Entry e))
                    all.AddRange(e.deps.Where(d => !all.Contains(d)).Distinct());
            return all.ToArray();
        }
    }

    /// <summary>Resources.Load&lt;T&gt;(path) reads &lt;UNITY_RESOURCES_PATH&gt;/&lt;path&gt;.bundle: its first asset of type T, or null.</summary>
    public static class Resources {
        public static T Load<T>(string path) where T : Object {
            string f = Path.Combine(Application.Setting("UNITY_RESOURCES_PATH", Path.Combine(AppContext.BaseDirectory, "Resources")), path + ".bundle");
            return File.Exists(f) ? Bundles.Parse(File.ReadAllBytes(f), f)?.LoadAllAssets<T>().FirstOrDefault() : null;
        }
    }

    /// <summary>Reads the JSON bundle format: assets, prefabs and fields filled by name like Unity's serializer.</summary>
    static class Bundles {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        sealed class Context {
            public Transform root;
            public readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();
        }

        internal static AssetBundle Parse(byte[] data, string from) {
            try {
                string json = Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
                using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip })) {
                    var ctx = new Context();
                    return new AssetBundle { name = from, assets = doc.RootElement.GetProperty("assets").EnumerateArray().Select(a => Asset(a, ctx)).ToArray() };
                }
            } catch (Exception e) {
                Debug.LogError("Can't read the asset bundle " + from + ": " + e.Message);
                return null;
            }
        }

        static Object Asset(JsonElement a, Context ctx) {
            string type = a.GetProperty("type").GetString();
            if (type == "GameObject") return Prefab(a.GetProperty("root"), ctx);
            Type t = TypeOf(type, typeof(Object));
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = a.TryGetProperty("name", out JsonElement n) ? n.GetString() : "";
            foreach (JsonProperty p in a.EnumerateObject())
                if (p.Name == "fields") Fill(o, p.Value, ctx);
                else if (p.Name != "name" && p.Name != "type") Set(o, p.Name, p.Value, ctx);
            return o;
        }

        static GameObject Prefab(JsonElement root, Context ctx) {
            var fills = new List<KeyValuePair<Component, JsonElement>>();
            GameObject g = Node(root, null, fills);
            ctx.root = g.transform;
            foreach (KeyValuePair<Component, JsonElement> f in fills) Fill(f.Key, f.Value, ctx);
            ctx.root = null;
            return g;
        }

        static GameObject Node(JsonElement n, Transform parent, List<KeyValuePair<Component, JsonElement>> fills) {
            Func<string, JsonElement?> opt = k => n.TryGetProperty(k, out JsonElement v) ? v : (JsonElement?)null;
            var g = new GameObject(opt("name")?.GetString() ?? "GameObject", false) {
                self = opt("active")?.GetBoolean() ?? true, layer = opt("layer")?.GetInt32() ?? 0, tag = opt("tag")?.GetString() ?? "Untagged"
            };
            JsonElement[] comps = opt("components")?.EnumerateArray().ToArray() ?? new JsonElement[0];
            if (comps.Any(c => c.GetProperty("type").GetString() == "RectTransform")) g.MakeRect();
            var added = comps.Select(c => {
                string type = c.GetProperty("type").GetString();
                return type == "Transform" || type == "RectTransform" ? null : g.AddComponent(TypeOf(type, typeof(Component)));
            }).ToArray();
            Transform t = g.transform;
            t.localPosition = opt("position") is JsonElement p ? (Vector3)Convert(p, typeof(Vector3), null) : Vector3.zero;
            t.localRotation = opt("rotation") is JsonElement r ? Quaternion.Euler((Vector3)Convert(r, typeof(Vector3), null)) : Quaternion.identity;
            t.localScale = opt("scale") is JsonElement s ? (Vector3)Convert(s, typeof(Vector3), null) : Vector3.one;
            t.Attach(parent);
            for (int i = 0; i < comps.Length; i++)
                if (comps[i].TryGetProperty("fields", out JsonElement f)) fills.Add(new KeyValuePair<Component, JsonElement>(added[i] ?? t, f));
            foreach (JsonElement c in opt("children")?.EnumerateArray().ToArray() ?? new JsonElement[0]) Node(c, t, fills);
            return g;
        }

        static Type TypeOf(string name, Type baseType) {
            if (!types.TryGetValue(name, out Type t)) {
                Func<Type, bool> fits = x => (x.Name == name || x.FullName == name) && baseType.IsAssignableFrom(x) && !x.IsAbstract && !x.ContainsGenericParameters;
                t = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a != typeof(Object).Assembly).SelectMany(Types).FirstOrDefault(fits);
                if (t == null) try { t = Types(Assembly.Load("Assembly-CSharp")).FirstOrDefault(fits); } catch (IOException) { }
                types[name] = t ?? throw new Exception("unknown type " + name);
            }
            return t;
        }

        static IEnumerable<Type> Types(Assembly a) {
            try {
                return a.GetTypes();
            } catch (ReflectionTypeLoadException e) {
                return e.Types.Where(x => x != null);
            }
        }

        static void Fill(object target, JsonElement fields, Context ctx) {
            foreach (JsonProperty p in fields.EnumerateObject()) Set(target, p.Name, p.Value, ctx);
        }

        // Public fields, non-public [SerializeField] fields, or properties with a public getter and a setter.
        static void Set(object target, string name, JsonElement value, Context ctx) {
            for (Type t = target.GetType(); t != null; t = t.BaseType) {
                FieldInfo f = t.GetField(name, Members);
                if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) {
                    f.SetValue(target, Convert(value, f.FieldType, ctx));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, Members & ~BindingFlags.NonPublic);
                if (p != null && p.GetSetMethod(true) != null) {
                    p.SetValue(target, Convert(value, p.PropertyType, ctx));
                    return;
                }
            }
            Debug.LogWarning("Asset bundle: " + target.GetType().Name + " has no field " + name);
        }

        static object Convert(JsonElement v, Type t, Context ctx) {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive) return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? (object)v.GetString() : v.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(Hash128)) return Hash128.Parse(v.GetString());
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color) || t == typeof(Quaternion)) {
                float[] f = v.EnumerateArray().Select(e => e.GetSingle()).ToArray();
                Func<int, float, float> at = (i, d) => i < f.Length ? f[i] : d;
                if (t == typeof(Vector2)) return new Vector2(at(0, 0), at(1, 0));
                if (t == typeof(Vector3)) return new Vector3(at(0, 0), at(1, 0), at(2, 0));
                if (t == typeof(Vector4)) return new Vector4(at(0, 0), at(1, 0), at(2, 0), at(3, 0));
                if (t == typeof(Color)) return new Color(at(0, 0), at(1, 0), at(2, 0), at(3, 1));
                return f.Length < 4 ? Quaternion.Euler(new Vector3(at(0, 0), at(1, 0), at(2, 0))) : new Quaternion(f[0], f[1], f[2], f[3]);
            }
            if (typeof(Object).IsAssignableFrom(t)) {
                string s = v.GetString();
                if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) {
                    Transform n = ctx?.root == null ? null : s == "" ? ctx.root : ctx.root.Find(s);
                    if (n == null) Debug.LogWarning("Asset bundle: no node " + s);
                    return n == null ? null : t == typeof(GameObject) ? n.go : (object)n.go.Get(t);
                }
                string key = t.FullName + "/" + s;
                if (!ctx.blanks.TryGetValue(key, out Object o)) {
                    ctx.blanks[key] = o = (Object)Activator.CreateInstance(t, true);
                    o.name = s;
                }
                return o;
            }
            if (t.IsArray) {
                object[] items = v.EnumerateArray().Select(e => Convert(e, t.GetElementType(), ctx)).ToArray();
                Array a = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
                return a;
            }
            object r = Activator.CreateInstance(t, true);
            if (r is IDictionary d) {
                foreach (JsonProperty p in v.EnumerateObject()) d[p.Name] = Convert(p.Value, t.GetGenericArguments()[1], ctx);
            } else if (r is IList l) {
                foreach (JsonElement e in v.EnumerateArray()) l.Add(Convert(e, t.GetGenericArguments()[0], ctx));
            } else {
                Fill(r, v, ctx);
            }
            return r;
        }
    }
}
