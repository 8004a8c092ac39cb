/*
 * Builds the about screen: a title, credit lines that open external pages, a support link and a
 * back arrow. Their sizes come from one of two layouts, chosen by TinyMode. Initialize creates the
 * buttons, wires their click handlers, adds them and registers three for controller navigation,
 * then initializes the children. Leaving the screen, by the arrow or by any back input, swaps in a
 * new main screen.
 */
#pragma warning disable 0168
#pragma warning disable 0219

using System;
using BlueTween;
using UnityEngine;
#pragma warning disable 0168
#pragma warning disable 0219

namespace Ice
{
	public class ScreenAbout : Screen
	{
		Button logo;
		Button author;
		Button twitter;
		Button twitter2;
		Button support;
		Button back;

		int step;

		public ScreenAbout()
		{
		}

        /// <summary>
        /// Uses the same texts as the normal layout, with larger text for every element except the
        /// logo; the lines above the support link sit slightly higher.
        /// </summary>
        void InitializeTiny()
        {
            logo = new Button
            {
                Text = "ICE",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.20f),
                Font = "fonts/quadfont",
                Size = 200f,
                Color = XnaColors.DeepSkyBlue
            };

            author = new Button
            {
                Text = "CREATED BY JOHN DOE",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.43f),
                Font = "fonts/quadfont",
                Size = 75f,
                Color = XnaColors.WhiteSmoke
            };
            
            twitter = new Button
            {
                Text = "[ HE IS AWESOME, YOU SHOULD FOLLOW HIM! ]",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.55f),
				Font = "fonts/quadfont",
				Size = 40f,
                Color = XnaColors.WhiteSmoke
            };
            
            twitter2 = new Button
            {
                Text = "@EXAMPLEDEV",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.7f),
                Font = "fonts/quadfont",
                Size = 70f,
                Color = XnaColors.DeepSkyBlue
            };

            support = new Button
            {
                Text = "CONTACT SUPPORT",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.90f),
                Font = "fonts/quadfont",
                Size = 50f,
                Color = XnaColors.YellowGreen
            };

            back = new Button
            {
                Text = "<<",
                Position = IceCore.Resolution.Size.Part(0.10f, 0.1f),
                Font = "fonts/quadfont",
                Size = 100,
                Color = XnaColors.WhiteSmoke
            };
        }

        void InitializeNormal()
		{
			logo = new Button
			{
				Text = "ICE",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.25f),
				Font = "fonts/quadfont",
				Size = 200f,
				Color = XnaColors.DeepSkyBlue
			};

			author = new Button
			{
				Text = "CREATED BY JOHN DOE",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.5f),
				Font = "fonts/quadfont",
				Size = 50f,
				Color = XnaColors.WhiteSmoke
			};
			
			twitter = new Button
			{
				Text = "[ HE IS AWESOME, YOU SHOULD FOLLOW HIM! ]",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.6f),
				Font = "fonts/quadfont",
				Size = 30f,
				Color = XnaColors.WhiteSmoke
			};
			
			twitter2 = new Button
			{
				Text = "@EXAMPLEDEV",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.75f),
				Font = "fonts/quadfont",
				Size = 60f,
				Color = XnaColors.DeepSkyBlue
			};

			support = new Button
			{
				Text = "CONTACT SUPPORT",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.9f),
				Font = "fonts/quadfont",
				Size = 40f,
				Color = XnaColors.YellowGreen
			};

			back = new Button
			{
				Text = "<<",
				Position = IceCore.Resolution.Size.Part(0.10f, 0.1f),
				Font = "fonts/quadfont",
				Size = 70,
				Color = XnaColors.WhiteSmoke
			};
        }
		
		public override void Initialize()
		{
		    // The layout must be built first, because the subscriptions below attach to the Button
		    // instances these methods create.
		    if(IceCore.Resolution.TinyMode)
		    {
                InitializeTiny();
		    }
		    else
		    {
                InitializeNormal();
		    }

          // Clicking the arrow goes through the same OnBackKey as Escape and the controller back
          // buttons.
          back.Clicked += OnBackKey;
		  		author.Clicked += ShowMyWebsite;
		  		// Both social lines share one handler and open the same page.
		  		twitter.Clicked += ShowTwitter;
      		twitter2.Clicked += ShowTwitter;
		  
		  		support.Clicked += ShowSupportEmail; 
		  
		  		// Insertion order is also the update and draw order.
		  		AddElement(logo);
		  		AddElement(author);
		  		AddElement(twitter);
		  		AddElement(twitter2);
		  		AddElement(support);
		  		AddElement(back);
		  
		  		// Only these three can be selected with a controller. The logo, the long social
		  		// line and the arrow are skipped; the player leaves with Back or B.
		  		RegisterButton(author);
		  		RegisterButton(twitter2);
		  		RegisterButton(support);
		  
		  		// Must come after the AddElement calls, since it initializes only elements already
		  		// in the list.
		  		base.Initialize();
		}
		
		protected override void OnBackKey()
		{
			// Replaces this screen with a new main screen each time.
			IceCore.ScreenManager.ChangeScreen(new ScreenMain());
			base.OnBackKey();
		}
		
		public override void Update(float dt)
		{
			base.Update(dt);
		}
		 
		void ShowMyWebsite() { Application.OpenURL("http://studio.example/"); }
		void ShowTwitter() { Application.OpenURL("https://twitter.com/exampledev"); }
		void ShowSupportEmail() { Application.OpenURL("http://studio.example/ice/support.html"); }

		string MyEscapeURL(string url) 
		{ 
			return WWW.EscapeURL(url).Replace("+", "%20");
		}

		void UpdateSecret(float dt)
		{
		}
	}
}
