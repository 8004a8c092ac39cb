/*
 * Builds XNA-style GamePadState snapshots from Unity input once per Update call. UpdateUnity reads
 * InControl's active device into slot 0 of a fresh CurrentState array and keeps the previous
 * frame's array as LastState. It then rebuilds ConnectedControllers from the slots that are
 * connected in both frames. Callers should read CurrentState, LastState or ConnectedControllers
 * only after Update has run for the frame.
 */
namespace Ice
{
    using InControl;
    using Microsoft.Xna.Framework.Input;
    using UnityEngine;

    public class ControllerInputManager
    {
        /// <summary>
        /// Pairs this frame's state with the previous frame's state, so a caller can detect presses
        /// and releases by comparing them.
        /// </summary>
        public struct GamePadStatePair
        {
            public GamePadState Current;
            public GamePadState Last;
        }
        
        /// <summary>
        /// A new array of four is allocated on every update, and only index 0 is ever written.
        /// </summary>
        public GamePadState[] CurrentState;
        public GamePadState[] LastState;

        /// <summary>
        /// This flag respects the DisableController save setting, while the next one reports the
        /// raw joystick check.
        /// </summary>
        public bool HasConnectedController;
        public bool HasConnectedControllerIgnoreSettings;

        /// <summary>
        /// Limits the connection scan to slot 0 and sets the starting capacity of
        /// ConnectedControllers.
        /// </summary>
        public static readonly int MaxControllers = 1;

        /// <summary>
        /// Cleared and refilled on every update, so entries are only valid until the next Update
        /// call.
        /// </summary>
        public FastList<GamePadStatePair> ConnectedControllers = new FastList<GamePadStatePair>(MaxControllers);

        public void Initialize()
        {
            
        }

