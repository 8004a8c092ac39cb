// Stand-in for InControl.TwoAxisInputControl (InControl input plug-in), for running the game
// without Unity. Value is set by the example (no real controller is read).
using UnityEngine;

namespace InControl
{
    public class TwoAxisInputControl
    {
        public Vector2 Value { get; set; }
    }
}
