/*
 * Keeps a stack of screens and defers every change to it. ChangeScreen, PushScreen and PopScreen
 * only record a request, and Update applies it after the current screen has updated. At most one
 * request is applied per Update, in the order change, then push, then pop; the others stay pending
 * for later frames. A second request of the same kind before Update replaces the first.
 */
using System.Collections.Generic;

namespace Ice
{
	public class ScreenManager
	{
		Stack<Screen> screenStack = new Stack<Screen> ();

		Screen nextChangeScreen = null;
		Screen nextPushScreen = null;
		bool doPopScreen = false;

		public Screen CurrentScreen {
			get {
				if(screenStack.Count > 0){
					return screenStack.Peek();
				}else{
					return null;
				}
			}
		}

		public ScreenManager ()
		{
		}

		public void Initialize()
		{
		}
		
		public void LoadContent()
		{
			if (CurrentScreen != null) {
				CurrentScreen.LoadContent();
			}
		}

		public void ChangeScreen(Screen screen)
		{
			// A null screen is logged and still stored. That clears any pending change, since
			// Update skips a null request.
			if(screen==null){
				UnityEngine.Debug.LogWarning("ChangeScreen, param null!");
			}
			nextChangeScreen = screen;
		}

		public void PushScreen(Screen screen)
		{
			if(screen==null){
				UnityEngine.Debug.LogWarning("PushScreen, param null!");
			}
			nextPushScreen = screen;
		}
		

		public void PopScreen()
		{
			doPopScreen = true;
		}

		void ChangeScreenDelayed(Screen screen)
		{
			// Replacing stops and exits every stacked screen, not only the top one.
			foreach (Screen s in screenStack) {
				s.Stop ();
				s.Exit ();
			}
			screenStack.Clear ();

			if (screen != null) {
				screen.Initialize ();
				screen.LoadContent ();
				screen.Start ();
			}
			screenStack.Push(screen);
		}

		/// <summary>
		/// The covered screen is stopped but not exited, so PopScreenDelayed can resume it with
		/// Start.
		/// </summary>
		void PushScreenDelayed(Screen screen)
		{
			if (CurrentScreen != null) {
				CurrentScreen.Stop ();
			}

			if (screen != null) {
				screen.Initialize ();
				screen.LoadContent ();
				screen.Start ();
			}
			screenStack.Push (screen);
		}
		
		void PopScreenDelayed()
		{
			if (CurrentScreen != null) {
				CurrentScreen.Stop ();
				CurrentScreen.Exit ();
			}
			screenStack.Pop ();
			if (CurrentScreen != null) {
				CurrentScreen.Start ();
			}
	    }

		public void Update(float dt)
		{
			// With no current screen the menu background stays on; SetActive is only called when
			// the wanted state differs from the current one.
			bool background = true;
			if (CurrentScreen != null) {
				CurrentScreen.Update (dt);
				background = CurrentScreen.HasOpaqueBackground();
			}
			if(background != MyCanvas.instance.menuBackgroundImage.gameObject.activeSelf){
				MyCanvas.instance.menuBackgroundImage.gameObject.SetActive(background);
			}

			if (nextChangeScreen != null) {
				ChangeScreenDelayed (nextChangeScreen);
				nextChangeScreen = null;
			} else if (nextPushScreen != null) {
				PushScreenDelayed (nextPushScreen);
				nextPushScreen = null;
			} else if (doPopScreen) {
				PopScreenDelayed();
				doPopScreen = false;
			}
		}

		public void Draw()
		{
		}
	}
}
