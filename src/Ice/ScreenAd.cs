/*
 * Shows an advert, then hands control back. After a 0.1 s tween delay it asks AdHandler to show
 * the default ad. Update then invokes Callback exactly once: after more than a second when no ad
 * is showing, or after 15 s regardless.
 */
using System;
using BlueTween;

namespace Ice
{
	public class ScreenAd : Screen
	{
		public Action Callback;

		float elapsed;
		bool didTheJob;

		public ScreenAd(Action callback)
		{
			Callback = callback;
		}

		public override void Initialize()
		{
			var tween = IceCore.TweenManager.CreateTween();

			tween.Wait(TimeSpan.FromSeconds(0.1f));

			tween.Call(() => 
			{
				AdHandler.instance.ShowDefaultAd();
			});

			tween.Start();

			base.Initialize();
		}

		public override void Update(float dt)
		{
			if(didTheJob)
			{
				return;
			}

			elapsed += dt;

			if(elapsed > 1f && !AdHandler.instance.IsShowing())
			{
				didTheJob = true;
				Callback.Invoke();
			}
			else if(elapsed > 15f)
			{
				didTheJob = true;
				Callback.Invoke();
			}
		}
	}
}
