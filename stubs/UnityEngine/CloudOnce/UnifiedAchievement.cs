// Stand-in for Trollpants.CloudOnce.Internal.UnifiedAchievement (CloudOnce), for running the game
// without Unity. Keeps its progress (percent) and unlocked state in memory only.
using System;

namespace Trollpants.CloudOnce.Internal
{
    public class UnifiedAchievement
    {
        internal readonly string name;

        internal UnifiedAchievement(string name)
        {
            this.name = name;
        }

        public bool IsUnlocked { get; private set; }

        public double Progress { get; private set; }

        public void Unlock(Action<CloudRequestResult<bool>> onComplete = null)
        {
            Progress = 100;
            IsUnlocked = true;
        }

        // Sets the progress to the given percent; 100 or more unlocks.
        public void Increment(double progress, Action<CloudRequestResult<bool>> onComplete = null)
        {
            Progress = Math.Min(progress, 100);
            if (progress >= 100)
                IsUnlocked = true;
        }
    }
}
