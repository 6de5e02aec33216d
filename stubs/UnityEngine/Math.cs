// Part of the plain stand-in of the Unity engine (not Unity's code): vectors, quaternions, colours, bounds,
// Mathf and Random.
using System;
using System.Globalization;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static Vector2 up { get { return new Vector2(0, 1); } }
        public static Vector2 right { get { return new Vector2(1, 0); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y); }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        // a / b per component; a zero scale maps to 0 rather than infinity.
        internal static Vector3 Unscale(Vector3 a, Vector3 b) {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Vector4 {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    /// <summary>Euler angles as Unity: degrees, applied z, then x, then y.</summary>
    public struct Quaternion {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion Euler(Vector3 euler) {
            Func<float, float, float> h = (a, s) => (float)(s == 0 ? Math.Cos(a * Math.PI / 360) : Math.Sin(a * Math.PI / 360));
            return new Quaternion(0, h(euler.y, 1), 0, h(euler.y, 0)) * new Quaternion(h(euler.x, 1), 0, 0, h(euler.x, 0))
                * new Quaternion(0, 0, h(euler.z, 1), h(euler.z, 0));
        }

        public Vector3 eulerAngles {
            get {
                double sx = -2 * (y * z - w * x), ex, ey, ez = 0;
                if (Math.Abs(sx) < 0.999999) {
                    ex = Math.Asin(sx);
                    ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                    ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                } else {
                    ex = Math.PI / 2 * Math.Sign(sx);
                    ey = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
                }
                Func<double, float> deg = r => (float)((r * 180 / Math.PI % 360 + 360) % 360);
                return new Vector3(deg(ex), deg(ey), deg(ez));
            }
        }

        internal static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public static Quaternion operator *(Quaternion a, Quaternion b) {
            return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v) {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public struct Bounds {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public void Encapsulate(Bounds b) {
            Vector3 lo = center - extents, hi = center + extents, blo = b.center - b.extents, bhi = b.center + b.extents;
            lo = new Vector3(Math.Min(lo.x, blo.x), Math.Min(lo.y, blo.y), Math.Min(lo.z, blo.z));
            hi = new Vector3(Math.Max(hi.x, bhi.x), Math.Max(hi.y, bhi.y), Math.Max(hi.z, bhi.z));
            center = (lo + hi) * 0.5f;
            extents = (hi - lo) * 0.5f;
        }
    }

    public static class Mathf {
        public const float Deg2Rad = (float)(Math.PI / 180);

        public static bool Approximately(float a, float b) {
            return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
        }

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
    }

    /// <summary>Seeded with 0 at start and by Player.Reset, so runs repeat.</summary>
    public static class Random {
        /// <summary>
        /// Unlike Unity, which seeds its generator differently on each start, this stub always
        /// starts from seed 0. InitState replaces the System.Random with one built from the given
        /// seed.
        /// </summary>
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>min inclusive, max exclusive (min when they are equal).</summary>
        public static int Range(int min, int max) {
            return max > min ? rng.Next(min, max) : max < min ? min - rng.Next(0, min - max) : min;
        }

        /// <summary>Both ends inclusive.</summary>
        public static float Range(float min, float max) { return min + (max - min) * rng.Next(0, 0x1000001) / 0x1000000; }
    }
}
