/*
 * Main menu screen. It builds its controls in a tiny, tablet or normal layout, wires each control
 * to a handler in the second part of the class and registers them with the screen. From here the
 * player starts or resumes a game, opens help, settings, achievements or the about page, toggles
 * sound, or quits with the back key. Only the tiny and tablet layouts create the settings and back
 * buttons, so Initialize wires those two only when they exist. The mute label is read from
 * SaveManager when it is built, on every Start and after each toggle.
 */
using Trollpants.CloudOnce;

namespace Ice
{
	public partial class ScreenMain : Screen
	{
		Button logo;
		Button start;
		Button help;
		Button settings;
		ButtonImage achievements;
		Button achievementsLabel;
		Button exit;
		Button mute;
		Button back;
		ButtonImage facebookButton;
		/// <summary>
		/// Limits the achievements icon to one sign-in attempt per ScreenMain instance. Returning
		/// from help builds a new ScreenMain, which starts with this false again.
		/// </summary>
		bool ignoreAchievementsSignIn = false;

		public ScreenMain ()
		{

		}

		/// <summary>
		/// The tiny layout creates all ten controls, including settings and back, at the largest
		/// text sizes.
		/// </summary>
		void InitializeTiny ()
		{
			logo = new Button {
				Text = "ICE", 
				Position = IceCore.Resolution.Size.Part (0.5f, 0.25f), 
				Font = "fonts/quadfont",
				Size = 240f, 
				Color = XnaColors.DeepSkyBlue,
				SingleHighlightMarkerSpace = true,
			};

			start = new Button {
				Text = "START",
				Position = IceCore.Resolution.Size.Part (0.5f, 0.55f), 
				Font = "fonts/quadfont",
				Size = 130f, 
				Color = XnaColors.YellowGreen,
			};

			settings = new Button {
				Text = "SETTINGS",
				Position = IceCore.Resolution.Size.Part (0.5f, 0.75f), 
				Font = "fonts/quadfont",
				Size = 55f, 
				Color = XnaColors.WhiteSmoke,
			};	

			help = new Button {
				Text = "HELP",
				Position = IceCore.Resolution.Size.Part (0.5f, 0.9f), 
				Font = "fonts/quadfont",
				Size = 55f, 
				Color = XnaColors.WhiteSmoke,
			};

			facebookButton = new ButtonImage {
				Texture = SpriteImageProvider.instance.Facebook,
				Position = IceCore.Resolution.Size.Part (0.84f, 0.85f), 
				Size = 80f, 
				Offset = 10f,
				Color = XnaColors.White,
			};

			achievements = new ButtonImage {
				Texture = SpriteImageProvider.instance.AchievementsSprite,
				Position = IceCore.Resolution.Size.Part (0.84f, 0.15f), 
				Size = 120f, 
				Offset = 10f,
				Color = XnaColors.DeepSkyBlue,
			};
			achievementsLabel = new Button {
				Text = "ACHIEVEMENTS",
				Position = IceCore.Resolution.Size.Part (0.84f, 0.3f), 
				Font = "fonts/quadfont",
				Size = 40f, 
				Color = XnaColors.WhiteSmoke,
			};

			exit = new Button {
				Text = "EXIT",
				Position = IceCore.Resolution.Size.Part (0.6f, 0.8f), 
				Font = "fonts/quadfont",
				Size = 50f, 
				Color = XnaColors.WhiteSmoke,
			};

			// The label names the action a click would take: MUTE while sound is on, UNMUTE while
			// it is muted.
			mute = new Button {
				Text = !IceCore.SaveManager.MuteSound ? "MUTE" : "UNMUTE",
				Position = IceCore.Resolution.Size.Part (0.9f, 0.08f), 
				Font = "fonts/quadfont",
				Size = 60f, 
				Color = XnaColors.WhiteSmoke,
			};

			back = new Button {
				Text = "<<",
				Position = IceCore.Resolution.Size.Part (0.1f, 0.1f), 
				Font = "fonts/quadfont",
				Size = 100.0f, 
				Color = XnaColors.WhiteSmoke,
			};
		}

