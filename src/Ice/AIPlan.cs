/*
 * Plain data holder for one AI plan; it has no behaviour, and MoveElapsed starts at zero.
 */
using System;
using UnityEngine;

namespace Ice
{
    public class AIPlan
    {
        public float MoveElapsed = 0f;

        public Vector2 Target;
        public int Priority;
		public float Time;
		public AIPlanType Type;
        public Station Station;
    }
}
