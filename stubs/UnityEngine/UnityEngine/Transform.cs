// Stand-in for UnityEngine.Transform and UnityEngine.RectTransform (Unity engine), for running the
// game without Unity. Simplified: world position = parent.position + localPosition (the parents'
// scale and rotation do not move children).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Reparenting goes only through SetParent, which keeps both parent and children lists in step,
    /// since, unlike Unity, parent here has no setter; world values are rebuilt from the parent
    /// chain on every read.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return ToEuler(rotation); }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return ToEuler(localRotation); }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 oldPosition = position;
            Quaternion oldRotation = rotation;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = parent;
            if (parent != null)
                parent.children.Add(this);
            if (worldPositionStays)
            {
                position = oldPosition;
                rotation = oldRotation;
            }
            EngineLoop.Awaken(gameObject);
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        private static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        // Degrees in 0..360, for Unity's z-x-y order.
        private static Vector3 ToEuler(Quaternion q)
        {
            float x = Mathf.Asin(Mathf.Clamp(2f * (q.w * q.x - q.y * q.z), -1f, 1f));
            float y = Mathf.Atan2(2f * (q.w * q.y + q.x * q.z), 1f - 2f * (q.x * q.x + q.y * q.y));
            float z = Mathf.Atan2(2f * (q.w * q.z + q.x * q.y), 1f - 2f * (q.x * q.x + q.z * q.z));
            return new Vector3(Degrees(x), Degrees(y), Degrees(z));
        }

        private static float Degrees(float radians)
        {
            float d = radians * Mathf.Rad2Deg;
            return d < 0f ? d + 360f : d;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// With no anchors, unlike Unity, the rect always has the size of sizeDelta; size (100,50)
        /// with pivot (0.5,0.5) gives x -50, y -25.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }
}
