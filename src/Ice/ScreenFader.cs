/*
 * Fade queues three steps on one tween: a 0.2 s ramp of transparency from 0 to 1, then the action,
 * then a 0.2 s ramp back to 0. The action therefore runs while the screen is fully faded.
 */
using System;
using BlueTween;
using UnityEngine;

using Texture2D = UnityEngine.Texture2D;

namespace Ice
{
	public class ScreenFader
	{
		Texture2D fade;
		float transparency = 0;
		
		public ScreenFader()
		{
		}
		
		public void LoadContent()
		{
			PrepareFade();
		}

		public void Fade(Action action)
		{
			var duration = TimeSpan.FromSeconds(0.2f);
			var tween = IceCore.TweenManager.CreateTween();

			tween.To((val) => 
			{ 
				this.transparency = val; 
			}, 0, 1, duration, LinearEase.Instance);

			tween.Call(action);

			tween.To((val) => 
			{ 
				this.transparency = val; 
			}, 1, 0, duration, LinearEase.Instance);

			tween.Start();
		}

		public void Draw()
		{
		}
		
		void PrepareFade()
		{
		}
	}
}
