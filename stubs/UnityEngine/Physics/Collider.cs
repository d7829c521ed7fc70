// Stand-in for Unity's Collider, BoxCollider and SphereCollider (UnityEngine physics), written for
// this project: shapes placed by the object's transform (position, rotation and scale).

using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;

        internal abstract Shape GetShape();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override Shape GetShape()
        {
            return Shape.Box(transform, center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Shape GetShape()
        {
            Shape s = Shape.Box(transform, Vector3.zero, Vector3.zero);
            Vector3 scale = transform.lossyScale;
            s.R = radius * MathF.Max(MathF.Abs(scale.x), MathF.Max(MathF.Abs(scale.y), MathF.Abs(scale.z)));
            s.E = new Vector3(s.R, s.R, s.R);
            s.Sphere = true;
            return s;
        }
    }

    // A collider in the world: a box (centre C, unit axes X Y Z, half extents E) or a sphere (C, R).
    internal struct Shape
    {
        public bool Sphere;
        public Vector3 C;
        public Vector3 X;
        public Vector3 Y;
        public Vector3 Z;
        public Vector3 E;
        public float R;

        public static Shape Box(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 scale = t.lossyScale;
            Quaternion q = t.rotation;
            Shape s = new Shape();
            s.X = new Vector3(1 - 2 * (q.y * q.y + q.z * q.z), 2 * (q.x * q.y + q.w * q.z), 2 * (q.x * q.z - q.w * q.y));
            s.Y = new Vector3(2 * (q.x * q.y - q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z), 2 * (q.y * q.z + q.w * q.x));
            s.Z = new Vector3(2 * (q.x * q.z + q.w * q.y), 2 * (q.y * q.z - q.w * q.x), 1 - 2 * (q.x * q.x + q.y * q.y));
            s.C = t.position + s.X * (center.x * scale.x) + s.Y * (center.y * scale.y) + s.Z * (center.z * scale.z);
            s.E = new Vector3(MathF.Abs(size.x * scale.x) / 2, MathF.Abs(size.y * scale.y) / 2, MathF.Abs(size.z * scale.z) / 2);
            s.R = s.E.magnitude;
            return s;
        }

        public Vector3 Axis(int i)
        {
            return i == 0 ? X : i == 1 ? Y : Z;
        }

        public float Extent(int i)
        {
            return i == 0 ? E.x : i == 1 ? E.y : E.z;
        }

        // The point of the shape nearest to p (p itself when inside).
        public Vector3 Closest(Vector3 p)
        {
            Vector3 d = p - C;
            if (Sphere)
            {
                float len = d.magnitude;
                return len <= R ? p : C + d * (R / len);
            }
            Vector3 q = C;
            for (int i = 0; i < 3; i++)
            {
                float e = Extent(i);
                q = q + Axis(i) * Math.Clamp(Vector3.Dot(d, Axis(i)), -e, e);
            }
            return q;
        }
    }
}
