// Stand-in for InControl.InputManager (InControl input plug-in), for running the game without
// Unity. One shared device whose state the example sets.
namespace InControl
{
    public static class InputManager
    {
        private static readonly InputDevice activeDevice = new InputDevice();

        public static InputDevice ActiveDevice
        {
            get { return activeDevice; }
        }
    }
}
