using System;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// XNA-style controller buttons, one bit each.
    /// </summary>
    [Flags]
    public enum Buttons
    {
        A = 1,
        B = 2,
        X = 4,
        Y = 8,
        LeftShoulder = 16,
        RightShoulder = 32,
        LeftTrigger = 64,
        RightTrigger = 128,
        Back = 256
    }
}
