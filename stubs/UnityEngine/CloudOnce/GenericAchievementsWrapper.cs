// Stand-in for Trollpants.CloudOnce.Internal.GenericAchievementsWrapper (CloudOnce), for running
// the game without Unity. ShowOverlay prints one line per achievement instead of an overlay.
using System;
using System.Globalization;

namespace Trollpants.CloudOnce.Internal
{
    public class GenericAchievementsWrapper
    {
        internal GenericAchievementsWrapper()
        {
        }

        public void ShowOverlay()
        {
            foreach (UnifiedAchievement achievement in Achievements.All)
            {
                Console.WriteLine("Achievement " + achievement.name + " "
                    + achievement.Progress.ToString(CultureInfo.InvariantCulture) + "% "
                    + (achievement.IsUnlocked ? "unlocked" : "locked"));
            }
        }
    }
}
