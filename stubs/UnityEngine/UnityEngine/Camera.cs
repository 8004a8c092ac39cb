// Stand-in for UnityEngine.Camera (Unity engine), for running the game without Unity. Always
// orthographic and looking along +z; screen pixels have their origin at the bottom left.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();

        public Camera() { all.Add(this); }

        public float orthographicSize { get; set; } = 5f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in all)
                {
                    if (c != null && c.enabled && (object)c.gameObject != null && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
                        return c;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize / (Screen.height / 2f);
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unitsPerPixel, c.y + (position.y - Screen.height / 2f) * unitsPerPixel, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = (Screen.height / 2f) / orthographicSize;
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) * pixelsPerUnit + Screen.width / 2f, (position.y - c.y) * pixelsPerUnit + Screen.height / 2f, position.z - c.z);
        }
    }
}
