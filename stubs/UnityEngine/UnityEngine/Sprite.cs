// Stand-in for UnityEngine.Sprite (Unity engine), for running the game without Unity. A blank
// sprite: only its size in pixels, at 100 pixels per unit.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Sprite(string name, float width, float height)
        {
            this.name = name;
            rect = new Rect(0f, 0f, width, height);
        }

        public Rect rect { get; }
        public float pixelsPerUnit { get { return 100f; } }

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); }
        }
    }
}
