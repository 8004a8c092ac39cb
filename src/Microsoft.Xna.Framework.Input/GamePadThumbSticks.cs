using UnityEngine;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// The positions of a controller's sticks, -1..1 on each axis.
    /// </summary>
    public struct GamePadThumbSticks
    {
        public Vector2 Left { get; private set; }
        public Vector2 Right { get; private set; }

        public GamePadThumbSticks(Vector2 left, Vector2 right)
        {
            Left = left;
            Right = right;
        }
    }
}
