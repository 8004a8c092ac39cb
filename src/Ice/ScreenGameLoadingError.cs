/*
 * Tells the player the game could not be loaded and offers an OK button. OK, Escape and controller
 * Back or B all lead to a new main screen.
 */
using BlueTween;

namespace Ice
{
	public class ScreenGameLoadingError : Screen
	{
		Button text;
		Button ok;

		public ScreenGameLoadingError()
		{
		}

        void InitializeTiny()
        {
            text = new Button
            {
                Text = "COULD NOT LOAD GAME =[",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.4f),
                Font = "fonts/quadfont",
                Size = 80f,
                Color = XnaColors.Orange
            };

            ok = new Button
            {
                Text = "OK",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
                Font = "fonts/quadfont",
                Size = 100f,
                Color = XnaColors.YellowGreen
            };
        }

        /// <summary>
        /// Same positions as the tiny layout, with smaller text.
        /// </summary>
        void InitializeTablet()
        {
            text = new Button
            {
                Text = "COULD NOT LOAD GAME =[",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.4f),
                Font = "fonts/quadfont",
                Size = 60f,
                Color = XnaColors.Orange
            };

            ok = new Button
            {
                Text = "OK",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
                Font = "fonts/quadfont",
                Size = 80f,
                Color = XnaColors.YellowGreen
            };
        }

		public override void Initialize()
		{
		    if(IceCore.Resolution.TinyMode)
		    {
                InitializeTiny();
		    }
        else if(IceCore.Resolution.TabletMode)
        {
            InitializeTablet();
        }

      // Sending OK through OnBackKey gives clicks and back input one shared exit path.
      ok.Clicked += OnBackKey;
		  
		  AddElement(text);
		  AddElement(ok);
		  
		  // Only OK is registered, so it is always the selection while a controller is connected.
		  RegisterButton(ok);
		  
		  base.Initialize();
		}
		
		protected override void OnBackKey()
		{
			// A fresh main screen is built each time.
			IceCore.ScreenManager.ChangeScreen(new ScreenMain());
			base.OnBackKey();
		}
	}
}
