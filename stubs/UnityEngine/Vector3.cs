// Stand-in for the Unity engine, written from what the game's scripts call: Vector3 and Quaternion.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y) : this(x, y, 0) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var distance = Distance(current, target);
            if (distance <= maxDistanceDelta || distance == 0) return target;
            var d = target - current;
            var k = maxDistanceDelta / distance;
            return current + new Vector3(d.x * k, d.y * k, d.z * k);
        }

        /// <summary>
        /// Prints only x and y, each with up to two decimals, so z never shows; Unity's
        /// Vector3.ToString prints all three components.
        /// </summary>
        public override string ToString() { return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ")"; }
    }

    // Holds its Euler angles: the scripts only make rotations, never turn vectors with them.
    public struct Quaternion
    {
        internal Vector3 euler;

        public static Quaternion Euler(Vector3 euler) { return new Quaternion { euler = euler }; }
    }
}
