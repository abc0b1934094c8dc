// Stand-in for the engine's math and colour types (Random, Mathf, Vector2, Vector3, Quaternion,
// Color, Color32): only the members the game's scripts use.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random();

        /// <summary>
        /// Seeding feeds System.Random, not Unity's generator, so a seeded run draws other numbers
        /// than Unity would.
        /// </summary>
        public static void InitState(int seed) { generator = new System.Random(seed); }

        /// <summary>Min included, max excluded; min when max is not above min.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max itself never comes back here, though Unity's float
            // Range can return it.
            return min + (float)generator.NextDouble() * (max - min);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        /// <summary>
        /// Components are compared exactly, whereas Unity's Vector3 == counts vectors within about
        /// 1e-5 of each other as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).x == 0 && (a - b).y == 0 && (a - b).z == 0; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector3 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    /// <summary>A rotation, kept here as its Euler angles (no renderer needs more).</summary>
    public struct Quaternion
    {
        readonly Vector3 euler;
        Quaternion(Vector3 euler) { this.euler = euler; }
        public static Quaternion identity { get { return new Quaternion(Vector3.zero); } }
        public static Quaternion Euler(Vector3 euler) { return new Quaternion(euler); }
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion(new Vector3(x, y, z)); }
        /// <summary>
        /// Angles come back as given, e.g. -90 stays -90, whereas Unity reports them normalized to
        /// 0 to 360 (270).
        /// </summary>
        public Vector3 eulerAngles { get { return euler; } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color green { get { return new Color(0, 1, 0, 1); } }
        public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object other) { return other is Color c && this == c; }
        public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1; }
        /// <summary>As hex, e.g. FF3636, with the alpha after a slash when not opaque.</summary>
        public override string ToString()
        {
            Color32 c = this;
            return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + (c.a == 255 ? "" : "/" + c.a.ToString("X2"));
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
        public static implicit operator Color32(Color c)
        {
            return new Color32((byte)Math.Round(Mathf.Clamp01(c.r) * 255), (byte)Math.Round(Mathf.Clamp01(c.g) * 255),
                (byte)Math.Round(Mathf.Clamp01(c.b) * 255), (byte)Math.Round(Mathf.Clamp01(c.a) * 255));
        }
    }
}
