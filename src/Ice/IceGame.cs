/*
 * Runs one match: it builds the world by generating it or by restoring the recent save, advances
 * every entity each frame in a fixed phase order, and turns touch, mouse, keyboard and gamepad
 * input into camera moves, speed toggles and upgrades. Setup runs in order: InitializeUnityThread
 * creates pools and the camera, Initialize fills the entity lists (LoadGameSave needs that
 * camera), and PostInitializeUnityThread finishes stations and tunnels and sets Initialized.
 * UpdateGame then drives each frame. The FastLists of teams, stations, ships, tunnels and
 * controllers are shared by the update loops, worker threads and save code, and nextID numbers the
 * entities that saves cross-reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BlueTween;
using UnityEngine;
namespace Ice
{
	public partial class IceGame
	{
		/// <summary>
		/// Post-incremented by NextID, so the first ID handed out is 1; saved and restored with the
		/// game so IDs given after a load continue from the saved counter.
		/// </summary>
		private int nextID = 1;

		public TweenManager TweenManager;
		public WorldSize WorldSize;
		public DifficultyMode DifficultyMode;
		public ControlMode ControlMode;
		public Color PlayerColor;
		public bool FirstPlay;
		public MyCamera MyCamera;
		public Team PlayerTeam;
		public TeamControllerHuman HumanTeamController;

		public FastList<Team> Teams;
		public FastList<Station> Stations;
		public FastList<Ship> Ships;
		public FastList<Tunnel> Tunnels;
		public FastList<TeamController> TeamControllers;
		public float WorldRadius;
		public float MaxDistance;
		public float MaxDistanceSquared;
		public BoundingSphere WorldBoundingSphere;
		public FastList<TouchWave> TouchWaves;
		public SectorManager Sectors;
		public bool SpawnRateLimiting = true;
		public GameSoundManager SoundManager;
		/// <summary>
		/// Incremented once per UpdateGame call.
		/// </summary>
		public int IgnoreTap;
		public float TotalTime;
		/// <summary>
		/// Set only at the end of PostInitializeUnityThread; SaveGameToRecent does nothing until
		/// then.
		/// </summary>
		public bool Initialized;
		public GameSpeed GameSpeed;
		public InterfaceRenderer InterfaceRenderer;
		public bool LoadFromRecent;
		public bool GameStarted;
		public bool SlowPace;

		private bool gameThreadsStarted;
		private bool useSingleThread;
		private List<GameThread> threads = new List<GameThread>();

		/// <summary>
		/// Rereads the same two settings InitializeUnityThread reads, so changes made in the
		/// settings store take effect when the game resumes.
		/// </summary>
		public void OnResumed()
		{
			SpawnRateLimiting = SaveManagerUnity.SpawnRateLimiting;
			SlowPace = SaveManagerUnity.SlowPace;
		}

		public void InitializeUnityThread()
		{
			// Destroys pooled and registered objects left by an earlier game before the pools are
			// rebuilt.
			CleanupScene();
			ShipPool.Instance.CreatePool();
			TunnelDotPool.Instance.CreatePool();
			TouchWavePool.instance.CreatePool();
			MyCamera = new MyCamera();
			SpawnRateLimiting = SaveManagerUnity.SpawnRateLimiting;
			SlowPace = SaveManagerUnity.SlowPace;
		}

		public void Initialize()
		{
			TweenManager = new TweenManager();
			GameSpeed = GameSpeed.Normal;

			SoundManager = new GameSoundManager();
			SoundManager.Initialize();

			InterfaceRenderer = new InterfaceRenderer();

			Teams = new FastList<Team>(100);
			Stations = new FastList<Station>(200);
			Tunnels = new FastList<Tunnel>(500);
			Ships = new FastList<Ship>(5000);
			TeamControllers = new FastList<TeamController>(100);
			TouchWaves = new FastList<TouchWave>(10);

			// The load runs on the main thread through the dispatcher while this thread blocks on
			// WaitOne; the exception is captured in the closure because it cannot propagate across
			// threads, then rethrown here.
			if (LoadFromRecent) {
				try {
					Exception exception = null;
					MainThreadDispatcher.instance.RunOnMainThread(delegate {
						try {
							LoadGameFromRecent();
						} catch (Exception ex) {
							Debug.LogException(ex);
							exception = ex;
						}
					}).WaitOne();
					if (exception != null)
						throw exception;
				} catch (Exception ex) {
					// On any load failure the recent save is removed so the next start does not
					// retry it; removal waits at most 5 seconds, and the exception is rethrown
					// either way.
					Debug.LogException(ex);
					MainThreadDispatcher.instance.RunOnMainThread(delegate {
						IceCore.SaveManager.RemoveRecentGame();
					}).WaitOne(TimeSpan.FromSeconds(5));
					throw;
				}
			} else {
				InitializeGenerate();
			}

			// A world radius of 1000 gives MaxDistance 1300 and MaxDistanceSquared 1,690,000.
			MaxDistance = WorldRadius * 1.3f;
			MaxDistanceSquared = MaxDistance * MaxDistance;

			Sectors = new SectorManager();
			Sectors.Initialize();
		}

		public void PostInitializeUnityThread()
		{
			// Separate loops make every station finish Initialize before any station's
			// InitializeUnity runs; tunnels come last.
			for (int i = 0; i < Stations.Count; i++)
				Stations [i].Initialize();

			for (int i = 0; i < Stations.Count; i++)
				Stations [i].InitializeUnity();

			for (int i = 0; i < Tunnels.Count; i++)
				Tunnels [i].LateInitialize();
		
			// Eight timed messages: the first at 2 s, then one every 5 s up to 37 s, with the
			// chain ending at 42 s. The tween advances with the unscaled frame time, so fast game
			// speed does not hurry it.
			if (IceCore.Game.FirstPlay) {
				Tween tweenTutorial = TweenManager.CreateTween();
				tweenTutorial.Wait(TimeSpan.FromSeconds(2));
				tweenTutorial.Call(() => {
					InterfaceRenderer.ShowInfoText("HELLO! THIS IS ICE.", XnaColors.WhiteSmoke);
				});
				tweenTutorial.Wait(TimeSpan.FromSeconds(5));
				tweenTutorial.Call(() => {
					InterfaceRenderer.ShowInfoText("USE YOUR UNITS TO CAPTURE ENEMY BASES.", XnaColors.WhiteSmoke);
				});
				tweenTutorial.Wait(TimeSpan.FromSeconds(5));
				tweenTutorial.Call(() => {
					InterfaceRenderer.ShowInfoText("SEEMS EASY, RIGHT?", XnaColors.WhiteSmoke);
				});
				tweenTutorial.Wait(TimeSpan.FromSeconds(5));
				tweenTutorial.Call(() => {
					InterfaceRenderer.ShowInfoText("WELL, THERE IS ONE CATCH...", XnaColors.WhiteSmoke);
				});

				tweenTutorial.Wait(TimeSpan.FromSeconds(5));
				tweenTutorial.Call(() => {
					InterfaceRenderer.ShowInfoText("YOU CAN ONLY CAPTURE STATIONS...", XnaColors.WhiteSmoke);
				});
				tweenTutorial.Wait(TimeSpan.FromSeconds(5));
				tweenTutorial.Call(() => {
					InterfaceRenderer.ShowInfoText("CONNECTED WITH YOUR TEAM COLOR.", PlayerColor);
				});
				tweenTutorial.Wait(TimeSpan.FromSeconds(5));
				tweenTutorial.Call(() => {
					InterfaceRenderer.ShowInfoText("OTHERWISE IT WON'T WORK.", XnaColors.WhiteSmoke);
				});
				tweenTutorial.Wait(TimeSpan.FromSeconds(5));
				tweenTutorial.Call(() => {
					InterfaceRenderer.ShowInfoText("NOW TRY TO DO YOUR BEST, GOOD LUCK!", XnaColors.WhiteSmoke);
				});
				tweenTutorial.Wait(TimeSpan.FromSeconds(5));
				tweenTutorial.Start();
			}

			Initialized = true;
		}

		/// <summary>
		/// One worker per processor, each given its Part index and the total; with one processor no
		/// workers start and updates stay on the calling thread. EndGameThreads runs first so old
		/// workers are released.
		/// </summary>
		private void StartGameThreads()
		{
			gameThreadsStarted = true;

			int numProc = Environment.ProcessorCount;
			if (numProc <= 1) {
				useSingleThread = true;
			} else {
				useSingleThread = false;
				EndGameThreads();

				for (int i = 0; i < numProc; i++) {
					var worker = new GameThread() { 
						Game = this, 
						Part = i,
						TotalParts = numProc
					};
					threads.Add(worker);

					var thread = new Thread(worker.Run);
					thread.Name = "GameUpdateThread";
					thread.Priority = ThreadPriority.Normal;
					thread.Start();
				}
			}

			gameThreadsStarted = true;

			Debug.Log("Use Single Thread: " + useSingleThread);
			Debug.Log("Num of Threads: " + threads.Count);
		}

		/// <summary>
		/// Alive is cleared before WorkStartEvent is set so a worker woken from WaitOne sees false
		/// and leaves its loop instead of running another batch. Threads are not joined.
		/// </summary>
		public void EndGameThreads()
		{
			gameThreadsStarted = false;

			for (int i = 0; i < threads.Count; i++) {
				var worker = threads[i];
				worker.Alive = false;
				worker.WorkStartEvent.Set();
			}
			threads.Clear();
		}

		private void InitializeGenerate()
		{
			// The human team and its controller are linked both ways before the generator runs;
			// the radius is looked up by WorldSize.
			PlayerTeam = new Team() { 
				Color = PlayerColor, 
				PlayerControlled = true
			};
			HumanTeamController = new TeamControllerHuman() { 
				Team = PlayerTeam
			};
			PlayerTeam.Controller = HumanTeamController;
			WorldRadius = Balance.WorldRadius [WorldSize];
			WorldBoundingSphere = new BoundingSphere(Vector3.zero, WorldRadius);

			GameGenerator generator = new GameGenerator();
			generator.Generate();
		}

		public void SaveGameToRecent()
		{
			if (!Initialized)
				return;

			GameSave save = MakeGameSave();
			IceCore.SaveManager.SaveRecentGame(save);
		}

		/// <summary>
		/// Two-phase restore: every object is created up front (ships taken from the pool), then
		/// each LoadSave fills its own fields and registers it by ID, then each LoadSaveLate
		/// resolves references through the provider. A missing save throws, which Initialize
		/// catches.
		/// </summary>
		private bool LoadGameFromRecent()
		{
			GameSave saveData = IceCore.SaveManager.LoadRecentGame();
			if (saveData == null)
				throw new Exception("Could not load game.");

			LoadGameSave(saveData);

			GameSaveProvider provider = new GameSaveProvider();

			var teamSaveBuff = saveData.Teams.Select((TeamSave el) => { 
				return new KeyValuePair<TeamSave, Team>(el, new Team()); 
			}).ToList();
			// The controller class is chosen by the save record's runtime type; an unknown subtype
			// throws.
			var teamControllerSaveBuff = saveData.TeamControllers.Select((TeamControllerSave el) => { 
				if (el is TeamControllerAISave)
					return new KeyValuePair<TeamControllerSave, TeamController>(el, new TeamControllerAI()); 
				else if (el is TeamControllerAIAdvancedSave)
					return new KeyValuePair<TeamControllerSave, TeamController>(el, new TeamControllerAIAdvanced()); 
				else if (el is TeamControllerHumanSave)
					return new KeyValuePair<TeamControllerSave, TeamController>(el, new TeamControllerHuman()); 
				else if (el is TeamControllerNeutralSave)
					return new KeyValuePair<TeamControllerSave, TeamController>(el, new TeamControllerNeutral()); 
				else
					throw new Exception("Missing type of TeamController");
			}).ToList();
			var stationSaveBuff = saveData.Stations.Select((StationSave el) => { 
				return new KeyValuePair<StationSave, Station>(el, new Station()); 
			}).ToList();
			var tunnelSaveBuff = saveData.Tunnels.Select((TunnelSave el) => { 
				return new KeyValuePair<TunnelSave, Tunnel>(el, new Tunnel()); 
			}).ToList();
			var shipSaveBuff = saveData.Ships.Select((ShipSave el) => { 
				return new KeyValuePair<ShipSave, Ship>(el, ShipPool.Instance.Get()); 
			}).ToList();

			// IDs are read after LoadSave, so registration must follow it.
			foreach (var el in teamSaveBuff) {
				el.Value.LoadSave(el.Key);
				provider.Teams.Add(el.Value.ID, el.Value);
			}
			foreach (var el in teamControllerSaveBuff) {
				el.Value.LoadSave(el.Key);
				provider.TeamControllers.Add(el.Value.ID, el.Value);
			}
			foreach (var el in stationSaveBuff) {
				el.Value.LoadSave(el.Key);
				provider.Stations.Add(el.Value.ID, el.Value);
			}
			foreach (var el in tunnelSaveBuff) {
				el.Value.LoadSave(el.Key);
				provider.Tunnels.Add(el.Value.ID, el.Value);
			}
			foreach (var el in shipSaveBuff) {
				el.Value.LoadSave(el.Key);
				provider.Ships.Add(el.Value.ID, el.Value);
			}

			foreach (var el in teamSaveBuff) {
				el.Value.LoadSaveLate(el.Key, provider);
			}
			foreach (var el in teamControllerSaveBuff) {
				el.Value.LoadSaveLate(el.Key, provider);
			}
			foreach (var el in stationSaveBuff) {
				el.Value.LoadSaveLate(el.Key, provider);
			}
			foreach (var el in tunnelSaveBuff) {
				el.Value.LoadSaveLate(el.Key, provider);
			}
			foreach (var el in shipSaveBuff) {
				el.Value.LoadSaveLate(el.Key, provider);
			}

			// Resolves the player team and human controller and fills the game lists before the
			// lookup tables are cleared.
			LoadGameSaveLate(saveData, provider);

			provider.Clear();

			return true;
		}

		/// <summary>
		/// References are stored as IDs (human controller, player team) rather than objects;
		/// HumanTeamController, PlayerTeam and MyCamera must be set.
		/// </summary>
		public GameSave MakeGameSave()
		{
			var save = new GameSave();
			save.DifficultyMode = DifficultyMode;
			save.FirstPlay = FirstPlay;
			save.HumanTeamControllerID = HumanTeamController.ID;
			save.NextID = nextID;
			save.PlayerColor = PlayerColor;
			save.PlayerControlledTeamID = PlayerTeam.ID;
			save.TotalTime = TotalTime;
			save.WorldBoundingSphere = WorldBoundingSphere;
			save.WorldRadius = WorldRadius;
			save.WorldSize = WorldSize;
			save.ControlMode = ControlMode;
			save.Ships = Ships.Select((Ship ship) => ship.MakeShipSave()).ToList();
			save.Teams = Teams.Select((Team team) => team.MakeTeamSave()).ToList();
			save.TeamControllers = TeamControllers.Select((TeamController controller) => controller.MakeTeamControllerSave()).ToList();
			save.Stations = Stations.Select((Station station) => station.MakeStationSave()).ToList();
			save.Tunnels = Tunnels.Select((Tunnel tunnel) => tunnel.MakeTunnelSave()).ToList();
			save.Camera = MyCamera.MakeSave();
			return save;
		}

		/// <summary>
		/// Restores only scalar settings and the camera; entities come from LoadGameFromRecent.
		/// </summary>
		public void LoadGameSave(GameSave save)
		{
			DifficultyMode = save.DifficultyMode;
			nextID = save.NextID;
			PlayerColor = save.PlayerColor;
			TotalTime = save.TotalTime;
			WorldBoundingSphere = save.WorldBoundingSphere;
			WorldRadius = save.WorldRadius;
			WorldSize = save.WorldSize;
			ControlMode = save.ControlMode;
			MyCamera.LoadSave(save.Camera);
		}

		public void LoadGameSaveLate(GameSave save, GameSaveProvider provider)
		{
			// The cast throws if the saved ID names a controller that is not human.
			HumanTeamController = (TeamControllerHuman)provider.TeamControllers[save.HumanTeamControllerID];
			PlayerTeam = provider.Teams[save.PlayerControlledTeamID];

			Ships.AddRange(provider.Ships.Values);
			Teams.AddRange(provider.Teams.Values);
			TeamControllers.AddRange(provider.TeamControllers.Values);
			Stations.AddRange(provider.Stations.Values);
			Tunnels.AddRange(provider.Tunnels.Values);

			// Ships and tunnels are initialized here; stations wait for PostInitializeUnityThread.
			foreach (var el in Ships)
				el.Initialize();
		
			foreach (var el in Tunnels)
				el.Initialize();
		}

		public void LoadContent()
		{
		}

		public void UpdateGame(float dt)
		{
			GameStarted = true;

			// Tweens, the saved play time and TotalTime use the raw frame time, before the
			// speed-up below.
			TweenManager.Update(TimeSpan.FromSeconds(dt));
			IceCore.SaveManager.TotalGameTime += dt;
			IgnoreTap++;
			TotalTime += dt;

			if (IceCore.Input.SupportsMouse) {
				UpdateMouseZooming(dt);
			}
			if (IceCore.ControllerInput.HasConnectedController) {
				UpdateControllerZooming(dt);
				UpdateControllerInput(dt);
				UpdateControllerScrolling(dt);
			}
			UpdateGestureScrolling(dt);
			UpdateGestureZooming(dt);
			UpdateKeyboardScrolling(dt);

			SoundManager.Update(dt);
			InterfaceRenderer.UpdateInterface(dt);

			// Reverse iteration keeps RemoveAt from skipping the element after a removed wave.
			for (int i = TouchWaves.Count - 1; i >= 0; i--) {
				var wave = TouchWaves [i];
				wave.Update(dt);

				if (wave.Remove) {
					TouchWaves.RemoveAt(i);
				}
			}

			// Simulation time is doubled in Fast mode and capped at 0.2 s. A 0.05 s frame becomes
			// 0.1; a 0.15 s frame becomes 0.3, capped to 0.2.
			float realDt = dt;
			if (GameSpeed == GameSpeed.Fast) {
				dt *= 2;
			}
			if (dt > 0.2f)
				dt = 0.2f;

			// Phases run over all of one kind before the next: pre-updates, tunnels, teams,
			// stations, sectors, late ship pre-update, threaded work, then ship entity updates.
			for (int i = 0; i < Teams.End; i++) {
				Teams [i].PreUpdate();
			}

			for (int i = 0; i < Stations.End; i++) {
				Stations [i].PreUpdate();
			}

			for (int i = 0; i < Ships.End; i++) {
				Ships [i].PreUpdate();
			}

			for (int i = 0; i < Tunnels.End; i++) {
				Tunnels [i].Update(dt);
			}

			for (int i = 0; i < Teams.End; i++) {
				Teams [i].Update(dt);
			}

			for (int i = 0; i < Stations.End; i++) {
				Stations [i].UpdateEntity(dt);
			}

			Sectors.Update(dt);

			for (int i = 0; i < Ships.End; i++) {
				Ships [i].PreUpdateLate();
			}

			UpdateThreaded(dt);

			ShipObject.VisibleLasers = 0;
			// Reverse iteration allows removal mid-loop; a removed ship's GameObject is
			// deactivated and the ship returned to the pool for later Get calls.
			for (int i = Ships.End - 1; i >= 0; i--) {
				var ship = Ships [i];
				ship.UpdateEntity(dt);
				if (ship.Remove) {
					Ships.RemoveAt(i);
					ship.ShipObject.gameObject.SetActive(false);
					ShipPool.Instance.Put(ship);
				}
			}

			for (int i = 0; i < Teams.End; i++) {
				Teams [i].PostUpdate();
			}

			for (int i = 0; i < TeamControllers.End; i++) {
				var controller = TeamControllers [i];
				controller.Update(dt);
			}

			// Removal is a separate pass so the Update loop above keeps stable indices; a removed
			// controller's team is dropped with it.
			for (int i = TeamControllers.End - 1; i >= 0; i--) {
				var controller = TeamControllers [i];
				if (controller.Remove) {
					TeamControllers.RemoveAt(i);
					Teams.Remove(controller.Team);
				}
			}

			// Win and loss checks get the unscaled frame time.
			dt = realDt;

			for (int i = 0; i < TeamControllers.End; i++) {
				var controller = TeamControllers [i];
				// A team wins by owning every station. With no stations, the player loses at once,
				// while other teams lose only once their ship count also reaches zero.
				if (controller.Team.StationList.Count == Stations.Count) {
					controller.YouWon(dt);
				} else if (controller.Team.StationList.Count <= 0) {
					if (controller.Team.PlayerControlled || controller.Team.ShipCount <= 0) {
						controller.YouLost(dt);
					}
				}
			}

			HumanTeamController.UpdatePlayerInput(dt);
			MyCamera.Update(dt);
			UpdateUnity();
		}

		private void UpdateUnity()
		{
			for (int i = 0; i < Stations.End; i++) {
				Stations [i].UpdateUnity();
			}
		}

		private void UpdateThreadedFake(float dt)
		{
			for (int i = 0; i < Ships.End; i++) {
				Ships [i].UpdateThreaded(dt);
			}
			for (int i = 0; i < Stations.End; i++) {
				Stations [i].UpdateThreaded(dt);
			}
		}

		/// <summary>
		/// Single-thread path: all ships, then all stations, on the calling thread. Worker path:
		/// each worker gets dt and its start signal, then the main thread waits on every done event
		/// and resets it so the next frame waits again.
		/// </summary>
		private void UpdateThreaded(float dt)
		{
			useSingleThread = true;
			if (!gameThreadsStarted && !useSingleThread)
				StartGameThreads();
		
			if (useSingleThread) {
				for (int i = 0; i < Ships.End; i++) {
					Ships [i].UpdateThreaded(dt);
				}
				for (int i = 0; i < Stations.End; i++) {
					Stations [i].UpdateThreaded(dt);
				}
			} else {
				for (int i = 0; i < threads.Count; i++) {
					var worker = threads [i];
					worker.Dt = dt;
					worker.WorkStartEvent.Set();
				}
				for (int i = 0; i < threads.Count; i++) {
					var worker = threads [i];
					worker.WorkDoneEvent.WaitOne();
					worker.WorkDoneEvent.Reset();
				}
			}
		}

		public void Draw()
		{
		}

		public void Exit()
		{
			// Workers are released before the scene objects they update are destroyed.
			EndGameThreads();
			CleanupScene();
		}

		private void CleanupScene()
		{
			ShipPool.Instance.DestroyEverything();
			TunnelDotPool.Instance.DestroyEverything();
			TouchWavePool.instance.DestroyEverything();
			CleanupRegister.instance.DestroyEverything();
		}

		/// <summary>
		/// Every call builds and registers a new neutral team with zero skills and its controller;
		/// none is reused.
		/// </summary>
		public Team GetNeutralTeam()
		{
			var team = new Team() { 
				Color = XnaColors.WhiteSmoke,
				Neutral = true,
				Attack = 0,
				Health = 0,
				Speed = 0
			};

			var controller = new TeamControllerNeutral();
			controller.Team = team;
			team.Controller = controller;

			TeamControllers.Add(controller);
			Teams.Add(team);

			return team;
		}

		public int NextID()
		{
			return nextID++;
		}

		public void ToggleGameSpeed()
		{
			// Only premium users can change speed. Normal and Fast swap; any other value becomes
			// Normal.
			if (!IceCore.IsPremium)
				return;
			var speed = GameSpeed.Normal;
			switch (GameSpeed) {
				case GameSpeed.Normal:
					speed = GameSpeed.Fast;
					break;
				case GameSpeed.Fast:
					speed = GameSpeed.Normal;
					break;
			}
			GameSpeed = speed;
			InterfaceRenderer.UpdateGameSpeedButtonTexture(true);
		}

		/// <summary>
		/// Zoom factor is the ratio of current to previous finger distance, the previous positions
		/// being rebuilt from the deltas. Fingers at 300 apart, previously 250, give 1.2; tiny mode
		/// raises it to the 1.3 power, about 1.27. Zoom centres on the midpoint and applies only
		/// when the fingers are over 150 × Scale apart.
		/// </summary>
		private void UpdateGestureZooming(float dt)
		{
			foreach (GestureSample gesture in IceCore.Input.Gestures) {
				if (gesture.GestureType == GestureType.Pinch) {
					Vector2 prevPos1 = gesture.Position - gesture.Delta;
					Vector2 prevPos2 = gesture.Position2 - gesture.Delta2;

					float touchDistance = Vector2.Distance(gesture.Position, gesture.Position2);
					float prevTouchDistance = Vector2.Distance(prevPos1, prevPos2);

					if (touchDistance > 150 * IceCore.Resolution.Scale) {
						var newZoom = touchDistance / prevTouchDistance;
						if (IceCore.Resolution.TinyMode) {
							MyCamera.ZoomTo((float)Math.Pow(newZoom, 1.3f) * MyCamera.Zoom, (gesture.Position + gesture.Position2) / 2);
						} else {
							MyCamera.ZoomTo(newZoom * MyCamera.Zoom, (gesture.Position + gesture.Position2) / 2);
						}
					}
				}
			}
		}

		private void UpdateMouseZooming(float dt)
		{
			if (Math.Abs(IceCore.Input.MouseWheel) > 0.1f) {
				// The step scales with the current zoom, so a wheel value of 1 at zoom 2 calls
				// ZoomBy(0.3).
				float zoom = IceCore.Input.MouseWheel * 0.15f * MyCamera.Zoom;
				MyCamera.ZoomBy(zoom, IceCore.Input.MousePosition);
			}
		}

		private void UpdateKeyboardScrolling(float dt)
		{
			// Dividing by zoom keeps on-screen speed steady: Scale 1, dt 0.016, zoom 2 gives 6.4
			// per frame. Later checks win on opposite keys (S over W, D over A); diagonals are not
			// normalized.
			float speed = 800 * IceCore.Resolution.Scale * dt / MyCamera.Zoom;
			Vector2 pos = Vector2.zero;

			if (Input.GetKey (KeyCode.W) || Input.GetKey (KeyCode.UpArrow))
				pos.y = speed;
			if (Input.GetKey (KeyCode.S) || Input.GetKey (KeyCode.DownArrow))
				pos.y = -speed;
			if (Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.LeftArrow))
				pos.x = -speed;
			if (Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.RightArrow))
				pos.x = speed;

			MyCamera.MoveBy(pos);
		}

		/// <summary>
		/// Set by a free drag and cleared when the drag completes.
		/// </summary>
		private bool isGestureScrolling;

		private void UpdateMouseEdgeScrolling(float dt)
		{
			if (isGestureScrolling)
				return;

			// Speed ramps linearly from full at the screen edge to zero at the threshold; with a
			// threshold of 70, a cursor at x = 35 moves at half speed leftwards.
			float edgeThreshold = 70 * IceCore.Resolution.Scale;
			Vector2 mousePos = IceCore.Input.MousePosition;
			float speed = 700 * IceCore.Resolution.Scale * dt / MyCamera.Zoom;
			Vector2 pos = Vector2.zero;

			if (mousePos.x < edgeThreshold)
				pos.x = Mathf.Lerp(-speed, 0, mousePos.x / edgeThreshold);
			else if ((IceCore.Resolution.Size.x - mousePos.x) < edgeThreshold)
				pos.x = Mathf.Lerp(speed, 0, (IceCore.Resolution.Size.x - mousePos.x) / edgeThreshold);

			if (mousePos.y < edgeThreshold)
				pos.y = Mathf.Lerp(-speed, 0, mousePos.y / edgeThreshold);
			else if ((IceCore.Resolution.Size.y - mousePos.y) < edgeThreshold)
				pos.y = Mathf.Lerp(speed, 0, (IceCore.Resolution.Size.y - mousePos.y) / edgeThreshold);

			MyCamera.MoveBy(pos);
		}

		private Vector2 flickSpeed;
		private float flickFluctuation;

		private void UpdateGestureScrolling(float dt)
		{
			// Leftover flick momentum is applied before new gestures are read, scaled down by the
			// square root of the zoom.
			MyCamera.MoveBy(flickSpeed * dt * flickFluctuation / Mathf.Pow(MyCamera.Zoom, 0.5f));

			foreach (GestureSample gesture in IceCore.Input.Gestures) {
				switch (gesture.GestureType) {
					case GestureType.DragComplete: 
						isGestureScrolling = false;
						break;
					case GestureType.FreeDrag:
						// A free drag cancels momentum and moves the camera opposite the finger
						// delta.
						flickFluctuation = 0;
						isGestureScrolling = true;
						MyCamera.MoveBy(-gesture.Delta);
						break;
					case GestureType.Flick:
						flickSpeed = -gesture.Delta;
						flickFluctuation = 1;
						break;
				}
			}
			// The factor falls by 2 per second, so a flick glides for 0.5 s, slowing linearly.
			flickFluctuation -= 2 * dt;
			if (flickFluctuation < 0)
				flickFluctuation = 0;
		}

		/// <summary>
		/// A worker that sleeps on WorkStartEvent, updates its slice of ships and stations, and
		/// signals WorkDoneEvent.
		/// </summary>
		private class GameThread
		{
			public IceGame Game;
			public int Part;
			public int TotalParts;
			public float Dt;
			public ManualResetEvent WorkStartEvent = new ManualResetEvent(false);
			public ManualResetEvent WorkDoneEvent = new ManualResetEvent(false);
			public bool Alive = true;

			public void Run()
			{
				while (Alive) {
					try {
						WorkStartEvent.WaitOne();
						// Reset at once so the next WaitOne blocks until the main thread signals
						// again.
						WorkStartEvent.Reset();
						if (!Alive)
							break;

						var ships = Game.Ships;
						var stations = Game.Stations;
						var shipBounds = GetArrayBounds(Part, TotalParts, ships.Count);
						var stationBounds = GetArrayBounds(Part, TotalParts, stations.Count);
						float dt = Dt;
						// The Count check clips the last slice, which may extend past the list.
						for (int i = shipBounds.Start; i < shipBounds.End && i < ships.Count; i++)
							ships [i].UpdateThreaded(dt);
						for (int i = stationBounds.Start; i < stationBounds.End && i < stations.Count; i++)
							stations [i].UpdateThreaded(dt);
					} catch (Exception ex) {
						Debug.LogException(ex);
					} finally {
						// Set in finally so the main thread's WaitOne still returns when an update
						// throws.
						WorkDoneEvent.Set();
					}
				}
			}

			private static ArrayBounds GetArrayBounds(int part, int total, int length)
			{
				// Slice size is length / total rounded up, at least 1. Length 10 over 4 parts
				// gives 3: [0,3), [3,6), [6,9), [9,12). Length 2 over 4 gives 1, and parts 2 and 3
				// start past the end and do nothing.
				int range = (int)Math.Ceiling((float)length / total);
				if (range < 1)
					range = 1;
				return new ArrayBounds() { 
					Start = range * part,
					End = range * (part + 1)
				};
			}

			private struct ArrayBounds
			{
				public int Start;
				public int End;
			}
		}

		private void UpdateControllerScrolling(float dt)
		{
			// Same speed formula as keyboard scrolling; several pads add their stick movement
			// together.
			float speed = 800 * IceCore.Resolution.Scale * dt / MyCamera.Zoom;
			foreach (var pad in IceCore.ControllerInput.ConnectedControllers) {
				MyCamera.MoveBy(pad.Current.ThumbSticks.Left * speed);
			}
		}

		private void UpdateControllerZooming(float dt)
		{
			foreach (var pad in IceCore.ControllerInput.ConnectedControllers) {
				float stick = pad.Current.ThumbSticks.Right.y;
				if (Math.Abs(stick) > 0.1f) {
					// Right stick y beyond 0.1 zooms about the screen centre at 1.5 × zoom per
					// second.
					MyCamera.ZoomBy(stick * 1.5f * dt * MyCamera.Zoom, IceCore.Resolution.Size / 2);
				}
			}
		}

		private void UpdateControllerInput(float dt)
		{
			foreach (var pad in IceCore.ControllerInput.ConnectedControllers) {
				var current = pad.Current;
				var last = pad.Last;
				// Edge detection (down now, up last frame) makes a held Y toggle speed once.
				if (current.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.Y) && last.IsButtonUp(Microsoft.Xna.Framework.Input.Buttons.Y))
					ToggleGameSpeed();

				// A D-pad press spends an upgrade on the skill whose HUD arrow points that way
				// (SkillType: 0 up, 1 left, 2 down, 3 right), as a click on its button would.
				int direction = -1;
				if (current.DPad.Up && !last.DPad.Up)
					direction = 0;
				if (current.DPad.Left && !last.DPad.Left)
					direction = 1;
				if (current.DPad.Down && !last.DPad.Down)
					direction = 2;
				if (current.DPad.Right && !last.DPad.Right)
					direction = 3;

				// Checked after the Y handling, so speed toggles still work with no upgrades left.
				// When several D-pad presses land in one frame, the last check wins. Each skill
				// stops at 10, and a point is spent only when the skill rises.
				if (PlayerTeam.UpgradesAvailabe <= 0)
					continue;
				switch (direction) {
					case SkillType.Attack:
						if (PlayerTeam.Attack < 10) {
							PlayerTeam.Attack++;
							PlayerTeam.UpgradesAvailabe--;
						}
						break;
					case SkillType.Health:
						if (PlayerTeam.Health < 10) {
							PlayerTeam.Health++;
							PlayerTeam.UpgradesAvailabe--;
						}
						break;
					case SkillType.Speed:
						if (PlayerTeam.Speed < 10) {
							PlayerTeam.Speed++;
							PlayerTeam.UpgradesAvailabe--;
						}
						break;
				}
			}
		}
	}

}
