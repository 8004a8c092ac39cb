/*
 * Presents the premium offer and starts its purchase. The screen shows a headline and feature
 * lines, a buy button that calls StoreLogic, the store's localized price when known, and a Later
 * button. Layout sizes depend on TinyMode. The screen never receives the purchase result directly:
 * Update polls IceCore.IsPremium every frame and pops the screen once premium is active. Later and
 * every back input pop it too.
 */
using UnityEngine;
using BlueTween;

namespace Ice
{
	public class ScreenBuyPremium : Screen
	{
		Button title;
		Button text1;
		Button text2;
		Button text3;
		Button text4;
		Button buy;
		Button price;
		Button later;
		Button restore;

		public ScreenBuyPremium()
		{
		}

        /// <summary>
        /// Most text here is larger than in the normal layout; the title is the exception and is
        /// smaller.
        /// </summary>
        void InitializeTiny()
        {
            title = new Button
            {
                Text = "HELLO!",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.1f),
                Font = "fonts/quadfont",
                Size = 60f,
                Color = XnaColors.Orange
            };

            text1 = new Button
            {
                Text = "YOU NEED PREMIUM",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.23f),
                Font = "fonts/quadfont",
                Size = 70f,
                Color = XnaColors.YellowGreen
            };

            text2 = new Button
            {
                Text = "TO PLAY ON LARGER WORLDS",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.35f),
                Font = "fonts/quadfont",
                Size = 50f,
                Color = XnaColors.WhiteSmoke
            };

            text3 = new Button
            {
                Text = "AND REMOVE ADVERTISMENTS",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.46f),
                Font = "fonts/quadfont",
                Size = 40f,
                Color = XnaColors.WhiteSmoke
            };

            text4 = new Button
            {
                Text = "+ FAST FORWARD MODE",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.56f),
                Font = "fonts/quadfont",
                Size = 40f,
                Color = XnaColors.WhiteSmoke
            };

            buy = new Button
            {
                Text = "BUY NOW!",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.7f),
                Font = "fonts/quadfont",
                Size = 90f,
                Color = XnaColors.DeepSkyBlue
            };

            price = new Button
            {
                Text = "[NOT AVAILABLE]",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.8f),
                Font = "fonts/quadfont",
                Size = 40f,
                Color = XnaColors.WhiteSmoke
            };

            restore = new Button
            {
                Text = "[RESTORE]",
                Position = IceCore.Resolution.Size.Part(0.86f, 0.7f),
                Font = "fonts/quadfont",
                Size = 50f,
                Color = XnaColors.WhiteSmoke
            };

            later = new Button
            {
                Text = "LATER",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.92f),
                Font = "fonts/quadfont",
                Size = 50f,
                Color = XnaColors.WhiteSmoke
            };
        }

        void InitializeNormal() 
		{
			title = new Button
			{
				Text = "HELLO!",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.12f),
				Font = "fonts/quadfont",
				Size = 70f,
				Color = XnaColors.Orange
			};
			
			text1 = new Button
			{
				Text = "YOU NEED PREMIUM",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.25f),
				Font = "fonts/quadfont",
				Size = 60f,
				Color = XnaColors.YellowGreen
			};

			text2 = new Button
			{
				Text = "TO PLAY ON LARGER WORLDS",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.38f),
				Font = "fonts/quadfont",
				Size = 50f,
				Color = XnaColors.WhiteSmoke
			};

			text3 = new Button
			{
				Text = "AND REMOVE ADVERTISMENTS",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.48f),
				Font = "fonts/quadfont",
				Size = 35f,
				Color = XnaColors.WhiteSmoke
			};

			text4 = new Button
			{
				Text = "+ FAST FORWARD MODE",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.57f),
				Font = "fonts/quadfont",
				Size = 35f,
				Color = XnaColors.WhiteSmoke
			};
			
			buy = new Button
			{
				Text = "BUY NOW!",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.7f),
				Font = "fonts/quadfont",
				Size = 80f,
				Color = XnaColors.DeepSkyBlue
			};
			
			price = new Button
			{
				Text = "[NOT AVAILABLE]",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.79f),
				Font = "fonts/quadfont",
				Size = 40f,
				Color = XnaColors.WhiteSmoke
			};

			restore = new Button
			{
				Text = "[RESTORE]",
				Position = IceCore.Resolution.Size.Part(0.86f, 0.7f),
				Font = "fonts/quadfont",
				Size = 30f,
				Color = XnaColors.WhiteSmoke
			};
			
			later = new Button
			{
				Text = "LATER",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.9f),
				Font = "fonts/quadfont",
				Size = 45f,
				Color = XnaColors.WhiteSmoke
			};
        }

		public override void Initialize()
		{
		    if(IceCore.Resolution.TinyMode)
		    {
                InitializeTiny();
		    }
		    else
		    {
                InitializeNormal();
		    }
			
			buy.Clicked += () => 
			{
				// Only starts the purchase; success is detected later by the IsPremium check in
				// Update.
				StoreLogic.instance.BuyPremium();
			};
			
			later.Clicked += () => 
			{
				// Pops rather than changing screens, so control returns to whichever screen pushed
				// this one.
				IceCore.ScreenManager.PopScreen();
			};
			
			// Without store metadata the price line keeps its placeholder. The lookup happens
			// once, during Initialize, so a price that arrives later does not appear while this
			// screen is open.
			if(StoreLogic.instance.PremiumMetadata != null)
			{
				// A localized price string of 1.99, for example, is shown as [1.99].
				price.Text = "[" + StoreLogic.instance.PremiumMetadata.localizedPriceString + "]";
			}

			AddElement(title);
			AddElement(text1);
			AddElement(text2);
			AddElement(text3);
			AddElement(text4);
			AddElement(price);
			AddElement(buy);
			AddElement(later);
			
			// With two registered buttons, controller up and down simply switch between buy and
			// later.
			RegisterButton(buy);
			RegisterButton(later);
			
			base.Initialize();
		}

		public override void Update(float dt)
		{
			// Checked before the children update, so the screen closes on the first frame premium
			// is seen.
			if(IceCore.IsPremium)
			{
				IceCore.ScreenManager.PopScreen();
			}

			base.Update(dt);
		}
		
		protected override void OnBackKey()
		{
			// Back input does the same as Later.
			IceCore.ScreenManager.PopScreen();
            base.OnBackKey();
		}
	}
}
