namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// One controller's state in one update; the default value is a disconnected controller.
    /// </summary>
    public struct GamePadState
    {
        public bool IsConnected { get; set; }
        public GamePadButtons Buttons { get; set; }
        public GamePadDPad DPad { get; set; }
        public GamePadThumbSticks ThumbSticks { get; set; }

        /// <summary>
        /// True if every button in the given flags is held.
        /// </summary>
        public bool IsButtonDown(Buttons button)
        {
            return (Buttons.buttons & button) == button;
        }

        public bool IsButtonUp(Buttons button)
        {
            return !IsButtonDown(button);
        }
    }
}
