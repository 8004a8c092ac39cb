/*
 * Second help page: a heading, the ships image tinted with the team colour and a left-click hint,
 * with NEXT passing the shared ScreenHelpData on to ScreenHelp3.
 */
namespace Ice
{
    /// <summary>
    /// Unit movement explanation.
    /// </summary>
    public class ScreenHelp2 : Screen
    {
        public ScreenHelpData HelpData { get; set; }

        public override void Initialize()
        {
            var text1 = new Button
            {
                Text = "MOVING UNITS",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.15f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.WhiteSmoke,
            };

            // TeamColor is read here during Initialize, so HelpData must be assigned before this
            // screen is initialized; ScreenHelp sets it before calling ChangeScreen.
            var image = new ButtonImage
            {
                Texture = SpriteImageProvider.instance.HelpShipsSprite,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.4f),
                Size = 400f,
                Color = HelpData.TeamColor
            };

            var text2 = new Button
            {
                Text = "LEFT CLICK ON TARGET",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.65f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.Orange,
            };

            var next = new Button
            {
                Text = "NEXT",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
                Font = "fonts/quadfont",
                Size = 80,
                Color = XnaColors.YellowGreen,
            };
            next.Clicked += () =>
            {
                var nextScreen = new ScreenHelp3();
                nextScreen.HelpData = HelpData;
                IceCore.ScreenManager.ChangeScreen(nextScreen);
            };

            // Elements are added in a different order from their vertical layout (heading, NEXT,
            // image, hint).
            AddElement(text1);
            AddElement(next);
            AddElement(image);
            AddElement(text2);

            base.Initialize();
        }

        /// <summary>
        /// Runs the caller's Back callback first, then the base handling; HelpData must not be null
        /// here.
        /// </summary>
        protected override void OnBackKey()
        {
            if (HelpData.Back != null)
                HelpData.Back();

            base.OnBackKey();
        }

        public override void Exit()
        {
            HelpData = null;
            base.Exit();
        }
    }
}
