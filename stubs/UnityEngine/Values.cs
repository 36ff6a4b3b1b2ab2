// Stand-in for the Unity engine's value types and helpers: Vector2, Vector3, Color, Rect, Mathf,
// Random (repeatable with InitState), SystemLanguage and RequireComponent.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0, 0); }
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return a * d;
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
        }

        /// <summary>Turns the direction of a toward b along the arc between them, and blends the
        /// lengths linearly.</summary>
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            // t is used as given, unlike Unity's Vector3.Slerp, which clamps it to 0..1; here a t
            // below 0 or above 1 carries both the length and the turn past the ends.
            float lengthA = a.magnitude, lengthB = b.magnitude;
            float length = lengthA + (lengthB - lengthA) * t;
            if (lengthA == 0 || lengthB == 0)
                return a + (b - a) * t;
            Vector3 from = a * (1 / lengthA), to = b * (1 / lengthB);
            double cos = Math.Max(-1, Math.Min(1, from.x * to.x + from.y * to.y + from.z * to.z));
            double angle = Math.Acos(cos);
            if (angle < 1e-5)
                return from * length;
            if (Math.PI - angle < 1e-5)
            {
                // Opposite directions: turn through the perpendicular in the x-y plane.
                Vector3 side = from.x == 0 && from.y == 0 ? new Vector3(0, 1, 0) : new Vector3(-from.y, from.x, 0) * (1 / (float)Math.Sqrt(from.x * from.x + from.y * from.y));
                return (from * (float)Math.Cos(t * Math.PI) + side * (float)Math.Sin(t * Math.PI)) * length;
            }
            double sin = Math.Sin(angle);
            Vector3 direction = from * (float)(Math.Sin((1 - t) * angle) / sin) + to * (float)(Math.Sin(t * angle) / sin);
            return direction * length;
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

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        public static int Max(int a, int b)
        {
            return Math.Max(a, b);
        }

        public static int Min(int a, int b)
        {
            return Math.Min(a, b);
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        /// <summary>Seeds the generator so a run can be repeated.</summary>
        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>An int from min up to, not including, max.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max is reached only through float rounding, while
            // Unity's float Random.Range can return max itself.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public enum SystemLanguage
    {
        /// <summary>
        /// Only these languages are listed, numbered from 0 in this order, whereas Unity's
        /// SystemLanguage has many more members with other numbers (Afrikaans is 0 there), so an
        /// int taken from this enum does not match Unity's.
        /// </summary>
        Arabic,
        Chinese,
        Dutch,
        English,
        French,
        German,
        Indonesian,
        Italian,
        Japanese,
        Korean,
        Portuguese,
        Russian,
        Spanish,
        Swedish,
        Turkish,
        Unknown
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponentAttribute : Attribute
    {
        internal readonly Type type;

        public RequireComponentAttribute(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }
}
