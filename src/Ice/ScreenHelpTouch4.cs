
/*
 * Last page of the touch help sequence: four text lines explaining winning and losing, and a GOT
 * IT! button. Initialize picks the tiny or tablet layout, hooks the button to HelpData.Finished
 * and adds the elements. Unlike the earlier page, it changes no screen itself; whoever supplied
 * Finished decides where it leads. The back key runs HelpData.Back, so the caller controls both
 * ways out.
 */
namespace Ice
{
	public partial class ScreenHelpTouch4 : Screen
	{
		private Button next;
		private Button text1,text2, text3, text4;

		/// <summary>
		/// Received from ScreenHelpTouch3 when its NEXT is clicked; cleared in Exit.
		/// </summary>
		public ScreenHelpData HelpData{ get; set; }
	
		public ScreenHelpTouch4 ()
		{

		}

		partial void InitializeTiny();
		partial void InitializeTablet();

		public override void Initialize ()
		{
			if (IceCore.Resolution.TinyMode) {
				InitializeTiny ();
			} else if (IceCore.Resolution.TabletMode) {
				InitializeTablet ();
			}

			next.Clicked += delegate {
				// Finished is optional, and with none set the button does nothing. In the flow
				// from ScreenMain.OnHelp it moves to the controller overview or back to the main
				// menu.
				if(HelpData.Finished != null){
					HelpData.Finished();
				}
			};

			AddElement (text1);
			AddElement (text2);
			AddElement (text3);
			AddElement (text4);
			AddElement (next);
			RegisterButton (next);

			base.Initialize ();
		}

		protected override void OnBackKey ()
		{
			// Back is optional; with none set only the base handling runs.
			if(HelpData.Back != null){
				HelpData.Back();
			}
			base.OnBackKey ();
		}

		public override void Exit ()
		{
			HelpData = null;
			base.Exit ();
		}
	}

	public partial class ScreenHelpTouch4 : Screen{
		partial void InitializeTiny(){
			text1 = new Button
			{
				Text = "YOU WIN",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.2f),
				Font = "fonts/quadfont",
				Size = 80f,
				Color = XnaColors.Orange,
			};
			text2 = new Button
			{
				Text = "WHEN YOU CAPTURE ALL THE BASES!",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.31f),
				Font = "fonts/quadfont",
				Size = 50f,
				Color = XnaColors.WhiteSmoke,
			};
			text3 = new Button
			{
				Text = "YOU LOSE",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.48f),
				Font = "fonts/quadfont",
				Size = 80f,
				Color = XnaColors.Orange,
			};
			text4 = new Button
			{
				Text = "WHEN YOU LOSE THEM ALL!",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.59f),
				Font = "fonts/quadfont",
				Size = 50f,
				Color = XnaColors.WhiteSmoke,
			};

			next = new Button
			{
				Text = "GOT IT!",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
				Font = "fonts/quadfont",
				Size = 100f,
				Color = XnaColors.YellowGreen,
			};
		}

		partial void InitializeTablet(){
			// The tablet layout keeps the tiny positions and only scales the text down: headings
			// from 80 to 60, lines from 50 to 40 and the button from 100 to 80.
			text1 = new Button
			{
				Text = "YOU WIN",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.2f),
				Font = "fonts/quadfont",
				Size = 60f,
				Color = XnaColors.Orange,
			};
			text2 = new Button
			{
				Text = "WHEN YOU CAPTURE ALL THE BASES!",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.31f),
				Font = "fonts/quadfont",
				Size = 40f,
				Color = XnaColors.WhiteSmoke,
			};
			text3 = new Button
			{
				Text = "YOU LOSE",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.48f),
				Font = "fonts/quadfont",
				Size = 60f,
				Color = XnaColors.Orange,
			};
			text4 = new Button
			{
				Text = "WHEN YOU LOSE THEM ALL!",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.59f),
				Font = "fonts/quadfont",
				Size = 40f,
				Color = XnaColors.WhiteSmoke,
			};

			next = new Button
			{
				Text = "GOT IT!",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
				Font = "fonts/quadfont",
				Size = 80f,
				Color = XnaColors.YellowGreen,
			};
		}
	}
}
