/*
 * Builds the game-over screen, which reports the elapsed play time and the player team's points
 * and offers one OK button that leads back to the main menu. Initialize first removes the
 * recent-game save and clears GameStarted. It then builds the tiny or normal layout, attaches the
 * OK handler and adds the elements before calling the base. The OK button and the back key both
 * end the game and switch to ScreenMain.
 */
using System;

namespace Ice
{
    public class ScreenOver : Screen
    {
        public ScreenOver()
        {
        }

        private Button over;
        private Button text1;
        private Button stat1;
        private Button stat2;
        private Button exit;

        /// <summary>
        /// Tiny-mode layout: same texts, colors and positions as InitializeNormal, with larger
        /// fonts for the title, the subtitle and OK. Part(0.5f, y) places each label at the
        /// horizontal center and at fraction y of the screen height.
        /// </summary>
        private void InitializeTiny()
        {
            over = new Button
            {
                Text = "GAME OVER",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.2f),
                Font = "fonts/quadfont",
                Size = 110,
                Color = XnaColors.Orange
            };

            text1 = new Button
            {
                Text = "YOU LOST ALL YOUR BASES =[",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.32f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.WhiteSmoke
            };

            // TotalTime is read as seconds, and only the Hours, Minutes and Seconds parts are
            // printed, each padded to two digits, so 3725 seconds shows as TIME: 01:02:05.
            var time = TimeSpan.FromSeconds(IceCore.Game.TotalTime);
            stat1 = new Button
            {
                Text = "TIME: " + string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds),
                Position = IceCore.Resolution.Size.Part(0.5f, 0.5f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.WhiteSmoke
            };

            // Points are read once when the screen is built; no code here refreshes the label
            // afterwards.
            stat2 = new Button
            {
                Text = "POINTS: " + IceCore.Game.PlayerTeam.Points,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.65f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.WhiteSmoke
            };

            exit = new Button
            {
                Text = "OK",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
                Font = "fonts/quadfont",
                Size = 100,
                Color = XnaColors.YellowGreen
            };
        }

        private void InitializeNormal()
        {
            over = new Button
            {
                Text = "GAME OVER",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.2f),
                Font = "fonts/quadfont",
                Size = 100,
                Color = XnaColors.Orange
            };

            text1 = new Button
            {
                Text = "YOU LOST ALL YOUR BASES =[",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.32f),
                Font = "fonts/quadfont",
                Size = 40,
                Color = XnaColors.WhiteSmoke
            };

            var time = TimeSpan.FromSeconds(IceCore.Game.TotalTime);
            stat1 = new Button
            {
                Text = "TIME: " + string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds),
                Position = IceCore.Resolution.Size.Part(0.5f, 0.5f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.WhiteSmoke
            };

            stat2 = new Button
            {
                Text = "POINTS: " + IceCore.Game.PlayerTeam.Points,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.65f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.WhiteSmoke
            };

            exit = new Button
            {
                Text = "OK",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
                Font = "fonts/quadfont",
                Size = 90,
                Color = XnaColors.YellowGreen
            };
        }

        /// <summary>
        /// The layout call has to come before the Clicked subscription and the AddElement calls,
        /// because the buttons they use are only created inside InitializeTiny or InitializeNormal.
        /// </summary>
        public override void Initialize()
        {
            IceCore.SaveManager.RemoveRecentGame();
            IceCore.Game.GameStarted = false;

            if (IceCore.Resolution.TinyMode)
            {
                InitializeTiny();
            }
            else
            {
                InitializeNormal();
            }

            // The OK handler removes the recent game again, switches to ScreenMain and then calls
            // EndGame; OnBackKey runs EndGame and ChangeScreen in the opposite order.
            exit.Clicked += () =>
            {
                IceCore.SaveManager.RemoveRecentGame();
                IceCore.ScreenManager.ChangeScreen(new ScreenMain());
                IceCore.EndGame();
            };

            AddElement(over);
            AddElement(text1);
            AddElement(stat1);
            AddElement(stat2);
            AddElement(exit);

            // Only the OK button goes to RegisterButton; the four text labels are passed only to
            // AddElement.
            RegisterButton(exit);

            base.Initialize();
        }

        protected override void OnBackKey()
        {
            IceCore.EndGame();
            IceCore.ScreenManager.ChangeScreen(new ScreenMain());
            base.OnBackKey();
        }
    }
}
