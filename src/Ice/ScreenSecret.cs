/*
 * An empty screen with no elements of its own; the back key replaces it with a new main screen.
 */
namespace Ice
{
	public class ScreenSecret : Screen
	{
		public ScreenSecret()
		{
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		protected override void OnBackKey()
		{
			IceCore.ScreenManager.ChangeScreen(new ScreenMain());
			base.OnBackKey();
		}
	}
}
