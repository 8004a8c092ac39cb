// Stand-in for InControl.OneAxisInputControl (InControl input plug-in), for running the game
// without Unity. IsPressed is set by the example (no real controller is read).
namespace InControl
{
    public class OneAxisInputControl
    {
        public bool IsPressed { get; set; }

        public static implicit operator bool(OneAxisInputControl instance)
        {
            return instance.IsPressed;
        }
    }
}
