/*
 * A static hub holding the game's managers and the current IceGame. Initialize creates the
 * managers, loads the save, logs an analytics event and then initializes the managers that need
 * it. It must run before Update, LoadContent or anything reading these fields. Update clamps the
 * frame time and steps tweens, resolution, input, screens and achievements. StartGameThreaded
 * swaps in a new game and runs its heavy setup on a worker thread, with one step sent back to the
 * main thread.
 */
using UnityEngine;
using System;
using UnityEngine.Analytics;
using System.Threading;
using System.Collections.Generic;

namespace Ice
{

public static class IceCore
{

    #region Core Fields

    public static ResolutionManager Resolution;
    public static InputManager Input;
    public static ControllerInputManager ControllerInput;
    public static ScreenManager ScreenManager;
    public static BlueTween.TweenManager TweenManager;
    public static StripesManager Stripes;
    public static Random Random;
    public static IceGame Game;
    public static AssetList Assets;
    public static SaveManager SaveManager;
    public static AchievementManager AchievementManager;

	/// <summary>
	/// Stored as 1 or 0 in PlayerPrefs and written to disk on every set.
	/// </summary>
	public static bool IsPremium {
		get {
			return PlayerPrefs.GetInt("is_premium", 0) == 1;
		}
		set {
			PlayerPrefs.SetInt("is_premium", (value) ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

    #endregion

    #region Initialize

    public static void Initialize()
    {
		Random = new Random ();
		Assets = new AssetList ();
		Resolution = new ResolutionManager ();
		TweenManager = new BlueTween.TweenManager ();
		Stripes = new StripesManager ();
		ScreenManager = new ScreenManager ();
		Input = new InputManager ();
		ControllerInput = new ControllerInputManager ();
		AchievementManager = new AchievementManager ();
		// The save must be loaded before the analytics event, which reads TimesPlayed.
		SaveManager = Ice.SaveManager.Load ();


		Analytics.CustomEvent("initialize",
			new Dictionary<string, object>
			{
				{ "premium", IceCore.IsPremium },
				{ "timesPlayed", IceCore.SaveManager.TimesPlayed }
			});

		Resolution.Initialize();
		Stripes.Initialize();
		ControllerInput.Initialize();
		ScreenManager.Initialize();
		AchievementManager.Initialize();
	}

    #endregion

	/// <summary>
	/// Only ever turns premium on; false leaves the stored value as it is.
	/// </summary>
	public static void RefreshPremium(bool forceOn) {
		Debug.Log("Refresh Premium: " + forceOn);
		if (forceOn) {
			IceCore.IsPremium = true;
		}
	}

	#region Load Content

    public static void LoadContent()
    {
		Assets.LoadContent();
		Stripes.LoadContent();
		ScreenManager.LoadContent();
		StationRenderer.InitializeVertexBuffer();
    }

    #endregion

    #region Exceptions

    public static void OnUnhandledException()
    {
      try {
        // Only an initialized game is saved; a failure while saving is logged so it does not
        // replace the error being handled.
        if (Game != null && Game.Initialized) {
          Game.SaveGameToRecent();
          SaveManager.Save();
        }
      }
      catch(Exception ex) {
        Debug.LogException(ex);
      }
    }

    #endregion

    #region App States

    public static void OnActivated()
    {
    }

    public static void OnDeactivated()
    {
		// A running game is stopped, its threads ended, saved to recent and paused. If the pause
		// screen is already showing, only GameStarted is cleared.
		if (Game != null && Game.GameStarted) {
			Game.GameStarted = false;
			if (ScreenManager.CurrentScreen is ScreenPause) {

			} else {
				Game.EndGameThreads();
				Game.SaveGameToRecent();
				ScreenManager.PushScreen(new ScreenPause());
			}
		}

		if (SaveManager != null) {
			SaveManager.Save();
		}

		UnityEngine.PlayerPrefs.Save();
    }

    public static void OnExit()
    {
		if (IceCore.Game != null) {
			IceCore.EndGame();
		}
		if (SaveManager != null) {
			SaveManager.Save();
		}
		UnityEngine.PlayerPrefs.Save();
    }

    #endregion

    #region Core Methods

    public static void Update()
    {
		float dt = Time.deltaTime;
		// Example: a 0.5 s hitch is stepped as 0.1 and a 0.005 s frame as 0.01.
		dt = Mathf.Clamp(dt, 0.01f, 0.1f);

        try
        {
			TweenManager.Update (dt);
			Resolution.Update();

            try
            {
				// Input and achievement errors are logged and swallowed; any other error saves the
				// game and is rethrown.
				Input.Update(dt);
				ControllerInput.Update(dt);
            }
            catch(Exception ex)
            {
                Debug.LogException(ex);
            }
			ScreenManager.Update(dt);

			try {
            	AchievementManager.Update(dt);
			} catch(Exception ex) {
				Debug.LogException(ex);
			}
        }
        catch(Exception e)
        {
			Debug.LogException(e);
            IceCore.OnUnhandledException();
            throw;
        }
    }

    public static void Draw()
    {

    }

    #endregion

    #region Game Methods

    public static void StartGameThreaded(IceGame game, Action<bool> callback) {
      
        // A game already running is exited first.
        if (Game != null) {
			EndGame();
        }

        Game = game;

        Analytics.CustomEvent("newGameStarted",
            new Dictionary<string, object>
            {
				{ "difficulty", game.DifficultyMode },
                { "worldSize", game.WorldSize.ToString() },
                { "controlMode", game.ControlMode.ToString() },
				{ "loadFromRecent", game.LoadFromRecent },
				{ "firstPlay", game.FirstPlay }
            }
        );

			Game.InitializeUnityThread();

			ThreadPool.QueueUserWorkItem(state => {
				try
				{
					Game.Initialize();
					// The worker blocks on WaitOne until PostInitializeUnityThread has run on the
					// main thread, then loads content.
					MainThreadDispatcher.instance.RunOnMainThread(() => {
						Game.PostInitializeUnityThread();
					}).WaitOne();
					Game.LoadContent();

					SaveManager.TimesPlayed += 1;

					// The callback runs on the worker thread. On failure Game is cleared and false
					// is passed.
					callback(true);
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Game = null;
					callback(false);
				}
		    });
    }

    public static void EndGame() {
		// Needs a non-null Game; the callers here check that first.
		Game.Exit();
		Game = null;
    }

    #endregion

}

}
