
/*
 * Second page of the touch help sequence. It shows two overlapping station images, a good and a
 * bad marker, two lines of text and a NEXT button. Initialize builds the controls with the tiny or
 * tablet layout and wires NEXT to open ScreenHelpTouch4 with the same HelpData, then adds
 * everything to the screen. HelpData must be assigned before Initialize, because both layouts read
 * its TeamColor. It is handed on from page to page, so the Back and Finished callbacks reach the
 * last page.
 */
namespace Ice
{
	public partial class ScreenHelpTouch3 : Screen
	{
		private Button next;
		private ButtonImage image1, image2, image3, image4;
		private Button text2, text3;

		/// <summary>
		/// Set by the caller in an object initializer before the screen is initialized. Exit sets
		/// it back to null.
		/// </summary>
		public ScreenHelpData HelpData{ get; set; }

		public ScreenHelpTouch3 ()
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

			// HelpData is read when the button is clicked, not when the handler is attached, so
			// the next page gets whatever HelpData holds at that moment.
			next.Clicked += delegate {
				IceCore.ScreenManager.ChangeScreen(new ScreenHelpTouch4() {HelpData = HelpData});
			};

			AddElement (next);
			AddElement (image1);
			AddElement (image2);
			AddElement (image3);
			AddElement (image4);
			AddElement (text2);
			AddElement (text3);
			// Only NEXT is registered as a button; the images and text lines are only added as
			// elements.
			RegisterButton (next);

			base.Initialize ();
		}

		protected override void OnBackKey ()
		{
			// Back is optional; when it is null the key goes straight to the base handling.
			if(HelpData.Back != null){
				HelpData.Back();
			}
			base.OnBackKey ();
		}

		public override void Exit ()
		{
			// This does not affect the next page. The ScreenHelpTouch4 built on NEXT took the
			// reference in its initializer at click time, before ScreenManager later calls Exit
			// here.
			HelpData = null;
			base.Exit ();
		}
	}

	public partial class ScreenHelpTouch3 : Screen{
		partial void InitializeTiny(){
			// The own and enemy station images share position and size 700, so they are drawn at
			// the same spot; only the tint differs, with the team colour on the first.
			image1 = new ButtonImage {
				Texture = SpriteImageProvider.instance.HelpStationOwn,
				Position = IceCore.Resolution.Size.Part(0.5f, 0.22f),
				Size = 700,
				Color = HelpData.TeamColor,
			};	

			image2 = new ButtonImage {
				Texture = SpriteImageProvider.instance.HelpStationEnemy,
				Position = IceCore.Resolution.Size.Part(0.5f, 0.22f),
				Size = 700,
				Color = XnaColors.WhiteSmoke,
			};	

			// image3 and image4 mirror each other at 0.35 and 0.65 across, at the same height and
			// size 70.
			image3 = new ButtonImage {
				Texture = SpriteImageProvider.instance.HelpGood,
				Position = IceCore.Resolution.Size.Part(0.35f, 0.1f),
				Size = 70,
				Color = XnaColors.YellowGreen,
			};	
			image4 = new ButtonImage {
				Texture = SpriteImageProvider.instance.HelpBad,
				Position = IceCore.Resolution.Size.Part(0.65f, 0.1f),
				Size = 70,
				Color = XnaColors.Orange,
			};	

			text2 = new Button
			{
				Text = "YOU CAN ONLY CAPTURE",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.5f),
				Font = "fonts/quadfont",
				Size = 70f,
				Color = XnaColors.Orange,
			};
			text3 = new Button
			{
				Text = "CONNECTED BASES",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.65f),
				Font = "fonts/quadfont",
				Size = 55f,
				Color = XnaColors.WhiteSmoke,
			};

			next = new Button
			{
				Text = "NEXT",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
				Font = "fonts/quadfont",
				Size = 100f,
				Color = XnaColors.YellowGreen,
			};
		}

		partial void InitializeTablet(){			
			// Same controls as the tiny layout, but the station images sit lower (0.3 instead of
			// 0.22), the markers sit at 0.15 and the text is smaller (50/40/80 against 70/55/100).
			image1 = new ButtonImage {
				Texture = SpriteImageProvider.instance.HelpStationOwn,
				Position = IceCore.Resolution.Size.Part(0.5f, 0.3f),
				Size = 700,
				Color = HelpData.TeamColor,
			};	

			image2 = new ButtonImage {
				Texture = SpriteImageProvider.instance.HelpStationEnemy,
				Position = IceCore.Resolution.Size.Part(0.5f, 0.3f),
				Size = 700,
				Color = XnaColors.WhiteSmoke,
			};	

			image3 = new ButtonImage {
				Texture = SpriteImageProvider.instance.HelpGood,
				Position = IceCore.Resolution.Size.Part(0.35f, 0.15f),
				Size = 70,
				Color = XnaColors.YellowGreen,
			};	
			image4 = new ButtonImage {
				Texture = SpriteImageProvider.instance.HelpBad,
				Position = IceCore.Resolution.Size.Part(0.65f, 0.15f),
				Size = 70,
				Color = XnaColors.Orange,
			};	

			text2 = new Button
			{
				Text = "YOU CAN ONLY CAPTURE",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.6f),
				Font = "fonts/quadfont",
				Size = 50f,
				Color = XnaColors.Orange,
			};
			text3 = new Button
			{
				Text = "CONNECTED BASES",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.7f),
				Font = "fonts/quadfont",
				Size = 40f,
				Color = XnaColors.WhiteSmoke,
			};

			next = new Button
			{
				Text = "NEXT",
				Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
				Font = "fonts/quadfont",
				Size = 80f,
				Color = XnaColors.YellowGreen,
			};
		}
	}
}
