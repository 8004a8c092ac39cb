using UnityEngine;

namespace Ice
{
    /// <summary>
    /// XNA-style sphere. Center and Radius are public and settable so that it round-trips in GameSave.
    /// </summary>
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        /// <summary>
        /// True if the spheres overlap or touch.
        /// </summary>
        public bool Intersects(BoundingSphere sphere)
        {
            float dx = Center.x - sphere.Center.x;
            float dy = Center.y - sphere.Center.y;
            float dz = Center.z - sphere.Center.z;
            float r = Radius + sphere.Radius;
            return dx * dx + dy * dy + dz * dz <= r * r;
        }
    }
}
