/*
 * Shows a controller overview picture with an OK button, sized by layout mode. Both OK and any
 * back input run the Callback supplied by whoever opened the screen.
 */
using System;
using BlueTween;

namespace Ice
{
	public class ScreenControllerOverview : Screen
	{
		public Action Callback;

		ButtonImage image1;
		Button ok;

		public ScreenControllerOverview()
		{
		}

        void InitializeTiny()
        {
            image1 = new ButtonImage
            {
                Texture = SpriteImageProvider.instance.ControllerOverview,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.5f),
                Size = 1100f,
                Color = XnaColors.White,
                DisableShadow = true,
				IgnoreTap = true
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
        /// Identical to the tiny layout apart from a smaller OK label.
        /// </summary>
        void InitializeTablet()
        {
            image1 = new ButtonImage
            {
                Texture = SpriteImageProvider.instance.ControllerOverview,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.5f),
                Size = 1100f,
                Color = XnaColors.White,
                DisableShadow = true,
				IgnoreTap = true
            };

            ok = new Button
            {
                Text = "OK",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
                Font = "fonts/quadfont",
                Size = 90f,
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

      // Subscribes whatever delegate Callback holds right now, so Callback must be set before
      // Initialize. Assigning it later changes OnBackKey but not the OK button.
      ok.Clicked += Callback;
		
			AddElement(image1);
			AddElement(ok);
			
			// Only OK is registered; the image cannot be selected.
			RegisterButton(ok);
			
			base.Initialize();
		}
		
		protected override void OnBackKey()
		{
            // Reads Callback at call time, unlike the OK subscription.
            Callback.Invoke();
			base.OnBackKey();
		}
	}
}
