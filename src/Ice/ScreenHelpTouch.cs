/*
 * Two touch-input help pages built the same way as the gamepad ones: fields filled by a tiny or
 * tablet layout method, then added to the screen in Initialize with only NEXT registered.
 * ScreenHelpTouch explains dragging and pinching and opens ScreenHelpTouch2, which shows the
 * team-tinted ships image with a tap hint and opens ScreenHelpTouch3, each passing the same
 * ScreenHelpData along. The back key runs the shared Back callback and Exit drops the page's
 * reference.
 */
using UnityEngine;

namespace Ice
{
    public class ScreenHelpTouch : Screen
    {
        private Button next;
        private Button text1;
        private Button textAnd;
        private Button text3;

        public ScreenHelpData HelpData { get; set; }

        /// <summary>
        /// Tiny sizes are 80 for the two instructions, 50 for AND and 100 for NEXT; the tablet
        /// layout uses 60, 40 and 80 at the same positions.
        /// </summary>
        private void InitializeTiny()
        {
            // Unlike the gamepad page there is no USE heading, so this camera line at y 0.3 is the
            // top element.
            text1 = new Button
            {
                Text = "DRAG TO MOVE CAMERA",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.3f),
                Font = "fonts/quadfont",
                Size = 80,
                Color = XnaColors.Orange,
            };

            textAnd = new Button
            {
                Text = "AND",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.45f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.WhiteSmoke,
            };

            text3 = new Button
            {
                Text = "PINCH TO ZOOM",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.6f),
                Font = "fonts/quadfont",
                Size = 80,
                Color = XnaColors.Orange,
            };

            next = new Button
            {
                Text = "NEXT",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
                Font = "fonts/quadfont",
                Size = 100,
                Color = XnaColors.YellowGreen,
            };
        }

        private void InitializeTablet()
        {
            text1 = new Button
            {
                Text = "DRAG TO MOVE CAMERA",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.3f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.Orange,
            };

            textAnd = new Button
            {
                Text = "AND",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.45f),
                Font = "fonts/quadfont",
                Size = 40,
                Color = XnaColors.WhiteSmoke,
            };

            text3 = new Button
            {
                Text = "PINCH TO ZOOM",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.6f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.Orange,
            };

            next = new Button
            {
                Text = "NEXT",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
                Font = "fonts/quadfont",
                Size = 80,
                Color = XnaColors.YellowGreen,
            };
        }

        public override void Initialize()
        {
            // TinyMode wins when both flags are set; the fields read below are assigned only in
            // these two branches, so one of the modes must be on.
            if (IceCore.Resolution.TinyMode)
            {
                InitializeTiny();
            }
            else if (IceCore.Resolution.TabletMode)
            {
                InitializeTablet();
            }

            // HelpData is read when NEXT is clicked, so the object passed to ScreenHelpTouch2 is
            // whatever this screen holds at that moment.
            next.Clicked += () =>
            {
                var nextScreen = new ScreenHelpTouch2();
                nextScreen.HelpData = HelpData;
                IceCore.ScreenManager.ChangeScreen(nextScreen);
            };

            AddElement(text1);
            AddElement(textAnd);
            AddElement(text3);
            AddElement(next);

            // Only NEXT goes to RegisterButton; the three labels are plain elements.
            RegisterButton(next);

            base.Initialize();
        }

        /// <summary>
        /// HelpData must be set; only its Back callback may be null.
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

    /// <summary>
    /// Second touch page; apart from the tap hint it matches ScreenHelpController2, image placement
    /// and sizes included.
    /// </summary>
    public class ScreenHelpTouch2 : Screen
    {
        private Button next;
        private ButtonImage image;
        private Button text3;

        public ScreenHelpData HelpData { get; set; }

        /// <summary>
        /// Reads HelpData.TeamColor, so HelpData must be assigned before Initialize, as
        /// ScreenHelpTouch does before calling ChangeScreen.
        /// </summary>
        private void InitializeTiny()
        {
            // Tiny places the image at y 0.25 with size 600; tablet uses y 0.35 and size 400,
            // leaving the hint at 0.65 in both.
            image = new ButtonImage
            {
                Texture = SpriteImageProvider.instance.HelpShipsSprite,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.25f),
                Size = 600f,
                Color = HelpData.TeamColor
            };

            text3 = new Button
            {
                Text = "TAP TO MOVE YOUR UNITS",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.65f),
                Font = "fonts/quadfont",
                Size = 70,
                Color = XnaColors.Orange,
            };

            next = new Button
            {
                Text = "NEXT",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
                Font = "fonts/quadfont",
                Size = 100,
                Color = XnaColors.YellowGreen,
            };
        }

        private void InitializeTablet()
        {
            image = new ButtonImage
            {
                Texture = SpriteImageProvider.instance.HelpShipsSprite,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.35f),
                Size = 400f,
                Color = HelpData.TeamColor
            };

            text3 = new Button
            {
                Text = "TAP TO MOVE YOUR UNITS",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.65f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.Orange,
            };

            next = new Button
            {
                Text = "NEXT",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
                Font = "fonts/quadfont",
                Size = 80,
                Color = XnaColors.YellowGreen,
            };
        }

        public override void Initialize()
        {
            // Same mode choice as the first page: TinyMode first, and one of the two must be on
            // for next, image and text3 to exist.
            if (IceCore.Resolution.TinyMode)
            {
                InitializeTiny();
            }
            else if (IceCore.Resolution.TabletMode)
            {
                InitializeTablet();
            }

            // Opens ScreenHelpTouch3 with the same ScreenHelpData, as ScreenHelpController2 also
            // does.
            next.Clicked += () =>
            {
                var nextScreen = new ScreenHelpTouch3();
                nextScreen.HelpData = HelpData;
                IceCore.ScreenManager.ChangeScreen(nextScreen);
            };

            AddElement(image);
            AddElement(text3);
            AddElement(next);

            RegisterButton(next);

            base.Initialize();
        }

        protected override void OnBackKey()
        {
            if (HelpData.Back != null)
                HelpData.Back();

            base.OnBackKey();
        }

        /// <summary>
        /// Drops this page's reference only; ScreenHelpTouch3 keeps the one it was given.
        /// </summary>
        public override void Exit()
        {
            HelpData = null;
            base.Exit();
        }
    }
}
