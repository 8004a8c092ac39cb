/*
 * Shows the first page of the keyboard and mouse help sequence: six text buttons stacked at the
 * horizontal centre, with NEXT handing the same ScreenHelpData on to ScreenHelp2. The back key
 * runs the caller's Back callback, and Exit drops this screen's reference to the shared data.
 */
namespace Ice
{
    public class ScreenHelp : Screen
    {
        public ScreenHelpData HelpData { get; set; }

        public override void Initialize()
        {
            // Positions are fractions passed to Part of the resolution size: x stays at 0.5 and y
            // runs from 0.15 for this heading to 0.85 for NEXT.
            var text1 = new Button
            {
                Text = "MOVING CAMERA",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.15f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.WhiteSmoke,
            };

            var text2 = new Button
            {
                Text = "W, S, A, D",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.3f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.Orange,
            };

            var textOr = new Button
            {
                Text = "OR",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.4f),
                Font = "fonts/quadfont",
                Size = 30,
                Color = XnaColors.WhiteSmoke,
            };

            var text3 = new Button
            {
                Text = "RIGHT MOUSE BUTTON",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.5f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.Orange,
            };
            var text4 = new Button
            {
                Text = "SCROLL TO ZOOM",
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
            // The handler reads HelpData when NEXT is clicked, not when it is subscribed, so the
            // object passed on is whatever this screen holds at click time; Initialize itself
            // never touches HelpData.
            next.Clicked += () =>
            {
                var nextScreen = new ScreenHelp2();
                nextScreen.HelpData = HelpData;
                IceCore.ScreenManager.ChangeScreen(nextScreen);
            };

            AddElement(text1);
            AddElement(text2);
            AddElement(textOr);
            AddElement(text3);
            AddElement(text4);
            AddElement(next);

            base.Initialize();
        }

        protected override void OnBackKey()
        {
            // Only the callback is null-checked; HelpData itself must be set before the back key
            // reaches this screen.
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
