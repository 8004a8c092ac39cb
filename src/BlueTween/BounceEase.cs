/*
 * Maps normalized time to a bouncing curve made of parabolic arcs. Each arc lasts Bounciness times
 * as long as the one before it. The peak of each arc rises by the same factor, and the last peak
 * reaches 1.
 */
using System;

namespace BlueTween
{
    /// <summary>
    /// Easing function that controls how something bounces.
    /// </summary>
    public class BounceEase : EasingFunctionBase
    {
        public int Bounces;
        public float Bounciness;


        const float DBL_EPSILON = 2.220446e-16f;


        public static bool IsOne(float value)
        {
            return Math.Abs(value - 1.0f) < 10.0f * DBL_EPSILON;
        }


        protected override float EaseInCore(float normalizedTime)
        {
            var bounces = Math.Max(0, (float)Bounces);
            var bounciness = Bounciness;
            // Any bounciness at or below 1 becomes 1.001. This keeps kd nonzero and gives the
            // logarithm below a base greater than 1.
            if (bounciness < 1 || IsOne(bounciness))
                bounciness = 1.001f;

            var expy = (float)Math.Pow(bounciness, bounces);
            var kd = 1.0f - bounciness;
            // Zenith is the total length of all arcs in units of the first one: b^0 + … +
            // b^(bounces-1), plus half of the last arc. For example, with bounces 2 and bounciness
            // 2 it is 1 + 2 + 2 = 5.
            var zenith = (1.0f - expy) / kd + expy * 0.5f;

            var time = normalizedTime * zenith;
            // Gives the index of the arc that holds this time. For t 0.5 in that example,
            // log2(3.5) ≈ 1.81, so icn = 1, st = 0.2, en = 0.6, and the result is 0.375.
            var inc = (float)Math.Log(-time * (1.0f - bounciness) + 1.0f, bounciness);
            var icn = (float)Math.Floor(inc);
            var ico = icn + 1;

            var st = (1.0f - (float)Math.Pow(bounciness, icn)) / (kd * zenith);
            var en = (1.0f - (float)Math.Pow(bounciness, ico)) / (kd * zenith);
            var md = (st + en) * 0.5f;
            var tmd = normalizedTime - md;
            var cmid = md - st;

            var pw = (float)Math.Pow(1.0 / bounciness, bounces - icn);
            return -pw / (cmid * cmid) * (tmd - cmid) * (tmd + cmid);
        }

    }
}
