/*
 * An axis-aligned box tested against spheres. Intersects measures how far the centre lies outside
 * the box on each axis (zero when inside that range), then compares the sum of the squared gaps
 * with the squared radius, so a sphere that only touches still counts.
 */
using UnityEngine;

namespace Ice
{
    /// <summary>
    /// XNA-style axis-aligned box.
    /// </summary>
    public struct BoundingBox
    {
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// True if the sphere overlaps or touches the box.
        /// </summary>
        public bool Intersects(BoundingSphere sphere)
        {
            float dx = Outside(sphere.Center.x, Min.x, Max.x);
            float dy = Outside(sphere.Center.y, Min.y, Max.y);
            float dz = Outside(sphere.Center.z, Min.z, Max.z);
            return dx * dx + dy * dy + dz * dz <= sphere.Radius * sphere.Radius;
        }

        /// <summary>
        /// The gap from value to the range min..max. With the range 1..3, a value of 5 gives 2 and
        /// a value of 2 gives 0.
        /// </summary>
        private static float Outside(float value, float min, float max)
        {
            if (value < min)
                return min - value;
            if (value > max)
                return value - max;
            return 0;
        }
    }
}
