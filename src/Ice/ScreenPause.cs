/*
 * Builds the pause menu. Resume pops it, settings pushes ScreenSettings on top, mute flips the
 * saved sound flag, and exit sends an analytics event and returns to the main menu. Update and the
 * exit handler share saveElapsed and gameSaved. The game is written to the recent slot once, after
 * the menu has been open for more than a second. Exit saves again only if that timed save has not
 * happened yet.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace Ice
{
    public class ScreenPause : Screen
    {
        public ScreenPause()
        {
        }

        private Button resume;
        private Button exit;
        private Button settings;
        private Button mute;

        /// <summary>
        /// Seconds added up by Update since this screen was created; compared with 1 to delay the
        /// automatic save.
        /// </summary>
        private float saveElapsed = 0;
        /// <summary>
        /// Set when the timed save in Update runs, so neither later frames nor the exit handler
        /// save a second time.
        /// </summary>
        private bool gameSaved = false;

        private void InitializeTiny()
        {
            resume = new Button
            {
                Text = "RESUME",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.55f),
                Font = "fonts/quadfont",
                Size = 130,
                Color = XnaColors.YellowGreen
            };

            exit = new Button
            {
                Text = "EXIT",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.75f),
                Font = "fonts/quadfont",
                Size = 55,
                Color = XnaColors.WhiteSmoke
            };

            settings = new Button
            {
                Text = "SETTINGS",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.9f),
                Font = "fonts/quadfont",
                Size = 55,
                Color = XnaColors.WhiteSmoke
            };

            // The label shows the action a click would take: UNMUTE while sound is muted, MUTE
            // otherwise.
            mute = new Button
            {
                Text = (IceCore.SaveManager.MuteSound) ? "UNMUTE" : "MUTE",
                Position = IceCore.Resolution.Size.Part(0.9f, 0.08f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.WhiteSmoke
            };
        }

        private void InitializeNormal()
        {
            resume = new Button
            {
                Text = "RESUME",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.6f),
                Font = "fonts/quadfont",
                Size = 80,
                Color = XnaColors.YellowGreen
            };

            exit = new Button
            {
                Text = "EXIT",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.77f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.WhiteSmoke
            };

            settings = new Button
            {
                Text = "SETTINGS",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.9f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.WhiteSmoke
            };

            mute = new Button
            {
                Text = (IceCore.SaveManager.MuteSound) ? "UNMUTE" : "MUTE",
                Position = IceCore.Resolution.Size.Part(0.9f, 0.08f),
                Font = "fonts/quadfont",
                Size = 30,
                Color = XnaColors.WhiteSmoke
            };
        }

        public override void Initialize()
        {
            if (IceCore.Resolution.TinyMode)
            {
                InitializeTiny();
            }
            else
            {
                InitializeNormal();
            }

            // Resume and the back key both just pop this screen off the stack.
            resume.Clicked += () =>
            {
                IceCore.ScreenManager.PopScreen();
            };

            exit.Clicked += () =>
            {
                // If the player exits within the first second, before Update's timed save, the
                // game is saved here instead.
                if (!gameSaved)
                    IceCore.Game.SaveGameToRecent();

                // A custom Unity Analytics event named gameExited records the game settings,
                // whether the game was loaded from the recent slot, whether it is the first play,
                // and the total time; all are read before EndGame is called.
                string str = "gameExited";
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("Difficulty", IceCore.Game.DifficultyMode.ToString());
                dict.Add("WorldSize", IceCore.Game.WorldSize.ToString());
                dict.Add("ControlMode", IceCore.Game.ControlMode.ToString());
                dict.Add("LoadFromRecent", IceCore.Game.LoadFromRecent);
                dict.Add("FirstPlay", IceCore.Game.FirstPlay);
                dict.Add("GameTime", IceCore.Game.TotalTime);
                Analytics.CustomEvent(str, dict);

                IceCore.EndGame();
                IceCore.ScreenManager.ChangeScreen(new ScreenMain());
            };

            mute.Clicked += () =>
            {
                // Flips the saved flag and relabels the button at once, so the label always names
                // the opposite of the current state.
                IceCore.SaveManager.MuteSound = !IceCore.SaveManager.MuteSound;
                mute.Text = (IceCore.SaveManager.MuteSound) ? "UNMUTE" : "MUTE";
            };

            settings.Clicked += () =>
            {
                IceCore.ScreenManager.PushScreen(new ScreenSettings());
            };

            AddElement(resume);
            AddElement(exit);
            AddElement(settings);

            RegisterButton(resume);
            RegisterButton(exit);
            RegisterButton(settings);

            base.Initialize();
        }

        public override void Update(float dt)
        {
            saveElapsed += dt;

            // With a frame time of about 0.0167 seconds (60 fps), saveElapsed passes 1 after
            // roughly 60 frames; from then on gameSaved blocks this branch.
            if (saveElapsed > 1 && !gameSaved)
            {
                gameSaved = true;
                IceCore.Game.SaveGameToRecent();
            }

            base.Update(dt);
        }

        protected override void OnBackKey()
        {
            IceCore.ScreenManager.PopScreen();
            base.OnBackKey();
        }
    }
}
