/*
 * Keeps a list of touches, updated by AddEvent, and a queue of gesture samples that callers drain
 * through IsGestureAvailable and ReadGesture. AddEvent passes each event through Move and then
 * Release, which choose between drag, flick, tap and pinch-complete. StartPinch pairs the first
 * two touches that are down, and their movement is then summed into pinch deltas instead of drags.
 * Hold samples and gathered pinch movement are queued only when IsGestureAvailable is read, and
 * every sample passes the EnabledGestures mask in AddGesture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ice
{
    /// <summary>
    /// Turns raw touch events into touch locations and gestures (tap, hold, drag, flick, pinch).
    /// Feed every touch once a frame with AddEvent, then call GetState, then read the gestures.
    /// Keeps its own clock (Time.realtimeSinceStartup).
    /// </summary>
    public class TouchPanelState
    {
        /// <summary>
        /// A touch that stays within this many pixels of where it started is still.
        /// </summary>
        private const float StillZone = 35;
        /// <summary>
        /// Seconds a still, single touch must stay down before CheckHold reports Hold. A release
        /// before then, with no hold reported, can be a Tap.
        /// </summary>
        private const float HoldTime = 1.024f;
        /// <summary>
        /// Compared with Velocity in pixels per second, since Move divides pixel steps by seconds
        /// of realtimeSinceStartup.
        /// </summary>
        private const float FlickSpeed = 100;

        /// <summary>
        /// AddGesture drops any type whose bit is clear. With the default None, nothing is queued,
        /// though touches are still tracked.
        /// </summary>
        public GestureType EnabledGestures;

        /// <summary>
        /// A Released touch stays in this list until the next GetState, so lookups by id skip
        /// Released entries.
        /// </summary>
        private List<TouchInfo> touches = new List<TouchInfo>();
        private Queue<GestureSample> gestures = new Queue<GestureSample>();
        /// <summary>
        /// Both null while no pinch runs. StartPinch sets them together and Release clears them
        /// together.
        /// </summary>
        private TouchInfo pinch1;
        private TouchInfo pinch2;

        /// <summary>
        /// Set once two touches were down at the same time; no Tap or Hold until all are lifted.
        /// </summary>
        private bool multiTouch;

        private class TouchInfo
        {
            public int Id;
            public TouchLocationState State;
            public Vector2 Position;
            public Vector2 StartPosition;
            public float StartTime;
            public float LastTime;
            public Vector2 Velocity;
            public Vector2 PinchDelta;
            public bool Dragging;
            public bool HoldDone;
        }

        public TouchPanelState()
        {
        }

        /// <summary>
        /// Reading this has side effects: it queues due Hold samples and any pending Pinch first.
        /// </summary>
        public bool IsGestureAvailable
        {
            get
            {
                CheckHold();
                FlushPinch();
                return gestures.Count > 0;
            }
        }

        public GestureSample ReadGesture()
        {
            // Queue.Dequeue throws InvalidOperationException when the queue is empty, so check
            // IsGestureAvailable first.
            return gestures.Dequeue();
        }

        /// <summary>
        /// Returns this frame's touches; afterwards a Pressed touch becomes Moved and a Released
        /// touch is dropped.
        /// </summary>
        public TouchCollection GetState()
        {
            var locations = new TouchLocation[touches.Count];
            for (int i = 0; i < touches.Count; i++)
            {
                locations[i] = new TouchLocation(touches[i].Id, touches[i].State, touches[i].Position);
            }

            // The loop walks backwards so that RemoveAt does not shift entries not yet visited.
            for (int i = touches.Count - 1; i >= 0; i--)
            {
                if (touches[i].State == TouchLocationState.Released)
                {
                    touches.RemoveAt(i);
                }
                else
                {
                    touches[i].State = TouchLocationState.Moved;
                }
            }

            return new TouchCollection(locations);
        }

        public void AddEvent(int id, TouchLocationState state, Vector2 position)
        {
            float now = Time.realtimeSinceStartup;
            // Only an unreleased entry matches, so an id reused right after its release starts a
            // fresh touch.
            TouchInfo touch = touches.Find(t => t.Id == id && t.State != TouchLocationState.Released);

            if (touch == null)
            {
                // A touch first seen moving counts as pressed now.
                if (state != TouchLocationState.Released)
                {
                    touches.Add(new TouchInfo
                    {
                        Id = id,
                        State = TouchLocationState.Pressed,
                        Position = position,
                        StartPosition = position,
                        StartTime = now,
                        LastTime = now
                    });
                    StartPinch();
                }
                return;
            }

            // Move runs before Release so that the last position, velocity, FreeDrag and pinch
            // movement all count before the release gesture is chosen.
            Move(touch, position, now);
            if (state == TouchLocationState.Released)
            {
                Release(touch, now);
            }
        }

        private void Move(TouchInfo touch, Vector2 position, float now)
        {
            Vector2 delta = position - touch.Position;
            float dt = now - touch.LastTime;
            // When dt is 0 the old velocity is kept. Otherwise velocity is a running average:
            // starting from 0, a 10 px step in 0.05 s gives (0 + 200) / 2 = 100, and a second such
            // step gives 150.
            if (dt > 0)
            {
                touch.Velocity = (touch.Velocity + delta / dt) / 2;
            }
            touch.Position = position;
            touch.LastTime = now;
            // A touch pressed this frame stays Pressed until GetState has reported it.
            if (touch.State != TouchLocationState.Pressed)
            {
                touch.State = TouchLocationState.Moved;
            }

            // Pinch touches only gather PinchDelta. While a pinch runs, any third touch makes no
            // drag.
            if (touch == pinch1 || touch == pinch2)
            {
                touch.PinchDelta += delta;
                return;
            }
            if (pinch1 != null)
            {
                return;
            }

            // Dragging starts once the touch gets more than StillZone from its start, and the move
            // that crosses the zone already emits a FreeDrag. Dragging stays on even if the touch
            // comes back inside the zone.
            if (!touch.Dragging && (position - touch.StartPosition).magnitude > StillZone)
            {
                touch.Dragging = true;
            }
            if (touch.Dragging && delta.sqrMagnitude > 0)
            {
                AddGesture(GestureType.FreeDrag, position, Vector2.zero, delta, Vector2.zero);
            }
        }

        private void Release(TouchInfo touch, float now)
        {
            touch.State = TouchLocationState.Released;

            // The flush runs first so that the last movement comes out as a Pinch before
            // PinchComplete. Afterwards the touches still down may form a new pinch.
            if (touch == pinch1 || touch == pinch2)
            {
                FlushPinch();
                AddGesture(GestureType.PinchComplete, pinch1.Position, pinch2.Position, Vector2.zero, Vector2.zero);
                pinch1 = null;
                pinch2 = null;
                StartPinch();
            }
            else if (touch.Dragging)
            {
                AddGesture(GestureType.DragComplete, touch.Position, Vector2.zero, Vector2.zero, Vector2.zero);
                if (touch.Velocity.magnitude > FlickSpeed)
                {
                    AddGesture(GestureType.Flick, touch.Position, Vector2.zero, touch.Velocity, Vector2.zero);
                }
            }
            else if (!multiTouch && !touch.HoldDone && now - touch.StartTime < HoldTime)
            {
                // A Tap needs no drag, no reported Hold, no second finger since all fingers were
                // last up, and a press shorter than HoldTime.
                AddGesture(GestureType.Tap, touch.Position, Vector2.zero, Vector2.zero, Vector2.zero);
            }

            // multiTouch clears only when no finger is left down, so after a two-finger touch the
            // last finger lifted cannot tap.
            if (!touches.Exists(t => t.State != TouchLocationState.Released))
            {
                multiTouch = false;
            }
        }

        /// <summary>
        /// Starts a pinch with the first two touches that are down, ending a drag of either.
        /// </summary>
        private void StartPinch()
        {
            if (pinch1 != null)
            {
                return;
            }

            // The pair is the first two touches still down in list order, which is the order they
            // were added.
            List<TouchInfo> down = touches.FindAll(t => t.State != TouchLocationState.Released);
            if (down.Count < 2)
            {
                return;
            }

            multiTouch = true;
            pinch1 = down[0];
            pinch2 = down[1];
            foreach (TouchInfo touch in new[] { pinch1, pinch2 })
            {
                touch.PinchDelta = Vector2.zero;
                // An ongoing drag of either touch is closed with DragComplete but no Flick check,
                // and Dragging stays off from then on.
                if (touch.Dragging)
                {
                    touch.Dragging = false;
                    AddGesture(GestureType.DragComplete, touch.Position, Vector2.zero, Vector2.zero, Vector2.zero);
                }
            }
        }

        /// <summary>
        /// One Pinch for the movement of both pinch touches since the last one.
        /// </summary>
        private void FlushPinch()
        {
            // Nothing is queued when no pinch runs or when neither touch moved since the last
            // Pinch. The deltas are zeroed after each sample, so they only gather new movement.
            if (pinch1 == null || (pinch1.PinchDelta.sqrMagnitude == 0 && pinch2.PinchDelta.sqrMagnitude == 0))
            {
                return;
            }

            AddGesture(GestureType.Pinch, pinch1.Position, pinch2.Position, pinch1.PinchDelta, pinch2.PinchDelta);
            pinch1.PinchDelta = Vector2.zero;
            pinch2.PinchDelta = Vector2.zero;
        }

        private void CheckHold()
        {
            float now = Time.realtimeSinceStartup;
            foreach (TouchInfo touch in touches)
            {
                // Hold fires at most once per touch. HoldDone is set even when Hold is not
                // enabled, and that still prevents the later Tap.
                if (touch.State != TouchLocationState.Released && !multiTouch && !touch.Dragging && !touch.HoldDone && now - touch.StartTime >= HoldTime)
                {
                    touch.HoldDone = true;
                    AddGesture(GestureType.Hold, touch.Position, Vector2.zero, Vector2.zero, Vector2.zero);
                }
            }
        }

        private void AddGesture(GestureType type, Vector2 position, Vector2 position2, Vector2 delta, Vector2 delta2)
        {
            if ((EnabledGestures & type) != 0)
            {
                // The timestamp is the clock at the time the sample is queued, which for Hold and
                // Pinch is when the queue is polled.
                gestures.Enqueue(new GestureSample(type, TimeSpan.FromSeconds(Time.realtimeSinceStartup), position, position2, delta, delta2));
            }
        }
    }
}
