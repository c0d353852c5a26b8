// Stand-in for Unity's Vector3, Quaternion and Color: the members the scripts call, with the maths
// handed on to System.Numerics.
using Num = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        internal Num.Vector3 N { get { return new Num.Vector3(x, y, z); } }
        internal static Vector3 From(Num.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return From(a.N + b.N); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return From(a.N - b.N); }
        public static Vector3 operator *(Vector3 a, float d) { return From(a.N * d); }

        /// <summary>Equal when closer than 1e-5, as in Unity.</summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return (a.N - b.N).LengthSquared() < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && this == v; }
        public override int GetHashCode() { return N.GetHashCode(); }

        public static Vector3 Normalize(Vector3 v)
        {
            return v.N.Length() > 1e-5f ? From(Num.Vector3.Normalize(v.N)) : zero;
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return Num.Vector3.Distance(a.N, b.N);
        }

        public override string ToString()
        {
            return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        Quaternion(Num.Quaternion q)
        {
            x = q.X;
            y = q.Y;
            z = q.Z;
            w = q.W;
        }

        Num.Quaternion N { get { return new Num.Quaternion(x, y, z, w); } }

        public static Quaternion identity { get { return new Quaternion(Num.Quaternion.Identity); } }

        /// <summary>Degrees, applied about z, then x, then y.</summary>
        public static Quaternion Euler(Vector3 euler)
        {
            const float rad = (float)(System.Math.PI / 180);
            return new Quaternion(Num.Quaternion.CreateFromYawPitchRoll(euler.y * rad, euler.x * rad, euler.z * rad));
        }

        /// <summary>Turns +z toward forward, with y up; identity for a zero vector.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward == Vector3.zero) return identity;
            Num.Vector3 f = Num.Vector3.Normalize(forward.N);
            Num.Vector3 r = Num.Vector3.Cross(Num.Vector3.UnitY, f);
            r = r.LengthSquared() < 1e-10f ? Num.Vector3.UnitX : Num.Vector3.Normalize(r);
            Num.Vector3 u = Num.Vector3.Cross(f, r);
            var m = new Num.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1);
            return new Quaternion(Num.Quaternion.CreateFromRotationMatrix(m));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            return new Quaternion(Num.Quaternion.Lerp(a.N, b.N, System.Math.Clamp(t, 0, 1)));
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(Num.Quaternion.Inverse(q.N));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.N * b.N); }
        public static Vector3 operator *(Quaternion q, Vector3 v) { return Vector3.From(Num.Vector3.Transform(v.N, q.N)); }

        public override string ToString()
        {
            return string.Format("({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", x, y, z, w);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = System.Math.Clamp(t, 0, 1);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        /// <summary>
        /// Prints r, g and b to two places and leaves out alpha, whereas Unity's Color.ToString
        /// prints all four.
        /// </summary>
        public override string ToString()
        {
            return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", r, g, b);
        }
    }
}