		/// <summary>
		/// The tablet layout also creates all ten controls, with smaller text than the tiny layout.
		/// The achievements icon and label sit further right, at 0.9.
		/// </summary>
		void InitializeTablet ()
		{
			logo = new Button {
				Text = "ICE", 
				Position = IceCore.Resolution.Size.Part (0.5f, 0.25f), 
				Font = "fonts/quadfont",
				Size = 200f, 
				Color = XnaColors.DeepSkyBlue,
				SingleHighlightMarkerSpace = true,
			};

			start = new Button {
				Text = "START",
				Position = IceCore.Resolution.Size.Part (0.5f, 0.6f), 
				Font = "fonts/quadfont",
				Size = 100f, 
				Color = XnaColors.YellowGreen,
			};

			settings = new Button {
				Text = "SETTINGS",
				Position = IceCore.Resolution.Size.Part (0.5f, 0.77f), 
				Font = "fonts/quadfont",
				Size = 50f, 
				Color = XnaColors.WhiteSmoke,
			};	

			help = new Button {
				Text = "HELP",
				Position = IceCore.Resolution.Size.Part (0.5f, 0.9f), 
				Font = "fonts/quadfont",
				Size = 50f, 
				Color = XnaColors.WhiteSmoke,
			};
			
			facebookButton = new ButtonImage {
				Texture = SpriteImageProvider.instance.Facebook,
				Position = IceCore.Resolution.Size.Part (0.84f, 0.85f), 
				Size = 80f, 
				Offset = 10f,
				Color = XnaColors.White,
			};

			achievements = new ButtonImage {
				Texture = SpriteImageProvider.instance.AchievementsSprite,
				Position = IceCore.Resolution.Size.Part (0.9f, 0.15f), 
				Size = 80f, 
				Offset = 10f,
				Color = XnaColors.DeepSkyBlue,
			};
			achievementsLabel = new Button {
				Text = "ACHIEVEMENTS",
				Position = IceCore.Resolution.Size.Part (0.9f, 0.29f), 
				Font = "fonts/quadfont",
				Size = 32f, 
				Color = XnaColors.WhiteSmoke,
			};
			exit = new Button {
				Text = "EXIT",
				Position = IceCore.Resolution.Size.Part (0.5f, 0.8f), 
				Font = "fonts/quadfont",
				Size = 50f, 
				Color = XnaColors.WhiteSmoke,
			};

			mute = new Button {
				Text = !IceCore.SaveManager.MuteSound ? "MUTE" : "UNMUTE",
				Position = IceCore.Resolution.Size.Part (0.9f, 0.08f), 
				Font = "fonts/quadfont",
				Size = 30f, 
				Color = XnaColors.WhiteSmoke,
			};

			back = new Button {
				Text = "<<",
				Position = IceCore.Resolution.Size.Part (0.1f, 0.1f), 
				Font = "fonts/quadfont",
				Size = 70.0f, 
				Color = XnaColors.WhiteSmoke,
			};
		}

		/// <summary>
		/// The normal layout creates no settings or back button and leaves those fields null;
		/// Initialize checks for both.
		/// </summary>
		void InitializeNormal ()
		{
			logo = new Button {
				Text = "ICE", 
				Position = IceCore.Resolution.Size.Part (0.5f, 0.25f), 
				Font = "fonts/quadfont",
				Size = 200f, 
				Color = XnaColors.DeepSkyBlue,
			};

			start = new Button {
				Text = "START",
				Position = IceCore.Resolution.Size.Part (0.5f, 0.6f), 
				Font = "fonts/quadfont",
				Size = 100f, 
				Color = XnaColors.YellowGreen,
			};

			help = new Button {
				Text = "HELP",
				Position = IceCore.Resolution.Size.Part (0.4f, 0.8f), 
				Font = "fonts/quadfont",
				Size = 50f, 
				Color = XnaColors.WhiteSmoke,
			};

			facebookButton = new ButtonImage {
				Texture = SpriteImageProvider.instance.Facebook,
				Position = IceCore.Resolution.Size.Part (0.84f, 0.85f), 
				Size = 80f, 
				Offset = 10f,
				Color = XnaColors.White,
			};

			achievements = new ButtonImage {
				Texture = SpriteImageProvider.instance.AchievementsSprite,
				Position = IceCore.Resolution.Size.Part (0.1f, 0.15f), 
				Size = 80f, 
				Offset = 10f,
				Color = XnaColors.DeepSkyBlue,
			};
			achievementsLabel = new Button {
				Text = "ACHIEVEMENTS",
				Position = IceCore.Resolution.Size.Part (0.1f, 0.2f), 
				Font = "fonts/quadfont",
				Size = 28f, 
				Color = XnaColors.WhiteSmoke,
			};

			exit = new Button {
				Text = "EXIT",
				Position = IceCore.Resolution.Size.Part (0.6f, 0.8f), 
				Font = "fonts/quadfont",
				Size = 50f, 
				Color = XnaColors.WhiteSmoke,
			};

			mute = new Button {
				Text = !IceCore.SaveManager.MuteSound ? "MUTE" : "UNMUTE",
				Position = IceCore.Resolution.Size.Part (0.9f, 0.08f), 
				Font = "fonts/quadfont",
				Size = 30f, 
				Color = XnaColors.WhiteSmoke,
			};
		}

		/// <summary>
		/// TinyMode is tested first, then TabletMode, and anything else gets the normal layout. A
		/// resolution flagged both tiny and tablet therefore uses the tiny layout.
		/// </summary>
		public override void Initialize ()
		{
			if (IceCore.Resolution.TinyMode) {
				InitializeTiny ();
			} else if (IceCore.Resolution.TabletMode) {
				InitializeTablet ();
			} else {
				InitializeNormal ();
			}

			start.Clicked += OnStart;
			help.Clicked += OnHelp;
			achievements.Clicked += OnAchievements;
			achievementsLabel.Clicked += OnAchievementsClick;
			facebookButton.Clicked += OnFacebook;
			exit.Clicked += OnExit;
			mute.Clicked += OnMute;

			AddElement (logo);
			AddElement (start);
			AddElement (help);
			AddElement (achievements);
			AddElement (achievementsLabel);
			AddElement (facebookButton);
			AddElement (exit);
			AddElement (mute);

			RegisterButton (start);
			// When settings exists it is registered right after start. back, when present, gets
			// its handler and is added as an element but is not registered.
			if (settings != null) {
				settings.Clicked += OnSettings;
				AddElement (settings);
				RegisterButton (settings);
			}
			RegisterButton (exit);
			RegisterButton (help);
			RegisterButton (facebookButton);
			RegisterButton (achievements);
			RegisterButton (achievementsLabel);
			RegisterButton (mute);

			if (back != null) {
				back.Clicked += OnBack;
				AddElement (back);
			}

			base.Initialize ();
		}

