/*
 * Shows the end-of-match victory screen with the elapsed time, the player team's points and an OK
 * button, using one of two size presets chosen by the tiny-resolution flag. Initialize clears the
 * saved recent game and builds the widgets through InitializeTiny or InitializeNormal. It then
 * wires the OK handler, and only after that adds the elements and calls the base initializer.
 * Leaving through OK may pass through a rating screen, while the back key always returns straight
 * to the main screen.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Ice
{
    public class ScreenVictory : Screen
    {

        private Button over;
        private Button stat1;
        private Button stat2;
        private Button exit;

        public override void Initialize()
        {
            // Runs before any widget is built, so the finished match's recent-game entry is
            // dropped, and not saved again on a focus loss, however the player leaves this screen.
            IceCore.SaveManager.RemoveRecentGame();
            // Reset here so the match no longer counts as started while this screen is up.
            IceCore.Game.GameStarted = false;

            if (IceCore.Resolution.TinyMode)
            {
                InitializeTiny();
            }
            else
            {
                InitializeNormal();
            }
            // The handler has to be attached after the layout method runs, because exit is still
            // null until one of them creates it.
            exit.Clicked += () =>
            {
                IceCore.EndGame();

                // The rating prompt appears at most five times in total. With a stored count of 4
                // the count becomes 5 and ScreenRate opens; after that the check fails and
                // ScreenMain opens. A player who has already rated always goes to ScreenMain.
                int rateAskedCount = PlayerPrefs.GetInt("rate_asked_count", 0);

                if (!IceCore.SaveManager.IsRated && rateAskedCount < 5)
                {
                    PlayerPrefs.SetInt("rate_asked_count", rateAskedCount+1);
                    IceCore.ScreenManager.ChangeScreen(new ScreenRate());
                }
                else
                {
                    IceCore.ScreenManager.ChangeScreen(new ScreenMain());
                }

            };

            AddElement(over);
            AddElement(stat1);
            AddElement(stat2);
            AddElement(exit);
            // Only exit is passed to RegisterButton; the other three elements are added without it
            // and have no click handler.
            RegisterButton(exit);

            // Base initialization runs last, after every element has been added.
            base.Initialize();
        }

        protected override void OnBackKey()
        {
            // Ends the game like OK, but never shows the rating prompt or changes its counter.
            IceCore.EndGame();
            IceCore.ScreenManager.ChangeScreen(new ScreenMain());
            base.OnBackKey();
        }

        static Action aff;

        /// <summary>
        /// Uses larger text than the normal layout, with the title higher and the OK button lower.
        /// </summary>
        private void InitializeTiny()
        {
            over = new Button
            {
                Text = "VICTORY!",
                Position = IceCore.Resolution.Size.Part(.5f, .2f),
                Font = "fonts/quadfont",
                Size = 110,
                Color = XnaColors.Orange
            };

            // TotalTime is read as seconds, and each field is padded to two digits, so 3725 is
            // shown as 01:02:05.
            var ts = TimeSpan.FromSeconds(IceCore.Game.TotalTime);


            stat1 = new Button
            {
                Text = "TIME: " + string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds),
                Position = IceCore.Resolution.Size.Part(.5f, .4f),
                Font = "fonts/quadfont",
                Size = 70,
                Color = XnaColors.WhiteSmoke
            };
            stat2 = new Button
            {
                Text = "POINTS: " + IceCore.Game.PlayerTeam.Points,
                Position = IceCore.Resolution.Size.Part(.5f, .55f),
                Font = "fonts/quadfont",
                Size = 70,
                Color = XnaColors.WhiteSmoke
            };

            exit = new Button
            {
                Text = "OK",
                Position = IceCore.Resolution.Size.Part(.5f, .85f),
                Font = "fonts/quadfont",
                Size = 100,
                Color = XnaColors.YellowGreen
            };
        }

        /// <summary>
        /// Builds the same four widgets as the tiny layout with smaller text; the time and points
        /// rows sit at the same heights in both.
        /// </summary>
        private void InitializeNormal()
        {
            over = new Button
            {
                Text = "VICTORY!",
                Position = IceCore.Resolution.Size.Part(.5f, .25f),
                Font = "fonts/quadfont",
                Size = 100,
                Color = XnaColors.Orange
            };

            var ts = TimeSpan.FromSeconds(IceCore.Game.TotalTime);


            stat1 = new Button
            {
                Text = "TIME: " + string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds),
                Position = IceCore.Resolution.Size.Part(.5f, .4f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.WhiteSmoke
            };
            stat2 = new Button
            {
                Text = "POINTS: " + IceCore.Game.PlayerTeam.Points,
                Position = IceCore.Resolution.Size.Part(.5f, .55f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.WhiteSmoke
            };

            exit = new Button
            {
                Text = "OK",
                Position = IceCore.Resolution.Size.Part(.5f, .8f),
                Font = "fonts/quadfont",
                Size = 90,
                Color = XnaColors.YellowGreen
            };
        }

    }
}
