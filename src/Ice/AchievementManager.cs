/*
 * Builds a fixed set of achievements, each pairing an ID, platform codes and a CloudOnce
 * achievement with a Tick delegate that reads counters from IceCore.SaveManager or
 * SaveManagerUnity. Update does nothing until CloudOnce reports a signed-in user, then calls
 * Update on every entry at most once per 15 seconds of accumulated dt. Counter-based Ticks compare
 * the saved progress in el.Data with the live counter and report the difference through the
 * private helpers. They write back Progress and Unlocked only when a helper returns true. Ship
 * counters store progress as tenths of a percent; victory and base counters store the raw count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Ice
{
	using Trollpants.CloudOnce;

	/// <summary>
	/// Keeps every achievement in one list. Initialize must run before Update has anything to
	/// walk, and calling it twice adds each achievement a second time.
	/// </summary>
	public class AchievementManager 
	{
		/// <summary>
		/// Filled by InitializeAchievements in creation order, and Update walks it in that same
		/// order.
		/// </summary>
		private List<IceAchievement> achievements = new List<IceAchievement>();


        /// <summary>
        /// Seconds accumulated since the last pass over the achievements; it is reset to zero once
        /// it reaches 15.
        /// </summary>
        private float updateElapsed = 0f;

		public AchievementManager () 
		{
		}

		/// <summary>
		/// Builds the whole list first and then initializes each entry, so every entry exists
		/// before any of them is initialized.
		/// </summary>
		public void Initialize()
		{
			InitializeAchievements();

			foreach (var el in achievements)
			{
				el.Initialize();
			}
		}

		private void InitializeAchievements()
		{
			{
                var ach = new IceAchievement();
				ach.ID = "Annihilate_500_Ships";
				ach.UnityAchievement = Achievements.Annihilate500Ships;
				ach.Code = "PLAY_GAMES_ACHIEVEMENT_ID_ANNIHILATE_500_SHIPS";
                ach.CodeAmazon = "Annihilate_500_Ships";
				ach.Tick = (el) =>
				{
					// Progress here is in tenths of a percent, where 1000 means the goal is met.
					// For example, 250 ships destroyed against a goal of 500 gives 250/500*1000 =
					// 500, which is 50%.
					int goal = 500;
					int progress = el.Data.Progress;
					int curr = (int)((float)IceCore.SaveManager.ShipsDestroyed / (float)goal * 1000f);
					// Nothing is reported unless the counter has moved past the saved value, so
					// ticks with no new kills do nothing.
					if (curr > progress)
					{
						// Dividing by 10 turns tenths into percent, so moving from 500 to 620
						// reports 12. IncrementAchievement is tried first, and
						// SetAchievementProgress runs only if it returns false.
						if (IncrementAchievement(el, curr / 10f - progress / 10f) || SetAchievementProgress(el, curr / 10f))
						{
							// Saved progress advances only after a helper succeeds, so the next
							// tick measures its difference from what was actually reported.
							el.Data.Progress = curr;

							// 1000 tenths is 100%, reached exactly when the counter equals the
							// goal; past the goal curr keeps rising above 1000.
							if (curr >= 1000)
								el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}
			{
                var ach = new IceAchievement();
				ach.ID = "Annihilate_1000_Ships";
				ach.UnityAchievement = Achievements.Annihilate1000Ships;
				ach.Code = "PLAY_GAMES_ACHIEVEMENT_ID_ANNIHILATE_1000_SHIPS";
                ach.CodeAmazon = "Annihilate_1000_Ships";
				ach.Tick = (el) =>
				{
					int goal = 1000;
					int progress = el.Data.Progress;
					int curr = (int)((float)IceCore.SaveManager.ShipsDestroyed / (float)goal * 1000f);
					if (curr > progress)
					{
						if (IncrementAchievement(el, curr / 10f - progress / 10f) || SetAchievementProgress(el, curr / 10f))
						{
							el.Data.Progress = curr;

							if (curr >= 1000)
								el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}
			{
				var ach = new IceAchievement();
				ach.ID = "Annihilate_10.000_Ships";
				ach.UnityAchievement = Achievements.Annihilate10000Ships;
				ach.Code = "PLAY_GAMES_ACHIEVEMENT_ID_ANNIHILATE_10000_SHIPS";
                ach.CodeAmazon = "Annihilate_10_000_Ships";
				ach.Tick = (el) =>
				{
					int goal = 10000;
					int progress = el.Data.Progress;
					// Same tenths scale; for example, 2500 ships against 10000 gives 250, which is
					// 25%.
					int curr = (int)((float)IceCore.SaveManager.ShipsDestroyed / (float)goal * 1000f);
					if (curr > progress)
					{
						if (IncrementAchievement(el, curr / 10f - progress / 10f) || SetAchievementProgress(el, curr / 10f))
						{
							el.Data.Progress = curr;

							if (curr >= 1000)
								el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}
			{
				var ach = new IceAchievement();
				ach.ID = "Annihilate_50.000_Ships";
				ach.UnityAchievement = Achievements.Annihilate50000Ships;
				ach.Code = "PLAY_GAMES_ACHIEVEMENT_ID_ANNIHILATE_50000_SHIPS";
                ach.CodeAmazon = "Annihilate_50_000_Ships";
				ach.Tick = (el) =>
				{
					int goal = 50000;
					int progress = el.Data.Progress;
					int curr = (int)((float)IceCore.SaveManager.ShipsDestroyed / (float)goal * 1000f);
					if (curr > progress)
					{
						if (IncrementAchievement(el, curr / 10f - progress / 10f) || SetAchievementProgress(el, curr / 10f))
						{
							el.Data.Progress = curr;

							if (curr >= 1000)
								el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}

			{
				var ach = new IceAchievement();
				ach.ID = "First_Victory";
				ach.UnityAchievement = Achievements.FirstVictory;
				ach.Code = "PLAY_GAMES_ACHIEVEMENT_ID_FIRST_VICTORY";
                ach.CodeAmazon = "First_Victory";
				ach.Tick = (el) =>
				{
					// One-shot unlock: once any victory is counted, UnlockAchievement is called
					// and the saved flag is set.
					if (IceCore.SaveManager.Victories >= 1)
					{
						if (UnlockAchievement(el))
						{
							el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}

			{
				var ach = new IceAchievement();
				ach.ID = "First_Big_Victory";
				ach.UnityAchievement = Achievements.FirstBigVictory;
				ach.Code = "PLAY_GAMES_ACHIEVEMENT_ID_FIRST_BIG_VICTORY";
                ach.CodeAmazon = "First_Big_Victory";
				ach.Tick = (el) =>
				{
					if (IceCore.SaveManager.VictoriesBig >= 1)
					{
						if (UnlockAchievement(el))
						{
							el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}

			{
				var ach = new IceAchievement();
				ach.ID = "Win_3_Times";
				ach.UnityAchievement = Achievements.Win3Times;
				ach.Code = "PLAY_GAMES_ACHIEVEMENT_ID_WIN_3_TIMES";
                ach.CodeAmazon = "Win_3_Times";
				ach.Tick = (el) =>
				{
					int goal = 3;
					int progress = el.Data.Progress;
					// Unlike the ship entries, Progress here stores the raw victory count rather
					// than tenths of a percent.
					int currVics = IceCore.SaveManager.Victories;

					if (currVics > progress)
					{
						// Example: saved 1 and current 2 victories against a goal of 3 give 33.3
						// and 66.7, so 33.3 percent is reported.
						float currSaved = ((float)el.Data.Progress / (float)goal) * 100f;
						float curr = ((float)currVics / (float)goal) * 100f;

						if (IncrementAchievement(el, curr - currSaved) || SetAchievementProgress(el, (float)currVics / (float)goal * 100f))
						{
							el.Data.Progress = currVics;
							// Past the goal the count is still stored and reported on later ticks.
							if (currVics >= goal)
								el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);

			}
			{
				var ach = new IceAchievement();
				ach.ID = "Win_Big_3_Times";
				ach.UnityAchievement = Achievements.WinBig3Times;
				ach.Code = "PLAY_GAMES_ACHIEVEMENT_ID_WIN_BIG_3_TIMES";
                ach.CodeAmazon = "Win_Big_3_Times";
				ach.Tick = (el) =>
				{
					int goal = 3;
					int progress = el.Data.Progress;
					// Counts big victories only, on the same raw-count scale as Win_3_Times.
					int currVics = IceCore.SaveManager.VictoriesBig;

					if (currVics > progress)
					{
						float currSaved = ((float)el.Data.Progress / (float)goal) * 100f;
						float curr = ((float)currVics / (float)goal) * 100f;

						if (IncrementAchievement(el, curr - currSaved) || SetAchievementProgress(el, (float)currVics / (float)goal * 100f))
						{
							el.Data.Progress = currVics;
							if (currVics >= goal)
								el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}

			{
				var ach = new IceAchievement();
				ach.ID = "Win_10_Times";
				ach.UnityAchievement = Achievements.Win10Times;
				ach.Code = "PLAY_GAMES_ACHIEVEMENT_ID_WIN_10_TIMES";
                ach.CodeAmazon = "Win_10_Times";
				ach.Tick = (el) =>
				{
					int goal = 10;
					int progress = el.Data.Progress;
					int currVics = IceCore.SaveManager.Victories;

					if (currVics > progress)
					{
						float currSaved = ((float)el.Data.Progress / (float)goal) * 100f;
						float curr = ((float)currVics / (float)goal) * 100f;

						if (IncrementAchievement(el, curr - currSaved) || SetAchievementProgress(el, (float)currVics / (float)goal * 100f))
						{
							el.Data.Progress = currVics;
							if (currVics >= goal)
								el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}
			{
				var ach = new IceAchievement();
				ach.ID = "Win_50_Times";
				ach.UnityAchievement = Achievements.Win50Times;
				ach.Code = "PLAY_GAMES_ACHIEVEMENT_ID_WIN_50_TIMES";
                ach.CodeAmazon = "Win_50_Times";
				ach.Tick = (el) =>
				{
					int goal = 50;
					int progress = el.Data.Progress;
					int currVics = IceCore.SaveManager.Victories;

					if (currVics > progress)
					{
						float currSaved = ((float)el.Data.Progress / (float)goal) * 100f;
						float curr = ((float)currVics / (float)goal) * 100f;

						if (IncrementAchievement(el, curr - currSaved) || SetAchievementProgress(el, (float)currVics / (float)goal * 100f))
						{
							el.Data.Progress = currVics;
							if (currVics >= goal)
								el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}
			{
				var ach = new IceAchievement();
				ach.ID = "Win_150_Times";
				ach.UnityAchievement = Achievements.Win150Times;
				// This entry sets CodeAmazon but no Code.
				ach.CodeAmazon = "Win_150_Times";
				ach.Tick = (el) =>
				{
					int goal = 150;
					int progress = el.Data.Progress;
					int currVics = IceCore.SaveManager.Victories;

					if (currVics > progress)
					{
						float currSaved = ((float)el.Data.Progress / (float)goal) * 100f;
						float curr = ((float)currVics / (float)goal) * 100f;

						if (IncrementAchievement(el, curr - currSaved) || SetAchievementProgress(el, (float)currVics / (float)goal * 100f))
						{
							el.Data.Progress = currVics;
							if (currVics >= goal)
								el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}



			{
				var ach = new IceAchievement();
				ach.ID = "Capture_First_Base";
				ach.UnityAchievement = Achievements.CaptureYourFirstBase;
				ach.Code = "PLAY_GAMES_ACHIEVEMENT_ID_CAPTURE_FIRST_BASE";
                ach.CodeAmazon = "Capture_First_Base";
				ach.Tick = (el) =>
				{
					if (IceCore.SaveManager.BasesCaptured >= 1)
					{
						if (UnlockAchievement(el))
						{
							el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}
			{
				var ach = new IceAchievement();
				ach.ID = "Capture_50_Bases";
				ach.UnityAchievement = Achievements.Capture50Bases;
				ach.Code = "PLAY_GAMES_ACHIEVEMENT_ID_CAPTURE_50_BASES";
                ach.CodeAmazon = "Capture_50_Bases";
				ach.Tick = (el) =>
				{
					int goal = 50;
					int progress = el.Data.Progress;
					// Bases captured are stored as a raw count; for example, 10 against a goal of
					// 50 is reported as 20 percent.
					int current = IceCore.SaveManager.BasesCaptured;

					if (current > progress)
					{
						float savedPercent = ((float)el.Data.Progress / (float)goal) * 100f;
						float currentPercent = ((float)current / (float)goal) * 100f;

						if (IncrementAchievement(el, currentPercent - savedPercent) || SetAchievementProgress(el, (float)current / (float)goal * 100f))
						{
							el.Data.Progress = current;
							if (current >= goal)
								el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}
			{
				var ach = new IceAchievement();
				ach.ID = "Capture_500_Bases";
				ach.UnityAchievement = Achievements.Capture500Bases;
				ach.Code = "PLAY_GAMES_ACHIEVEMENT_ID_CAPTURE_500_BASES";
                ach.CodeAmazon = "Capture_500_Bases";
				ach.Tick = (el) =>
				{
					int goal = 500;
					int progress = el.Data.Progress;
					int current = IceCore.SaveManager.BasesCaptured;

					if (current > progress)
					{
						float savedPercent = ((float)el.Data.Progress / (float)goal) * 100f;
						float currentPercent = ((float)current / (float)goal) * 100f;

						if (IncrementAchievement(el, currentPercent - savedPercent) || SetAchievementProgress(el, (float)current / (float)goal * 100f))
						{
							el.Data.Progress = current;
							if (current >= goal)
								el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}
			{
				var ach = new IceAchievement();
				ach.ID = "Beat_Hard";
				ach.UnityAchievement = Achievements.BeatHard;
				ach.Code = "PLAY_GAMES_ACHIEVEMENT_ID_BEAT_HARD";
                ach.CodeAmazon = "Beat_Hard";
				ach.Tick = (el) =>
				{
					if (IceCore.SaveManager.VictoriesHard >= 1)
					{
						if (UnlockAchievement(el))
						{
							el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}
			{
				var ach = new IceAchievement();
				ach.ID = "Conqueror";
				ach.UnityAchievement = Achievements.Conqueror;
				ach.CodeAmazon = "Conqueror";
				ach.Tick = (el) =>
				{
					// Unlocks from SaveManagerUnity's lowest recorded score being at or below 800,
					// not from an IceCore counter.
					if (SaveManagerUnity.LowestScore <= 800)
					{
						if (UnlockAchievement(el))
						{
							el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}
			{
				var ach = new IceAchievement();
				ach.ID = "AlmostNoLosses";
				ach.UnityAchievement = Achievements.AlmostNoLosses;
				ach.CodeAmazon = "AlmostNoLosses";
				ach.Tick = (el) =>
				{
					// Unlocks when SaveManagerUnity's lowest bases-lost figure is at most 8.
					if (SaveManagerUnity.LowestBasesLost <= 8)
					{
						if (UnlockAchievement(el))
						{
							el.Data.Unlocked = true;
						}
					}
				};
				AddAchievement(ach);
			}
		}

        public void Update(float dt)
        {
            // Returns before dt is added, so time spent signed out does not count toward the next
            // pass.
            if (!CloudOnceHandler.instance.IsSignedIn) return;

            updateElapsed += dt;
            // With dt per frame, this makes each pass happen at most once per 15 seconds. At 1/60
            // s per frame, that is roughly every 900th call.
            if (updateElapsed < 15f) return;

            // Resets to zero rather than subtracting 15, so any time past 15 seconds is dropped.
            updateElapsed = 0;

            foreach (var el in achievements)
            {
                el.Update();
            }
        }

		private bool SetAchievementProgress(IceAchievement ach, float progress)
		{
			return false;
		}

		private bool IncrementAchievement(IceAchievement ach, float val)
		{
			// Hands Increment the achievement's current Progress plus val. It returns true
			// whatever that call does, which lets the Tick save its new progress.
			ach.UnityAchievement.Increment(ach.UnityAchievement.Progress + val);
			return true;
		}
        

		private bool UnlockAchievement(IceAchievement ach)
		{
			// Skips Unlock for an achievement that is already unlocked, yet still returns true so
			// the Tick sets its saved flag.
			if (!ach.UnityAchievement.IsUnlocked)
				ach.UnityAchievement.Unlock();

			return true;
		}

		private void AddAchievement(IceAchievement ach)
		{
			achievements.Add(ach);
		}
	}
}
