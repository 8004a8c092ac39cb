/*
 * Turns Unity touch and mouse input into per-frame lists of gesture samples and raw touch
 * locations. Each Update forwards the current Unity touches into a TouchPanelState, empties both
 * public lists, and refills them from the panel's touch state and queued gestures. When a mouse is
 * present, it then appends mouse-derived taps, drags and locations. Both lists are rebuilt on
 * every Update, so readers must use them after Update in the same frame. A pinch in the last half
 * second causes flicks to be dropped.
 */
using UnityEngine;
using System;
using Ice;

namespace Ice
{
    /// <summary>
    /// A wrapper around the touch and input Apis for easier control
    /// </summary>
    public class InputManager
    {
        /// <summary>
        /// A list of all gestures recognized during the current update.
        /// </summary>
        public FastList<GestureSample> Gestures = new FastList<GestureSample>(50);

        /// <summary>
        /// This is a list of all raw uncollected touch locations.
        /// Useful if an object wants to recognize a gesture themselves.
        /// </summary>
        public FastList<TouchLocation> TouchLocations = new FastList<TouchLocation>(50);

        /// <summary>
        /// The current mouse position
        /// </summary>
        public Vector2 MousePosition;

        /// <summary>
        /// The current mouse scroll wheel value
        /// </summary>
        public float MouseWheel;


        /// <summary>
        /// Whether or not there is a mouse present
        /// </summary>
        public bool SupportsMouse;


        /// <summary>
        /// Recognizes gestures from the touch events that UpdateMonoGameTouchPanel feeds it; its
        /// set of enabled gesture types is fixed in the constructor.
        /// </summary>
        private TouchPanelState touchPanelState;
        private Vector2 oldTouchVector;
        private float oldTouchDistance;
        private Vector2 deltaMove;
        /// <summary>
        /// Set once a single finger has moved more than 50 pixels in total, or after a pinch frame;
        /// from then on one-finger motion is reported as FreeDrag instead of being accumulated.
        /// </summary>
        private bool deltaMoveExceeded;
        private bool wasTouchDragging;
        private bool hasBeenMovingTouch;
        private bool wasSingleTouching;
        private bool mouseWasPressed;
        private bool mouseRightWasPressed;
        private int prevMouseWheel;
        private Vector2 lastMousePosition;
        /// <summary>
        /// Starts high so flicks are kept before any pinch has happened; Update adds dt each frame
        /// and resets it to zero on a pinch.
        /// </summary>
        private float timeSinceLastPinch = 999;
        /// <summary>
        /// Slot 0 holds the first finger's last position and slot 1 the second's; null means no
        /// finger is tracked, and a non-null slot 1 marks that the previous frame was a two-finger
        /// pinch.
        /// </summary>
        private Vector2?[] oldTouchPositions = new Vector2?[2];
        /// <summary>
        /// Starts true, so a left-button release edge is recorded only after the button has been
        /// seen held.
        /// </summary>
        private bool mouseWasReleased = true;

        /// <summary>
        /// Constructor
        /// </summary>


        public InputManager()
        {
            touchPanelState = new TouchPanelState();
            // Only these gesture types are enabled on the panel state.
            touchPanelState.EnabledGestures = GestureType.Tap | GestureType.DragComplete | GestureType.Flick | GestureType.FreeDrag | GestureType.Hold | GestureType.Pinch | GestureType.PinchComplete;
        }


        /// <summary>
        /// The main update udpate function. Should be called before
        /// any calls to gestures.
        /// </summary>
        /// <param name="dt">The time since last udpate in seconds</param>
        public void Update(float dt)
        {
            // Feeding this frame's Unity touches in first lets GetState and the gesture queue
            // below reflect the current frame.
            UpdateMonoGameTouchPanel();
            // Both lists are emptied every frame, so anything a caller wants to keep must be
            // copied before the next Update.
            TouchLocations.Clear();
            Gestures.Clear();
            TouchCollection t = touchPanelState.GetState();
            for (int i = 0; i < t.Count; i++)
            {
                TouchLocations.Add(t[i]);
            }

            timeSinceLastPinch += dt;
            // Drains every queued gesture; a Pinch or PinchComplete restarts the pinch timer.
            while (touchPanelState.IsGestureAvailable)
            {
                GestureSample g = touchPanelState.ReadGesture();
                Gestures.Add(g);
                if (g.GestureType == GestureType.PinchComplete || g.GestureType == GestureType.Pinch)
                {
                    timeSinceLastPinch = 0;
                }
            }

            // Example: after a pinch, with frames every 0.016 s, any Flick is removed for about
            // the next 31 frames while the timer stays below 0.5. The loop runs backwards so
            // RemoveAt does not shift entries that are still to be checked.
            if (timeSinceLastPinch < 0.5f)
            {
                for (int i = Gestures.Count - 1; i >= 0; i--)
                {
                    if (Gestures[i].GestureType == GestureType.Flick)
                    {
                        Gestures.RemoveAt(i);
                    }
                }

            }

                SupportsMouse = Input.mousePresent;
            // Mouse input is handled after the flick filter, so nothing it adds is removed by that
            // filter.
            if (Input.mousePresent)
            {
                UpdateInputMouse(dt);
            }
        }

