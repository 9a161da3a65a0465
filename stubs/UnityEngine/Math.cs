// Stand-in for the Unity engine's math types (Vector3, Vector2, Quaternion, Mathf, Color, Rect), which
// cannot be had outside Unity. System.Numerics does the work; Unity's rules are kept: Vector3 equality
// within Unity's tolerance, Slerp with t clamped to 0..1, Euler angles in degrees applied z, x, then y.
namespace UnityEngine
{
    using System;
    using N = System.Numerics;

    /// <summary>
    /// Unlike Unity's Vector3, this one has no subtraction, division, zero, magnitude or Normalize,
    /// so script code using them cannot build against it.
    /// </summary>
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal Vector3(N.Vector3 value) : this(value.X, value.Y, value.Z)
        {
        }

        public static Vector3 one => new Vector3(1f, 1f, 1f);

        internal N.Vector3 Numerics => new N.Vector3(this.x, this.y, this.z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.Numerics + b.Numerics);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.Numerics * d);

        /// <summary>
        /// Equal when closer than 1e-5, as in Unity.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => N.Vector3.DistanceSquared(a.Numerics, b.Numerics) < 1e-10f;

        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        /// <summary>
        /// Turns from a toward b about the origin and blends their lengths.
        /// </summary>
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            var from = a.Numerics;
            var to = b.Numerics;
            var axis = N.Vector3.Cross(from, to);
            if (t == 1f || axis.Length() <= 1e-6f * from.Length() * to.Length())
            {
                return new Vector3(N.Vector3.Lerp(from, to, t));
            }
            var angle = MathF.Acos(Math.Clamp(N.Vector3.Dot(from, to) / (from.Length() * to.Length()), -1f, 1f));
            var direction = N.Vector3.Transform(N.Vector3.Normalize(from), N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle * t));
            return new Vector3(direction * (from.Length() + (to.Length() - from.Length()) * t));
        }

        public override bool Equals(object other) => other is Vector3 vector && this.Numerics == vector.Numerics;

        public override int GetHashCode() => this.Numerics.GetHashCode();

        public override string ToString() => FormattableString.Invariant($"({this.x:F2}, {this.y:F2}, {this.z:F2})");
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        internal Quaternion(N.Quaternion value)
        {
            this.x = value.X;
            this.y = value.Y;
            this.z = value.Z;
            this.w = value.W;
        }

        /// <summary>
        /// Unity's public member is Quaternion.identity; here it is internal and named Identity, so
        /// scripts cannot call it.
        /// </summary>
        internal static Quaternion Identity => new Quaternion(N.Quaternion.Identity);

        internal N.Quaternion Numerics => new N.Quaternion(this.x, this.y, this.z, this.w);

        public static Quaternion Euler(float x, float y, float z) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180f, x * MathF.PI / 180f, z * MathF.PI / 180f));

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.Numerics * b.Numerics);

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.Numerics, b.Numerics, Mathf.Clamp01(t)));

        public override string ToString() => FormattableString.Invariant($"({this.x:F2}, {this.y:F2}, {this.z:F2}, {this.w:F2})");
    }

    public static class Mathf
    {
        public static float Sin(float f) => MathF.Sin(f);

        public static float Abs(float f) => Math.Abs(f);

        public static float Min(float a, float b) => Math.Min(a, b);

        /// <summary>
        /// Internal here while Unity's Mathf.Clamp01 is public, and Unity's Mathf also has Clamp,
        /// Max, Lerp and more that this stub lacks.
        /// </summary>
        internal static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = 1f;
        }
    }

    public struct Rect
    {
        public float width { get; set; }
    }
}
