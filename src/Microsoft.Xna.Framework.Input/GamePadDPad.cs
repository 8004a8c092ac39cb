/*
 * Four D-pad direction flags that only the constructor sets, since the setters are private;
 * nothing stops opposite directions both being true, and the default value holds all four false.
 */
namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// The D-pad directions held on a controller.
    /// </summary>
    public struct GamePadDPad
    {
        public bool Up { get; private set; }
        public bool Down { get; private set; }
        public bool Left { get; private set; }
        public bool Right { get; private set; }

        public GamePadDPad(bool up, bool down, bool left, bool right)
        {
            Up = up;
            Down = down;
            Left = left;
            Right = right;
        }
    }
}