        /// <summary>
        /// Input comes from InControl's active device rather than raw joystick keys, so the button
        /// and axis mapping comes from InControl.
        /// </summary>
        private void UpdateUnity()
        {

            // Any reported joystick name counts as connected; the CONTROLLER setting can turn it off.
            HasConnectedControllerIgnoreSettings = Input.GetJoystickNames().Length > 0;
            HasConnectedController = HasConnectedControllerIgnoreSettings && !IceCore.SaveManager.DisableController;

            // LastState takes the old array reference before a new array replaces CurrentState.
            // Because a fresh array is allocated each frame, the previous snapshot is never
            // overwritten.
            LastState = this.CurrentState;
            this.CurrentState = new GamePadState[4];

            // When no controller counts as connected, slot 0 of the new array is left unwritten.
            if (HasConnectedController)
            {
                GamePadState state = new GamePadState();
                state.IsConnected = true;

                // Starts from an empty flag set, and each pressed control ORs in its XNA button.
                Microsoft.Xna.Framework.Input.Buttons buttons = (Microsoft.Xna.Framework.Input.Buttons)0;

                InputDevice inputDevice = InControl.InputManager.ActiveDevice;

                // Action1 to Action4 map to A, B, X and Y in that order. Bumpers map to shoulders,
                // triggers are read as pressed or not, and Command maps to Back.
                if (inputDevice.Action1)
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.A;
                }
                if (inputDevice.Action2)
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.B;
                }
                if (inputDevice.Action3)
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.X;
                }
                if (inputDevice.Action4)
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.Y;
                }
                if (inputDevice.LeftBumper)
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.LeftShoulder;
                }
                if (inputDevice.RightBumper)
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.RightShoulder;
                }
                if (inputDevice.LeftTrigger)
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.LeftTrigger;
                }
                if (inputDevice.RightTrigger)
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.RightTrigger;
                }
                if (inputDevice.Command)
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.Back;
                }
                state.Buttons = new GamePadButtons(buttons);

                bool up = inputDevice.DPadUp;
                bool down = inputDevice.DPadDown;
                bool left = inputDevice.DPadLeft;
                bool right = inputDevice.DPadRight;

                // Each direction is a separate bool, so opposite directions can both be set if the
                // device reports both.
                state.DPad = new GamePadDPad(up, down, left, right);

                // Stick values are passed as InControl reports them, with no extra dead zone
                // applied here.
                state.ThumbSticks = new GamePadThumbSticks(inputDevice.LeftStick.Value,
                                                           inputDevice.RightStick.Value
                                                            );

                this.CurrentState[0] = state;
            }

            // On the first update there is no previous array, so LastState shares the current one.
            // The first frame then compares a state with itself and reports no transitions.
            if (this.LastState == null)
            {
                this.LastState = this.CurrentState;
            }

            this.ConnectedControllers.Clear();

            for (int i = 0; i < MaxControllers; i++)
            {
                // Both arrays are read through IceCore.ControllerInput and not through this
                // instance's fields.
                GamePadState current = IceCore.ControllerInput.CurrentState[i];
                GamePadState last = IceCore.ControllerInput.LastState[i];

                // A slot must be connected in both frames. For example, a controller that is first
                // detected in frame N is skipped in frame N, because Last[0] is not connected, and
                // is listed from frame N+1 on.
                if (current.IsConnected && last.IsConnected)
                {
                    var cp = new GamePadStatePair();
                    cp.Current = current;
                    cp.Last = last;

                    this.ConnectedControllers.Add(cp);
                }
            }
        }

        /// <summary>
        /// Follows the same flow as UpdateUnity but reads raw Unity joystick buttons and named
        /// axes. It skips the DisableController setting, so both flags are always equal.
        /// </summary>
        private void UpdateUnityOld()
        {
            HasConnectedController = Input.GetJoystickNames().Length > 0;
            HasConnectedControllerIgnoreSettings = HasConnectedController;

            LastState = this.CurrentState;
            this.CurrentState = new GamePadState[4];

            if (HasConnectedController)
            {
                GamePadState state = new GamePadState();
                state.IsConnected = true;

                Microsoft.Xna.Framework.Input.Buttons buttons = (Microsoft.Xna.Framework.Input.Buttons)0;

                // Buttons 0 to 5 map to A, B, X, Y and the shoulders, and buttons 8 and 9 map to
                // the triggers. Buttons 6, 7, 10 and 11 all map to Back.
                if (UnityEngine.Input.GetKey(KeyCode.JoystickButton0))
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.A;
                }
                if (UnityEngine.Input.GetKey(KeyCode.JoystickButton1))
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.B;
                }
                if (UnityEngine.Input.GetKey(KeyCode.JoystickButton2))
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.X;
                }
                if (UnityEngine.Input.GetKey(KeyCode.JoystickButton3))
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.Y;
                }
                if (UnityEngine.Input.GetKey(KeyCode.JoystickButton4))
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.LeftShoulder;
                }
                if (UnityEngine.Input.GetKey(KeyCode.JoystickButton5))
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.RightShoulder;
                }
                if (UnityEngine.Input.GetKey(KeyCode.JoystickButton8))
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.LeftTrigger;
                }
                if (UnityEngine.Input.GetKey(KeyCode.JoystickButton9))
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.RightTrigger;
                }
                if (UnityEngine.Input.GetKey(KeyCode.JoystickButton11))
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.Back;
                }
                if (UnityEngine.Input.GetKey(KeyCode.JoystickButton10))
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.Back;
                }

                if (UnityEngine.Input.GetKey(KeyCode.JoystickButton6))
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.Back;
                }

                if (UnityEngine.Input.GetKey(KeyCode.JoystickButton7))
                {
                    buttons |= Microsoft.Xna.Framework.Input.Buttons.Back;
                }

                state.Buttons = new GamePadButtons(buttons);

                // Logs every joystick button that went down this frame, from JoystickButton0
                // through JoystickButton18, because the bound is exclusive.
                for (KeyCode code = KeyCode.JoystickButton0; code < KeyCode.JoystickButton19; code++)
                {
                    if (UnityEngine.Input.GetKeyDown(code))
                    {
                        UnityEngine.Debug.Log("Gamepad key pressed: " + code);
                    }

                }


                // A direction counts as pressed when its axis is within 0.1 of plus or minus 1.
                // For example, DPadY of 0.95 gives up, while 0.85 gives nothing.
                bool up = System.Math.Abs(UnityEngine.Input.GetAxis("DPadY") - 1.0f) < 0.1f;
                bool down = System.Math.Abs(UnityEngine.Input.GetAxis("DPadY") - -1.0f) < 0.1f;
                bool left = System.Math.Abs(UnityEngine.Input.GetAxis("DPadX") - -1.0f) < 0.1f;
                bool right = System.Math.Abs(UnityEngine.Input.GetAxis("DPadX") - 1.0f) < 0.1f;

                state.DPad = new GamePadDPad(up, down, left, right);

                // The left stick comes from the Horizontal and Vertical axes, and the right stick
                // from RStickX and RStickY.
                state.ThumbSticks = new GamePadThumbSticks(new Vector2(UnityEngine.Input.GetAxis("Horizontal"),
                                                                       UnityEngine.Input.GetAxis("Vertical")
                                                                      ),
                                                            new Vector2(UnityEngine.Input.GetAxis("RStickX"),
                                                                       UnityEngine.Input.GetAxis("RStickY")
                                                                      )
                                                            );

                this.CurrentState[0] = state;
            }

            if (this.LastState == null)
            {
                this.LastState = this.CurrentState;
            }

            this.ConnectedControllers.Clear();

            for (int i = 0; i < MaxControllers; i++)
            {
                GamePadState current = IceCore.ControllerInput.CurrentState[i];
                GamePadState last = IceCore.ControllerInput.LastState[i];

                if (current.IsConnected && last.IsConnected)
                {
                    var cp = new GamePadStatePair();
                    cp.Current = current;
                    cp.Last = last;

                    this.ConnectedControllers.Add(cp);
                }
            }
        }

        /// <summary>
        /// dt is not used, and each call advances the snapshots by exactly one frame.
        /// </summary>
        public void Update(float dt)
        {
            UpdateUnity();
        }
    }
}
