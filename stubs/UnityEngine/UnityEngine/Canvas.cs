// Stand-in for UnityEngine.Canvas (Unity engine), for running the game without Unity. A
// screen-space canvas at scale 1: UI positions are screen pixels.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }
}
