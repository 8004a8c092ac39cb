// Stand-in for InControl.InputDevice (InControl input plug-in), for running the game without
// Unity. Its controls hold the state the example sets.
namespace InControl
{
    /// <summary>
    /// No controller ever updates these controls, unlike InControl, which refreshes a device's
    /// controls every frame; a set value stays until it is set again.
    /// </summary>
    public class InputDevice
    {
        public TwoAxisInputControl LeftStick { get; } = new TwoAxisInputControl();
        public TwoAxisInputControl RightStick { get; } = new TwoAxisInputControl();
        public InputControl DPadUp { get; } = new InputControl();
        public InputControl DPadDown { get; } = new InputControl();
        public InputControl DPadLeft { get; } = new InputControl();
        public InputControl DPadRight { get; } = new InputControl();
        public InputControl Action1 { get; } = new InputControl();
        public InputControl Action2 { get; } = new InputControl();
        public InputControl Action3 { get; } = new InputControl();
        public InputControl Action4 { get; } = new InputControl();
        public InputControl LeftTrigger { get; } = new InputControl();
        public InputControl RightTrigger { get; } = new InputControl();
        public InputControl LeftBumper { get; } = new InputControl();
        public InputControl RightBumper { get; } = new InputControl();
        public InputControl Command { get; } = new InputControl();
    }
}
