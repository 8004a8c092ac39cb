/*
 * Settings screen that toggles four stored flags. Sound and controller are kept on
 * IceCore.SaveManager, while spawn limiting and game pace are kept on the static SaveManagerUnity.
 * The layout method reads each flag once to set the starting label, and each toggle handler flips
 * its flag and then rebuilds the label from the new value, so the label follows the stored state.
 * A "[?]" button pushes the help screen on top, and back pops this screen off the stack.
 */
namespace Ice
{
	public class ScreenSettings : Screen
	{
		private Button sound;
		private Button controller;

		/// <summary>
		/// The help button sits just above and to the right of this toggle, at (0.89, 0.42) against
		/// (0.5, 0.45).
		/// </summary>
		private Button spawnLimiting;
		private Button spawnLimitingHelp;

		private Button gamePace;

		private Button back;

		public ScreenSettings()
		{
		}

		/// <summary>
		/// Both layouts use the same positions and differ only in size. Tiny uses 70 for the
		/// toggles and 100 for back, while the tablet layout uses 60 and 70.
		/// </summary>
		private void InitializeTiny()
		{
			sound = new Button
			{
				Text = IceCore.SaveManager.MuteSound ? "SOUND: OFF" : "SOUND: ON",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.3f),
				Font = "fonts/quadfont",
				Size = 70,
				Color = XnaColors.WhiteSmoke,
			};
			spawnLimiting = new Button
			{
				Text = SaveManagerUnity.SpawnRateLimiting ? "LIMIT SHIP SPAWNING: ON" : "LIMIT SHIP SPAWNING: OFF",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.45f),
				Font = "fonts/quadfont",
				Size = 70,
				Color = XnaColors.WhiteSmoke,
			};
			spawnLimitingHelp = new Button
			{
				Text = "[?]",
				Position = IceCore.Resolution.Size.Part(0.89f, 0.42f),
				Font = "fonts/quadfont",
				Size = 50,
				Color = XnaColors.WhiteSmoke,
			};
			gamePace = new Button
			{
				Text = SaveManagerUnity.SlowPace ? "GAME PACE: SLOW" : "GAME PACE: FAST",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.6f),
				Font = "fonts/quadfont",
				Size = 70,
				Color = XnaColors.WhiteSmoke,
			};
			controller = new Button
			{
				Text = IceCore.SaveManager.DisableController ? "CONTROLLER: OFF" : "CONTROLLER: ON",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.75f),
				Font = "fonts/quadfont",
				Size = 70,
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

		private void InitializeTablet()
		{
			sound = new Button
			{
				Text = IceCore.SaveManager.MuteSound ? "SOUND: OFF" : "SOUND: ON",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.3f),
				Font = "fonts/quadfont",
				Size = 60,
				Color = XnaColors.WhiteSmoke,
			};
			spawnLimiting = new Button
			{
				Text = SaveManagerUnity.SpawnRateLimiting ? "LIMIT SHIP SPAWNING: ON" : "LIMIT SHIP SPAWNING: OFF",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.45f),
				Font = "fonts/quadfont",
				Size = 60,
				Color = XnaColors.WhiteSmoke,
			};
			spawnLimitingHelp = new Button
			{
				Text = "[?]",
				Position = IceCore.Resolution.Size.Part(0.89f, 0.42f),
				Font = "fonts/quadfont",
				Size = 50,
				Color = XnaColors.WhiteSmoke,
			};
			gamePace = new Button
			{
				Text = SaveManagerUnity.SlowPace ? "GAME PACE: SLOW" : "GAME PACE: FAST",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.6f),
				Font = "fonts/quadfont",
				Size = 60,
				Color = XnaColors.WhiteSmoke,
			};
			controller = new Button
			{
				Text = IceCore.SaveManager.DisableController ? "CONTROLLER: OFF" : "CONTROLLER: ON",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.75f),
				Font = "fonts/quadfont",
				Size = 60,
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
		/// The layout must be built before subscribing, since the handlers below are attached to
		/// the fields it creates.
		/// </summary>
		public override void Initialize()
		{
			if (IceCore.Resolution.TinyMode)
			{
				InitializeTiny();
			}
			else
			{
				InitializeTablet();
			}

			sound.Clicked += OnSound;
			spawnLimiting.Clicked += OnSpawnLimiting;
			spawnLimitingHelp.Clicked += OnLimitSpawningHelp;
			gamePace.Clicked += OnGamePace;
			controller.Clicked += OnController;
			// The "<<" button shares the back-key handler, so both pop the screen.
			back.Clicked += OnBackKey;

			AddElement(sound);
			AddElement(spawnLimiting);
			AddElement(spawnLimitingHelp);
			AddElement(gamePace);
			AddElement(controller);
			AddElement(back);

			// Every button except "<<" is registered.
			RegisterButton(sound);
			RegisterButton(spawnLimiting);
			RegisterButton(spawnLimitingHelp);
			RegisterButton(gamePace);
			RegisterButton(controller);

			base.Initialize();
		}

		protected override void OnBackKey()
		{
			// Pops instead of building a specific screen, so control returns to whichever screen
			// pushed this one.
			IceCore.ScreenManager.PopScreen();
			base.OnBackKey();
		}

		private void OnSound()
		{
			// The label is read back from the stored value after the flip. The same label strings
			// also appear in both layout methods, so all three places must change together.
			IceCore.SaveManager.MuteSound = !IceCore.SaveManager.MuteSound;
			sound.Text = IceCore.SaveManager.MuteSound ? "SOUND: OFF" : "SOUND: ON";
		}

		private void OnController()
		{
			IceCore.SaveManager.DisableController = !IceCore.SaveManager.DisableController;
			controller.Text = IceCore.SaveManager.DisableController ? "CONTROLLER: OFF" : "CONTROLLER: ON";
		}

		private void OnSpawnLimiting()
		{
			SaveManagerUnity.SpawnRateLimiting = !SaveManagerUnity.SpawnRateLimiting;
			spawnLimiting.Text = SaveManagerUnity.SpawnRateLimiting ? "LIMIT SHIP SPAWNING: ON" : "LIMIT SHIP SPAWNING: OFF";
		}

		/// <summary>
		/// Pushed rather than switched to, so the help screen's pop returns here with this screen
		/// as it was.
		/// </summary>
		private static void OnLimitSpawningHelp()
		{
			IceCore.ScreenManager.PushScreen(new ScreenSpawnLimitHelp());
		}

		private void OnGamePace()
		{
			SaveManagerUnity.SlowPace = !SaveManagerUnity.SlowPace;
			gamePace.Text = SaveManagerUnity.SlowPace ? "GAME PACE: SLOW" : "GAME PACE: FAST";
		}
	}
}
