/*
 * A read-only value for one gesture: the constructor stores a type, a timestamp, two positions and
 * two deltas, and the properties return them. TouchPanelState sets the second position only for
 * Pinch and PinchComplete, and the second delta only for Pinch; otherwise they are zero. The
 * timestamp holds the seconds since startup at the moment the sample was queued.
 */
using System;
using UnityEngine;

namespace Ice
{
    /// <summary>
    /// One recognized gesture. Positions are in screen pixels.
    /// </summary>
    public struct GestureSample
    {
        private GestureType gestureType;
        private TimeSpan timestamp;
        private Vector2 position;
        private Vector2 position2;
        /// <summary>
        /// The step moved for FreeDrag, the averaged velocity in pixels per second for Flick, and
        /// the first touch's gathered movement for Pinch.
        /// </summary>
        private Vector2 delta;
        private Vector2 delta2;

        public GestureSample(GestureType gestureType, TimeSpan timestamp, Vector2 position, Vector2 position2, Vector2 delta, Vector2 delta2)
        {
            this.gestureType = gestureType;
            this.timestamp = timestamp;
            this.position = position;
            this.position2 = position2;
            this.delta = delta;
            this.delta2 = delta2;
        }

        public GestureType GestureType
        {
            get { return gestureType; }
        }

        public TimeSpan Timestamp
        {
            get { return timestamp; }
        }

        public Vector2 Position
        {
            get { return position; }
        }

        public Vector2 Position2
        {
            get { return position2; }
        }

        public Vector2 Delta
        {
            get { return delta; }
        }

        public Vector2 Delta2
        {
            get { return delta2; }
        }
    }
}
