/*
 * Shows a loading label and starts loading Game half a second later. When loading reports back, it
 * either runs Callback or replaces itself with the load error screen.
 */
using System;
using BlueTween;
using UnityEngine;


namespace Ice
{
	public class ScreenGameLoading : Screen
	{
		public IceGame Game;
		public Action Callback;

		Button buttonLoading;
		bool loaded;
		bool loading;
		float elapsed;
		bool success;

		public ScreenGameLoading()
		{
		}

        void InitializeTiny()
        {
            buttonLoading = new Button
            {
                Text = "LOADING...",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.5f),
                Font = "fonts/quadfont",
                Size = 100f,
                Color = XnaColors.Orange
            };
        }

        void InitializeNormal()
		{
			buttonLoading = new Button
			{
				Text = "LOADING...",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.5f),
				Font = "fonts/quadfont",
				Size = 70f,
				Color = XnaColors.Orange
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

			AddElement(buttonLoading);
			
			base.Initialize();
		}

		public override void Update(float dt)
		{
			elapsed += dt;

			// The loading flag makes sure the threaded start is requested only once.
			if(elapsed > 0.5f && !loading)
			{
				loading = true;
				// The completion lambda only records the result; Update acts on it the next time
				// it runs.
				IceCore.StartGameThreaded(Game, (success) => 
				{ 
					this.success = success;
					this.loaded = true;
				});
			}

			if(loaded)
			{
				// Reset first, so each result is handled once and later frames stay idle.
				loaded = false;

				if(success)
				{
					Callback.Invoke();
				}
				else
				{
					IceCore.ScreenManager.ChangeScreen(new ScreenGameLoadingError());
				}
			}
			
			base.Update(dt);
		}
	}
}
