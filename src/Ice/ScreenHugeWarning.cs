
/*
 * Warning screen with two ways on: proceed starts a new ScreenGame, while back and the back key
 * return to ScreenPlay. The layout is chosen by TinyMode, and every other mode uses the normal
 * layout.
 */
namespace Ice
{
	public partial class ScreenHugeWarning : Screen
	{
		Button text1;
		Button text2;
		Button text3;
		Button proceed;
		Button back;

		public ScreenHugeWarning ()
		{
		}

		void InitializeTiny ()
		{
		}

		void InitializeNormal ()
		{
			// text1 and text2 are the same orange WARNING! label at the centre, size 140.
			text1 = new Button {
				Text = "WARNING!",
				Position = IceCore.Resolution.Size.Part(0.5f,0.5f),
				Font = "fonts/quadfont",
				Size = 140,
				Color = XnaColors.Orange,
			};
			text2 = new Button {
				Text = "WARNING!",
				Position = IceCore.Resolution.Size.Part(0.5f,0.5f),
				Font = "fonts/quadfont",
				Size = 140,
				Color = XnaColors.Orange,
			};
		}

		public override void Initialize ()
		{
			if (IceCore.Resolution.TinyMode) {
				InitializeTiny ();
			} else {
				InitializeNormal ();
			}

			proceed.Clicked += delegate {
				IceCore.ScreenManager.ChangeScreen(new ScreenGame());		
			};
			back.Clicked += delegate {
				IceCore.ScreenManager.ChangeScreen(new ScreenPlay());		
			};

			AddElement (text1);
			AddElement (text2);
			AddElement (text3);
			AddElement (proceed);
			AddElement (back);
			base.Initialize ();
		}

		protected override void OnBackKey ()
		{                       
			// This only queues the change; ScreenManager applies it on its next Update, after this
			// handler and the base call return.
			IceCore.ScreenManager.ChangeScreen(new ScreenPlay());		
			base.OnBackKey ();
		}
	}
}