        private void UpdateMonoGameTouchPanel()
        {
            // This converts Unity touches into mono touches
            foreach (Touch t in Input.touches)
            {
                // Any phase other than Began, Ended or Canceled, including Stationary, is reported
                // as Moved.
                var state = TouchLocationState.Moved;
                switch (t.phase)
                {
                    case TouchPhase.Began:
                        state = TouchLocationState.Pressed;
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        state = TouchLocationState.Released;
                        break;
                }
                // fingerId keeps each finger's events apart inside the panel state.
                touchPanelState.AddEvent(t.fingerId, state, t.position);
            }
        }

        private void UpdateInputKeyboard(float dt)
        {
        }


        public KeyState GetKeyState(KeyCode key)
        {
            return KeyState.Released;
        }

        /// <summary>
        /// When we have touch input, update our touch gestures
        /// </summary>
        private void UpdateInputTouch()
        {
            // Set when this frame produced a FreeDrag; if a drag was running and this stays false,
            // a single DragComplete is emitted at the end.
            var screenMoved = false;


            // Populate our locations for people who want to do lower level processing
            foreach (var t in Input.touches)
            {
                // Every touch is added with id 0 and state Moved, whatever its real phase.
                TouchLocations.Add(new TouchLocation(0, TouchLocationState.Moved, t.position));
            }

            if (Input.touchCount == 0)
            {
                // A tap is emitted on lift-off only when one finger touched, its total movement
                // never crossed the drag threshold, and no second finger joined.
                if (wasSingleTouching && !hasBeenMovingTouch)
                {
                    if (oldTouchPositions[0] != null)
                    {
                        // trigger a tap event
                        wasSingleTouching = false;
                        GestureSample gs = new GestureSample(GestureType.Tap, TimeSpan.Zero, oldTouchPositions[0].Value, Vector2.zero, Vector2.zero, Vector2.zero);

                        Gestures.Add(gs);
                    }
                    
                }
                // With no fingers down all tracking resets, so the next touch starts a fresh tap
                // or drag decision.
                oldTouchPositions[0] = null;
                oldTouchPositions[1] = null;
                deltaMoveExceeded = false;
                deltaMove = Vector2.zero;
                wasSingleTouching = false;
                hasBeenMovingTouch = false;
            }
            else if (Input.touchCount == 1)
            {
                // A fresh touch, or the first frame after a two-finger pinch, only records the
                // start position; no gesture is produced until the next frame.
                if (oldTouchPositions[0] == null || oldTouchPositions[1] != null)
                {
                    oldTouchPositions[0] = Input.GetTouch(0).position;
                    oldTouchPositions[1] = null;

                }
                else
                {
                    if (deltaMoveExceeded)
                    {
                        // We need to do a Drag event
                        var t = Input.GetTouch(0);
                        var screenPos = t.position;
                        // The drag delta is per frame, measured from the previous frame's
                        // position.
                        var delta = screenPos - oldTouchPositions[0].Value;
                        oldTouchPositions[0] = screenPos;

                        wasTouchDragging = true;
                        screenMoved = true;
                        GestureSample gs = new GestureSample(GestureType.FreeDrag, TimeSpan.Zero, MousePosition, Vector2.zero, delta, Vector2.zero);
                        Gestures.Add(gs);
                        hasBeenMovingTouch = true;
                    }
                    else
                    {
                        //calc deltamove and check for hold 
                        wasSingleTouching = true;
                        var t = Input.GetTouch(0);
                        var screenPos = t.position;

                        // deltaMove sums the per-frame motion with the sign reversed, which does
                        // not matter because only its length is tested.
                        deltaMove += (oldTouchPositions[0] - screenPos) ?? Vector2.zero;

                        oldTouchPositions[0] = screenPos;


                        // 2500 is 50 squared: moving 30 pixels then 25 more in the same direction
                        // gives 55 pixels, squared 3025, so dragging starts on the following
                        // frame.
                        if (deltaMove.sqrMagnitude > 2500)
                        {
                            deltaMoveExceeded = true;
                        }

                    }
                }

            }
            else
            {
                // With two or more fingers, marking movement stops the later lift-off from
                // counting as a tap; only the first two touches are read.
                hasBeenMovingTouch = true;
                wasSingleTouching = false;
                // The first two-finger frame only captures both positions and their separation;
                // Pinch samples start on the next frame.
                if (oldTouchPositions[0] == null || oldTouchPositions[1] == null)
                {
                    oldTouchPositions[0] = Input.GetTouch(0).position;
                    oldTouchPositions[1] = Input.GetTouch(1).position;

                    this.oldTouchVector = oldTouchPositions[0] - oldTouchPositions[1] ?? Vector2.zero;
                    this.oldTouchDistance = this.oldTouchVector.magnitude;
                }
                else
                {
                    Vector2[] newPositions = new Vector2[2] { Input.GetTouch(0).position, Input.GetTouch(1).position };
                    var newTouchVector = newPositions[0] - newPositions[1];
                    var newTouchDistance = newTouchVector.magnitude;


                    var pos1 = newPositions[0];
                    var pos2 = newPositions[1];

                    // Each finger's movement since the previous frame, passed as the two deltas of
                    // the Pinch sample.
                    var move1 = pos1 - (Vector2)oldTouchPositions[0];
                    var move2 = pos2 - (Vector2)oldTouchPositions[1];

                    // Add the pinch gesture
                    GestureSample gs = new GestureSample(GestureType.Pinch, TimeSpan.Zero, pos1, pos2, move1, move2);

                    Gestures.Add(gs);
                    oldTouchPositions[0] = newPositions[0];
                    oldTouchPositions[1] = newPositions[1];
                    // Because of this, when one finger lifts, the remaining finger is reported as
                    // a drag right away instead of needing 50 pixels of motion first.
                    deltaMoveExceeded = true;
                }
            }

            if (wasTouchDragging && !screenMoved)
            {
                wasTouchDragging = false;

                // trigger a DragComplete gesture
                GestureSample gs = new GestureSample(GestureType.DragComplete, TimeSpan.Zero, MousePosition, Vector2.zero, Vector2.zero, Vector2.zero);

                Gestures.Add(gs);
            }


        }

