/*
 * Hosts the running game, with the game's interface renderer as its only element. Each frame
 * advances the game before the children update. Start resumes rather than restarts the game, back
 * input pushes a pause screen, and the background reports as not opaque.
 */
using UnityEngine;

namespace Ice
{
	public class ScreenGame : Screen
	{
		public ScreenGame()
		{
		}

		public override void Initialize()
		{
			AddElement(IceCore.Game.InterfaceRenderer);
			
			base.Initialize();
		}

		public override void Start()
		{
			if(IceCore.Game != null)
			{
				//NOTE: Do not restart game here.
				IceCore.Game.OnResumed();
			}

			base.Start();
		}

		public override void Update(float dt)
		{
			IceCore.Game.UpdateGame(dt);

			base.Update(dt);
		}
		
		public override void Draw()
		{
			base.Draw();
		}

		protected override void OnBackKey()
		{
			IceCore.ScreenManager.PushScreen(new ScreenPause());
			base.OnBackKey();
		}

		public override bool HasOpaqueBackground()
		{
			return false;
		}
	}
}
