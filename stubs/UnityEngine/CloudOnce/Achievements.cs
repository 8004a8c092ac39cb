// Stand-in for Trollpants.CloudOnce.Achievements (CloudOnce; the class CloudOnce generates from a
// project's achievement ids), for running the game without Unity.
using Trollpants.CloudOnce.Internal;

namespace Trollpants.CloudOnce
{
    public static class Achievements
    {
        private static readonly UnifiedAchievement annihilate500Ships = new UnifiedAchievement("Annihilate500Ships");
        private static readonly UnifiedAchievement annihilate1000Ships = new UnifiedAchievement("Annihilate1000Ships");
        private static readonly UnifiedAchievement annihilate10000Ships = new UnifiedAchievement("Annihilate10000Ships");
        private static readonly UnifiedAchievement annihilate50000Ships = new UnifiedAchievement("Annihilate50000Ships");
        private static readonly UnifiedAchievement firstVictory = new UnifiedAchievement("FirstVictory");
        private static readonly UnifiedAchievement firstBigVictory = new UnifiedAchievement("FirstBigVictory");
        private static readonly UnifiedAchievement win3Times = new UnifiedAchievement("Win3Times");
        private static readonly UnifiedAchievement winBig3Times = new UnifiedAchievement("WinBig3Times");
        private static readonly UnifiedAchievement win10Times = new UnifiedAchievement("Win10Times");
        private static readonly UnifiedAchievement win50Times = new UnifiedAchievement("Win50Times");
        private static readonly UnifiedAchievement win150Times = new UnifiedAchievement("Win150Times");
        private static readonly UnifiedAchievement captureYourFirstBase = new UnifiedAchievement("CaptureYourFirstBase");
        private static readonly UnifiedAchievement capture50Bases = new UnifiedAchievement("Capture50Bases");
        private static readonly UnifiedAchievement capture500Bases = new UnifiedAchievement("Capture500Bases");
        private static readonly UnifiedAchievement beatHard = new UnifiedAchievement("BeatHard");
        private static readonly UnifiedAchievement conqueror = new UnifiedAchievement("Conqueror");
        private static readonly UnifiedAchievement almostNoLosses = new UnifiedAchievement("AlmostNoLosses");

        internal static readonly UnifiedAchievement[] All =
        {
            annihilate500Ships, annihilate1000Ships, annihilate10000Ships, annihilate50000Ships,
            firstVictory, firstBigVictory, win3Times, winBig3Times, win10Times, win50Times, win150Times,
            captureYourFirstBase, capture50Bases, capture500Bases, beatHard, conqueror, almostNoLosses
        };

        public static UnifiedAchievement Annihilate500Ships { get { return annihilate500Ships; } }
        public static UnifiedAchievement Annihilate1000Ships { get { return annihilate1000Ships; } }
        public static UnifiedAchievement Annihilate10000Ships { get { return annihilate10000Ships; } }
        public static UnifiedAchievement Annihilate50000Ships { get { return annihilate50000Ships; } }
        public static UnifiedAchievement FirstVictory { get { return firstVictory; } }
        public static UnifiedAchievement FirstBigVictory { get { return firstBigVictory; } }
        public static UnifiedAchievement Win3Times { get { return win3Times; } }
        public static UnifiedAchievement WinBig3Times { get { return winBig3Times; } }
        public static UnifiedAchievement Win10Times { get { return win10Times; } }
        public static UnifiedAchievement Win50Times { get { return win50Times; } }
        public static UnifiedAchievement Win150Times { get { return win150Times; } }
        public static UnifiedAchievement CaptureYourFirstBase { get { return captureYourFirstBase; } }
        public static UnifiedAchievement Capture50Bases { get { return capture50Bases; } }
        public static UnifiedAchievement Capture500Bases { get { return capture500Bases; } }
        public static UnifiedAchievement BeatHard { get { return beatHard; } }
        public static UnifiedAchievement Conqueror { get { return conqueror; } }
        public static UnifiedAchievement AlmostNoLosses { get { return almostNoLosses; } }
    }
}
