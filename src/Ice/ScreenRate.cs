/*
 * Asks the player to rate the game, offering a rate button and a later button. Rating returns to
 * the main menu, sets IsRated and saves, then opens the store page. Later and the back key only
 * return to ScreenMain and leave the flag unchanged.
 */
using BlueTween;

namespace Ice
{
    public class ScreenRate : Screen
    {
        public ScreenRate()
        {
        }

        Button title;
        Button rate;
        Button later;

        /// <summary>
        /// Tiny-mode layout: same positions as InitializeNormal, with larger fonts for all three
        /// labels.
        /// </summary>
        private void InitializeTiny()
        {
            title = new Button
            {
                Text = "WE NEED YOU!",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.2f),
                Font = "fonts/quadfont",
                Size = 90,
                Color = XnaColors.Orange
            };

            rate = new Button
            {
                Text = "RATE THE GAME!",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.6f),
                Font = "fonts/quadfont",
                Size = 110,
                Color = XnaColors.YellowGreen
            };

            later = new Button
            {
                Text = "LATER",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.WhiteSmoke
            };
        }

        private void InitializeNormal()
        {
            title = new Button
            {
                Text = "WE NEED YOU!",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.2f),
                Font = "fonts/quadfont",
                Size = 70,
                Color = XnaColors.Orange
            };

            rate = new Button
            {
                Text = "RATE THE GAME!",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.6f),
                Font = "fonts/quadfont",
                Size = 90,
                Color = XnaColors.YellowGreen
            };

            later = new Button
            {
                Text = "LATER",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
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

            // The screen change is requested first, then IsRated is stored and saved, and only
            // after that does ShowRate leave for the store.
            rate.Clicked += () =>
            {
                IceCore.ScreenManager.ChangeScreen(new ScreenMain());
                IceCore.SaveManager.IsRated = true;
                IceCore.SaveManager.Save();
                ShowRate();
            };

            // Later just leaves; IsRated stays unchanged.
            later.Clicked += () =>
            {
                IceCore.ScreenManager.ChangeScreen(new ScreenMain());
            };

            AddElement(title);
            AddElement(rate);
            AddElement(later);

            // Only the two actionable buttons go to RegisterButton; the title is only added as an
            // element.
            RegisterButton(rate);
            RegisterButton(later);

            base.Initialize();
        }

        protected override void OnBackKey()
        {
            IceCore.ScreenManager.ChangeScreen(new ScreenMain());
            base.OnBackKey();
        }

        private void ShowRate()
        {
            UnityEngine.Application.OpenURL("market://details?id=com.jalromex.ice");
        }
    }
}