        /// <summary>
        /// Update input from a desktop computer
        /// </summary>
        /// <param name="dt"></param>
        private void UpdateInputMouse(float dt)
        {
            // Here this marks that a press or release edge was recorded this frame.
            var screenMoved = false;

            // update mouse input
            MousePosition = Input.mousePosition;
            // Only the vertical scroll component for this frame is kept.
            MouseWheel = Input.mouseScrollDelta.y;
            // left mouse button
            if (Input.GetMouseButtonDown(0) && !mouseWasPressed)
            {
                // A left press produces a Tap at once on its down frame, together with a Pressed
                // location; mouseWasPressed is cleared only once the button is seen up.
                screenMoved = true;
                mouseWasPressed = true;
                TouchLocations.Add(new TouchLocation(0, TouchLocationState.Pressed, this.MousePosition));

                GestureSample gs = new GestureSample(GestureType.Tap, TimeSpan.Zero, MousePosition, Vector2.zero, Vector2.zero, Vector2.zero);

                Gestures.Add(gs);
            }
            else if (!Input.GetMouseButton(0))
            {
                mouseWasPressed = false;
            }

            if(Input.GetMouseButtonUp(0) && !mouseWasReleased)
            {
                screenMoved = true;
                // The release edge adds one Released location; holding the button re-arms it.
                mouseWasReleased = true;
                TouchLocations.Add(new TouchLocation(0, TouchLocationState.Released, this.MousePosition));
            }
            else if(Input.GetMouseButton(0))
            {
                mouseWasReleased = false;
            }

            // right mouse button (currently used for gestures)
            if (Input.GetMouseButtonDown(1) && !mouseRightWasPressed)
            {
                // The press frame only arms the drag; FreeDrag samples start on the next frame
                // while the button is held.
                mouseRightWasPressed = true;

                
            }
            else if (Input.GetMouseButton(1) && mouseRightWasPressed)
            {

                // The delta is the movement since the previous Update, because lastMousePosition
                // is refreshed at the end of every call.
                GestureSample gs = new GestureSample(GestureType.FreeDrag, TimeSpan.Zero, MousePosition, Vector2.zero, MousePosition - lastMousePosition, Vector2.zero);
                Gestures.Add(gs);

            }
            else if (Input.GetMouseButton(1) == false && mouseRightWasPressed)
            {
                // trigger a DragComplete gesture
                GestureSample gs = new GestureSample(GestureType.DragComplete, TimeSpan.Zero, MousePosition, Vector2.zero, Vector2.zero, Vector2.zero);

                // Emitted once on the first frame the right button is seen up, after which the
                // drag is disarmed.
                Gestures.Add(gs);
                mouseRightWasPressed = false;
            }

            // Without a press or release edge, one Moved location at the cursor is added, so with
            // a mouse present TouchLocations holds a mouse entry after every Update.
            if (!screenMoved)
            {
                // if we haven't had any movement put an empty touch location
                TouchLocations.Add(new TouchLocation(0, TouchLocationState.Moved, MousePosition));
            }

            lastMousePosition = MousePosition;
        }

        private void UpdateInputMouseA(float dt)
        {
        }
    }
}
