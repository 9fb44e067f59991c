// Stand-in for Unity's math types (UnityEngine): Vector3, Quaternion, Color, Mathf and Random.
using System;
using static System.FormattableString;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => new Vector3();
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);

        /// <summary>
        /// Any index other than 0 or 1 gives z here; Unity throws for an index outside 0 to 2.
        /// </summary>
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => Normalize(this);

        public static Vector3 Normalize(Vector3 v) => v.magnitude > 1e-5f ? v / v.magnitude : zero;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => a * (1f / d);

        public override string ToString() => Invariant($"({x:0.0}, {y:0.0}, {z:0.0})");
    }

    // the world here is flat: a rotation is a turn about the up axis, in degrees
    public struct Quaternion {
        public float y;

        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { y = y };
        public static Quaternion Inverse(Quaternion q) => Euler(0, -q.y, 0);
        public static Quaternion LookRotation(Vector3 forward) => Euler(0, MathF.Atan2(forward.x, forward.z) * 180f / MathF.PI, 0);
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => Euler(0, a.y + (((b.y - a.y) % 360 + 540) % 360 - 180) * Mathf.Clamp01(t), 0);
        public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(0, a.y + b.y, 0);

        public static Vector3 operator *(Quaternion q, Vector3 v) {
            float angle = q.y * MathF.PI / 180f, cos = MathF.Cos(angle), sin = MathF.Sin(angle);
            return new Vector3(v.x * cos + v.z * sin, v.y, v.z * cos - v.x * sin);
        }
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color white => new Color(1, 1, 1);

        public static Color Lerp(Color from, Color to, float t) {
            t = Mathf.Clamp01(t);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        /// <summary>
        /// The comparison here is exact; Unity's Color == lets channels differ by a tiny amount.
        /// </summary>
        public static bool operator ==(Color p, Color q) => p.r == q.r && p.g == q.g && p.b == q.b && p.a == q.a;
        public static bool operator !=(Color p, Color q) => !(p == q);

        public override string ToString() => Invariant($"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})");
    }

    public static class Mathf {
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Clamp01(float f) => Math.Clamp(f, 0f, 1f);
    }

    public static class Random {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int min, int max) => min < max ? generator.Next(min, max) : min;
        /// <summary>
        /// Max is never returned here, since NextDouble stays below 1; Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }
}
