
/*
 * Screen whose content loading and drawing defer entirely to the Screen base class.
 */
namespace Ice
{
	public partial class ScreenIntro : Screen
	{
		public ScreenIntro ()
		{
		}

		public override void LoadContent ()
		{
			base.LoadContent ();
		}

		public override void Draw ()
		{
			base.Draw ();
		}
	}
}
