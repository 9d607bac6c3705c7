// Stand-in for the Unity engine, which no registry serves: positions and rotations in the scene's
// hierarchy. A child's world position is its parent's plus its own offset, and its angles add to its
// parent's per axis (exact for the yaw-only parents these scenes have).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 offset;
        Vector3 localAngles;

        public Vector3 position
        {
            get => parentTransform == null ? offset : parentTransform.position + offset;
            set => offset = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Angles read back in 0..360, as Unity gives them.</summary>
        public Vector3 eulerAngles
        {
            get => parentTransform == null ? localAngles : Quaternion.Wrap(parentTransform.eulerAngles + localAngles);
            set => localAngles = Quaternion.Wrap(parentTransform == null ? value : value - parentTransform.eulerAngles);
        }

        public Vector3 localEulerAngles { get => localAngles; set => localAngles = Quaternion.Wrap(value); }
        public Quaternion rotation { get => new Quaternion { eulerAngles = eulerAngles }; set => eulerAngles = value.eulerAngles; }
        public Quaternion localRotation { get => new Quaternion { eulerAngles = localAngles }; set => localEulerAngles = value.eulerAngles; }

        /// <summary>Reparenting keeps the world position and angles.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var (worldPosition, worldAngles) = (position, eulerAngles);
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                (position, eulerAngles) = (worldPosition, worldAngles);
                Host.Sync();
            }
        }

        /// <summary>The direct child of that name, inactive ones too, or null.</summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
        public Transform GetChild(int index) => children[index];
        public int GetChildCount() => children.Count;
        public void Rotate(float xAngle, float yAngle, float zAngle) => localEulerAngles = localAngles + new Vector3(xAngle, yAngle, zAngle);

        /// <summary>The point seen from this transform: its offset turned back by this rotation (y, then x, then z).</summary>
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = point - position;
            var a = eulerAngles * (float)(Math.PI / 180);
            float cos(float angle) => (float)Math.Cos(angle);
            float sin(float angle) => (float)Math.Sin(angle);
            p = new Vector3(p.x * cos(a.y) - p.z * sin(a.y), p.y, p.x * sin(a.y) + p.z * cos(a.y));
            p = new Vector3(p.x, p.y * cos(a.x) + p.z * sin(a.x), -p.y * sin(a.x) + p.z * cos(a.x));
            return new Vector3(p.x * cos(a.z) + p.y * sin(a.z), -p.x * sin(a.z) + p.y * cos(a.z), p.z);
        }

        internal IEnumerable<Transform> SelfAndDescendants() => new[] { this }.Concat(children.SelectMany(c => c.SelfAndDescendants()));
    }

    public class RectTransform : Transform
    {
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Max(0, Math.Min(1, t));
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    /// <summary>A rotation, kept as its angles.</summary>
    public struct Quaternion
    {
        Vector3 angles;

        public Vector3 eulerAngles { get => angles; set => angles = Wrap(value); }
        public static Quaternion identity => new Quaternion();

        internal static Vector3 Wrap(Vector3 v) => new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z));
        static float Wrap(float angle) => (angle % 360 + 360) % 360;
    }
}
