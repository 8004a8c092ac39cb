/*
 * Holds fixed game tuning values, all built once in the static constructor. These include curves
 * keyed by a level-like position for attack, health, speed and upgrade limits. Per-world-size
 * tables give radius, station count, team count and spawn limits. A team color array completes the
 * set. Code reads them as static fields, and SpawnLimitEntry consults the current game's
 * SpawnRateLimiting setting whenever it is evaluated.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ice
{
    public static class Balance
    {
        /// <summary>
        /// Normal and Huge share a radius of 3200, so Huge differs from Normal only in station
        /// count and spawn limit.
        /// </summary>
        public static Dictionary<WorldSize, int> WorldRadius;
        public static Dictionary<WorldSize, int> StationCount;
        public static Dictionary<WorldSize, int> TeamCount;

        public static Color[] TeamColors;


        /// <summary>
        /// Maps a progress value t to a whole-number spawn cap that moves from max at t=0 toward
        /// min at t=1 and is rounded up.
        /// </summary>
        public class SpawnLimitEntry
        {
            private float min;
            private float max;

            /// <summary>
            /// Arguments come max first, then min, matching table entries such as (15, 11).
            /// </summary>
            public SpawnLimitEntry(int max, int min)
            {
                this.max = max;
                this.min = min;
            }

            public int Evaluate(float t)
            {
                if (IceCore.Game.SpawnRateLimiting)
                {
                    // Mathf.Lerp clamps t to 0..1. Example for Normal (15, 11): t=0.3 gives
                    // 15-4*0.3=13.8, which rounds up to 14.
                    return Mathf.CeilToInt(Mathf.Lerp(max, min, t));
                }
                else
                {
                    // With rate limiting off, the cap stays at max regardless of t.
                    return Mathf.CeilToInt(max);
                }
            }
        }

        public static Dictionary<WorldSize, SpawnLimitEntry> SpawnLimit;

        public static Curve AttackCurve;
        public static Curve AttackCurveSlow;
        public static Curve HealthCurve;
        public static Curve StationHealthCurve;
        public static Curve SpeedCurve;
        public static Curve SpeedCurveSlow;

        public static Curve UpgradeLimits;
        /// <summary>
        /// Runs once, before the first use of any Balance member, so every table is ready on first
        /// read.
        /// </summary>
        static Balance()
        {
            UpgradeLimits = new Curve()
            {
                PreLoop = Ice.CurveLoopType.Constant,
                PostLoop = Ice.CurveLoopType.Constant
            };
            // Upgrade limit keys go from 50 at position 0 to 4500 at position 27; this curve gets
            // its tangents right after its keys are added.
            UpgradeLimits.Keys.Add(new CurveKey(0, 50));
            UpgradeLimits.Keys.Add(new CurveKey(27, 4500));
            UpgradeLimits.ComputeTangents(Ice.CurveTangent.Linear);
            AttackCurve = new Curve()
            {
                PreLoop = Ice.CurveLoopType.Constant,
                PostLoop = Ice.CurveLoopType.Constant
               
            };
            AttackCurve.Keys.Add(new CurveKey(0, 2));
            // The normal attack curve rises from 2 to 10 over positions 0 to 10, and the slow
            // variant tops out at 8.
            AttackCurve.Keys.Add(new CurveKey(10, 10));

            AttackCurveSlow = new Curve()
            {
                PreLoop = Ice.CurveLoopType.Constant,
                PostLoop = Ice.CurveLoopType.Constant
            };
            AttackCurveSlow.Keys.Add(new CurveKey(0, 2));
            AttackCurveSlow.Keys.Add(new CurveKey(10, 8));

            HealthCurve = new Curve()
            {
                PreLoop = Ice.CurveLoopType.Constant,
                PostLoop = Ice.CurveLoopType.Constant
            };
            HealthCurve.Keys.Add(new CurveKey(0, 5));
            // The extra key at position 1 makes health jump from 5 to 10 in the first step, then
            // climb to 40 by position 10.
            HealthCurve.Keys.Add(new CurveKey(1, 10));
            HealthCurve.Keys.Add(new CurveKey(10, 40));

            StationHealthCurve = new Curve()
            {
                PreLoop = Ice.CurveLoopType.Constant,
                PostLoop = Ice.CurveLoopType.Constant
            };

            // Station health stays at 1000 from position 0 to 1, then rises to 2000 at position
            // 10.
            StationHealthCurve.Keys.Add(new CurveKey(0, 1000));
            StationHealthCurve.Keys.Add(new CurveKey(1, 1000));
            StationHealthCurve.Keys.Add(new CurveKey(10, 2000));

            SpeedCurve = new Curve()
            {
                PreLoop = Ice.CurveLoopType.Constant,
                PostLoop = Ice.CurveLoopType.Constant
            };
            SpeedCurve.Keys.Add(new CurveKey(0, 120));
            SpeedCurve.Keys.Add(new CurveKey(10, 250));

            SpeedCurveSlow = new Curve()
            {
                PreLoop = Ice.CurveLoopType.Constant,
                PostLoop = Ice.CurveLoopType.Constant
            };
            SpeedCurveSlow.Keys.Add(new CurveKey(0, 70));
            SpeedCurveSlow.Keys.Add(new CurveKey(10, 200));

            // Tangents for the remaining curves are computed only after all their keys are in
            // place.
            AttackCurve.ComputeTangents(Ice.CurveTangent.Linear);
            AttackCurveSlow.ComputeTangents(Ice.CurveTangent.Linear);
            HealthCurve.ComputeTangents(Ice.CurveTangent.Linear);
            SpeedCurve.ComputeTangents(Ice.CurveTangent.Linear);
            SpeedCurveSlow.ComputeTangents(Ice.CurveTangent.Linear);
            StationHealthCurve.ComputeTangents(Ice.CurveTangent.Linear);

            WorldRadius = new Dictionary<WorldSize, int>()
            {
                { WorldSize.Normal, 3200 },
                { WorldSize.Huge, 3200 },
                { WorldSize.Small, 2600 },
                { WorldSize.Tiny, 2000 }
            };

            StationCount = new Dictionary<WorldSize, int>()
            {
                { WorldSize.Normal, 40 },
                { WorldSize.Huge, 100 },
                { WorldSize.Small, 30 },
                { WorldSize.Tiny, 15 }
            };

            TeamCount = new Dictionary<WorldSize, int>()
            {
                { WorldSize.Normal, 4 },
                { WorldSize.Huge, 4 },
                { WorldSize.Small, 4 },
                { WorldSize.Tiny, 4 }
            };


            // Smaller worlds allow higher caps: Tiny runs from 25 down to 20, while Huge drops
            // from 13 to 5.
            SpawnLimit = new Dictionary<WorldSize, SpawnLimitEntry>()
            {
                { WorldSize.Normal, new SpawnLimitEntry(15 , 11)},
                { WorldSize.Huge, new SpawnLimitEntry(13 , 5)},
                { WorldSize.Small, new SpawnLimitEntry(20 , 15)},
                { WorldSize.Tiny, new SpawnLimitEntry(25 , 20)}
            };

            TeamColors = new Color[]
            {
                XnaColors.YellowGreen,
                XnaColors.DeepSkyBlue,
                XnaColors.DarkViolet,
                XnaColors.Orange,
                XnaColors.IndianRed
            };
        }
    }
}