		/// <summary>
		/// Start runs when the screen is first shown. It runs again when ScreenManager pops a
		/// screen pushed over this one, such as ScreenSettings from OnSettings, so the label picks
		/// up a mute change made there.
		/// </summary>
		public override void Start ()
		{
			mute.Text = !IceCore.SaveManager.MuteSound ? "MUTE" : "UNMUTE";
			base.Start ();
		}

		protected override void OnBackKey ()
		{                       
			// Application.Quit ends the Unity player; the base handler still runs afterwards
			// within this call.
			UnityEngine.Application.Quit();
			base.OnBackKey ();
		}
	}

	public partial class ScreenMain
	{
		void OnFacebook ()
		{
			IceCore.ScreenManager.ChangeScreen(new ScreenAbout());
		}

		/// <summary>
		/// The settings screen is pushed rather than changed to. This menu stays on the stack,
		/// stopped but not exited, and resumes through Start when settings is popped.
		/// </summary>
		void OnSettings ()
		{
			IceCore.ScreenManager.PushScreen(new ScreenSettings());
		}

		/// <summary>
		/// A saved recent game sends START to ScreenRecentGame; otherwise it goes straight to
		/// ScreenPlay.
		/// </summary>
		void OnStart ()
		{
			if (IceCore.SaveManager.HasRecentGame ()) {
				IceCore.ScreenManager.ChangeScreen (new ScreenRecentGame ());
			} else {
				IceCore.ScreenManager.ChangeScreen (new ScreenPlay ());
			}
		}

		/// <summary>
		/// Icon handler. The first click while signed out asks CloudOnce to sign in and sets
		/// ignoreAchievementsSignIn. Any later click opens the achievements overlay, even if still
		/// signed out. Example: click one while signed out calls SignIn; click two, still signed
		/// out, calls ShowOverlay.
		/// </summary>
		void OnAchievements()
		{
			if (!Cloud.IsSignedIn && !ignoreAchievementsSignIn) {
				ignoreAchievementsSignIn = true;
				Cloud.SignIn (true, null);
			} else {
				Cloud.Achievements.ShowOverlay ();
			}
		}

		/// <summary>
		/// The label handler has no such flag, so every click while signed out tries to sign in
		/// again.
		/// </summary>
		void OnAchievementsClick(){
			if (!Cloud.IsSignedIn) {
				Cloud.SignIn (true, null);
			} else {
				Cloud.Achievements.ShowOverlay ();
			}
		}

		/// <summary>
		/// One ScreenHelpData is built and shared by every help page. Back and Finished each build
		/// a new ScreenMain instead of popping, because the help pages replace this screen through
		/// ChangeScreen. The controller check runs twice, once here to pick the first page and once
		/// when finishing. A controller connected during help therefore still leads to the
		/// overview.
		/// </summary>
		void OnHelp()
		{
			var helpData = new ScreenHelpData {
				TeamColor = XnaColors.YellowGreen,
				Back = delegate {
					IceCore.ScreenManager.ChangeScreen(new ScreenMain());
				},
				Finished = delegate {
					if(IceCore.ControllerInput.HasConnectedController){
						IceCore.ScreenManager.ChangeScreen(new ScreenControllerOverview(){
							Callback = delegate {
								IceCore.ScreenManager.ChangeScreen(new ScreenMain());
							}
						});
					}else{
						IceCore.ScreenManager.ChangeScreen(new ScreenMain());
					}
				}
			};
					
			Screen screen;
			if(IceCore.ControllerInput.HasConnectedController){
				screen = new ScreenHelpController(){HelpData = helpData};
			}else{
				screen = new ScreenHelpTouch(){HelpData = helpData};
			}

			IceCore.ScreenManager.ChangeScreen(screen);
		}

		/// <summary>
		/// Gives the on-screen back button the same effect as the hardware back key, which quits
		/// the app.
		/// </summary>
		void OnBack ()
		{
			OnBackKey ();
		}

		void OnMute ()
		{
			// XOR with true flips the flag. false becomes true and the label reads UNMUTE; true
			// becomes false and it reads MUTE.
			IceCore.SaveManager.MuteSound ^= true;
			mute.Text = !IceCore.SaveManager.MuteSound ? "MUTE" : "UNMUTE";
		}

		void OnExit ()
		{
			FacebookOpener.instance.OpenFacebookPage();
		}
	}
}
