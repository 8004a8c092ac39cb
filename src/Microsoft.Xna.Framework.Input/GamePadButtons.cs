namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// The buttons held on a controller.
    /// </summary>
    public struct GamePadButtons
    {
        internal Buttons buttons;

        public GamePadButtons(Buttons buttons)
        {
            this.buttons = buttons;
        }
    }
}
