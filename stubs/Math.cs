// A stand-in for the Unity engine (UnityEngine.dll), not the engine: vectors, rotations and colours.
using System;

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

        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        /// <summary>
        /// Only the vector-times-number order exists here; Unity also accepts the number first.
        /// </summary>
        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 D = a - b;
            return (float)Math.Sqrt(D.x * D.x + D.y * D.y + D.z * D.z);
        }

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity { get { return new Quaternion { w = 1f }; } }

        // Yaw about the up axis, then pitch, so that the rotated forward axis points along forward.
        public static Quaternion LookRotation(Vector3 forward)
        {
            double Yaw = Math.Atan2(forward.x, forward.z) / 2;
            double Pitch = -Math.Atan2(forward.y, Math.Sqrt(forward.x * forward.x + forward.z * forward.z)) / 2;
            return new Quaternion
            {
                x = (float)(Math.Cos(Yaw) * Math.Sin(Pitch)),
                y = (float)(Math.Sin(Yaw) * Math.Cos(Pitch)),
                z = (float)(-Math.Sin(Yaw) * Math.Sin(Pitch)),
                w = (float)(Math.Cos(Yaw) * Math.Cos(Pitch))
            };
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 U = new Vector3(q.x, q.y, q.z);
            Vector3 T = Cross(U, v) * 2f;
            return v + T * q.w + Cross(U, T);
        }

        static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString()
        {
            return string.Format("RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
        }
    }
}
