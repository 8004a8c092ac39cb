/*
 * Unity entry point that drives IceCore. After about half a second of frames it initializes the
 * core, loads content and shows ScreenMain once, then calls IceCore.Update every frame. Pause,
 * focus loss and quit are forwarded to the core.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ice
{
	public class UnityGame : MonoBehaviour
	{
		public static UnityGame instance;
		float startElapsed;

		void Awake()
		{
			instance = this;
		}

		// Use this for initialization
		void Start()
		{                                                                                             

		}

		bool initialized = false;
		// Update is called once per frame
		void Update()
		{
			if(startElapsed < 0.5f)
			{
				startElapsed += Time.deltaTime;
				return;
			}

			if (!initialized)
			{
				initialized = true;
				IceCore.Initialize();
				IceCore.LoadContent();
				IceCore.ScreenManager.ChangeScreen(new ScreenMain());
			}

			IceCore.Update();
		}

		void OnApplicationPause(bool pauseStatus)
		{
			if(pauseStatus)
				IceCore.OnDeactivated();
		}

		void OnApplicationFocus(bool focusStatus)
		{
			if(!focusStatus)
				IceCore.OnDeactivated();
		}

		void OnApplicationQuit()
		{
			IceCore.OnExit();
		}
	}
}
