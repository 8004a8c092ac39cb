/*
 * Asks what to do with an existing saved game: resume it, start a new one, or go back to the main
 * screen. Initialize picks a layout by TinyMode, wires the click handlers and adds four elements,
 * but registers only the two choice buttons. Resuming builds an IceGame flagged LoadFromRecent and
 * shows a loading screen. When loading finishes, its callback goes straight to the game for
 * premium users, or first to an ad screen that later starts the game after a short delay.
 */
using System;

namespace Ice
{
	public class ScreenRecentGame : Screen
	{
		private Button text;
		private Button load;
		private Button skip;
		private Button back;

		public ScreenRecentGame()
		{
		}

		/// <summary>
		/// The tiny layout uses larger sizes than the normal one (65/130/65/100 against
		/// 50/80/50/70). It also moves RESUME up to 0.55 and NEW GAME down to 0.85.
		/// </summary>
		private void InitializeTiny()
		{
			text = new Button
			{
				Text = "THERE IS A SAVED GAME",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.25f),
				Font = "fonts/quadfont",
				Size = 65,
				Color = XnaColors.WhiteSmoke,
			};
			load = new Button
			{
				Text = "RESUME",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.55f),
				Font = "fonts/quadfont",
				Size = 130,
				Color = XnaColors.YellowGreen,
			};
			skip = new Button
			{
				Text = "NEW GAME",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
				Font = "fonts/quadfont",
				Size = 65,
				Color = XnaColors.WhiteSmoke,
			};
			back = new Button
			{
				Text = "<<",
				Position = IceCore.Resolution.Size.Part(0.1f, 0.1f),
				Font = "fonts/quadfont",
				Size = 100,
				Color = XnaColors.WhiteSmoke,
			};
		}

		private void InitializeNormal()
		{
			text = new Button
			{
				Text = "THERE IS A SAVED GAME",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.25f),
				Font = "fonts/quadfont",
				Size = 50,
				Color = XnaColors.WhiteSmoke,
			};
			load = new Button
			{
				Text = "RESUME",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.6f),
				Font = "fonts/quadfont",
				Size = 80,
				Color = XnaColors.YellowGreen,
			};
			skip = new Button
			{
				Text = "NEW GAME",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.8f),
				Font = "fonts/quadfont",
				Size = 50,
				Color = XnaColors.WhiteSmoke,
			};
			back = new Button
			{
				Text = "<<",
				Position = IceCore.Resolution.Size.Part(0.1f, 0.1f),
				Font = "fonts/quadfont",
				Size = 70,
				Color = XnaColors.WhiteSmoke,
			};
		}

		/// <summary>
		/// One of the layout methods must run first, because the subscriptions below use the fields
		/// it assigns and would throw on null otherwise.
		/// </summary>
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

			load.Clicked += OnLoad;
			skip.Clicked += OnSkip;
			// The "<<" button shares the back-key handler, so both lead to the same screen change.
			back.Clicked += OnBackKey;

			AddElement(text);
			AddElement(load);
			AddElement(skip);
			AddElement(back);

			// The heading and the "<<" button are added for display but not passed to
			// RegisterButton.
			RegisterButton(load);
			RegisterButton(skip);

			base.Initialize();
		}

		protected override void OnBackKey()
		{
			// Replaces the current screen with a fresh main screen instead of popping back.
			IceCore.ScreenManager.ChangeScreen(new ScreenMain());
			base.OnBackKey();
		}

		/// <summary>
		/// Static: it uses no instance state, only IceCore services.
		/// </summary>
		private static void OnLoad()
		{
			IceGame game = new IceGame
			{
				LoadFromRecent = true,
			};
			IceCore.ScreenManager.ChangeScreen(new ScreenGameLoading
			{
				Game = game,
				Callback = () =>
				{
					// Given to the ad screen to call later; it waits 0.2 s through a tween before
					// switching to the game screen.
					Action showGame = () =>
					{
						var tween = IceCore.TweenManager.CreateTween();
						tween.Wait(TimeSpan.FromSeconds(0.2f));
						tween.Call(() => IceCore.ScreenManager.ChangeScreen(new ScreenGame()));
						tween.Start();
					};

					if (IceCore.IsPremium)
					{
						IceCore.ScreenManager.ChangeScreen(new ScreenGame());
					}
					else
					{
						IceCore.ScreenManager.ChangeScreen(new ScreenAd(showGame));
					}
				},
			});
		}

		private static void OnSkip()
		{
			// Discards the saved game before going to the play screen, so choosing NEW GAME cannot
			// be undone here.
			IceCore.SaveManager.RemoveRecentGame();
			IceCore.ScreenManager.ChangeScreen(new ScreenPlay());
		}
	}
}
