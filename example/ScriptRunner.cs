// Runs script commands (DESIGN.md "The start"): each one sets input and runs frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using InControl;
using UnityEngine;

/// <summary>
/// Drives the game from text commands by writing the static Input and InputManager state and then
/// stepping EngineLoop frames. Only the finger table and the frame pacing are kept between
/// commands.
/// </summary>
public class ScriptRunner
{
    readonly TextWriter output;
    /// <summary>
    /// Fingers currently down, by id. A sorted dictionary makes every touch array list them in
    /// ascending id order.
    /// </summary>
    readonly SortedDictionary<int, Vector2> fingers = new SortedDictionary<int, Vector2>();
    readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
    /// <summary>
    /// Clock time in seconds before which the next frame may not start.
    /// </summary>
    double nextFrame;

    /// <summary>True once OnApplicationQuit was sent (quit, end of script or Application.Quit).</summary>
    public bool Ended { get; private set; }

    public ScriptRunner(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>Runs every line, then ends the run (OnApplicationQuit) if no line did.</summary>
    public void RunAll(TextReader script)
    {
        string line;
        // Lines after a quit are never read.
        while (!Ended && (line = script.ReadLine()) != null)
            Run(line);
        End();
    }

    /// <summary>Runs one command; false once the run has ended.</summary>
    public bool Run(string line)
    {
        if (Ended)
            return false;
        // Everything from the first # on is dropped, so a blank or comment-only line runs no
        // frames.
        int comment = line.IndexOf('#');
        if (comment >= 0)
            line = line.Substring(0, comment);
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
            return true;

        // Commands are matched on name plus argument count. For example, "click 10 20" becomes
        // click/2, and a wrong argument count falls to the default as a bad line.
        switch (a[0] + "/" + (a.Length - 1))
        {
            case "wait/1":
                Frames(Seconds(a[1]));
                break;
            case "click/2":
                Input.SetMousePosition(new Vector3(Num(a[1]), Num(a[2]), 0));
                // Button 0 is held for exactly one frame, then two more frames let the game see
                // the release.
                Input.SetMouseButton(0, true);
                Frames(1);
                Input.SetMouseButton(0, false);
                Frames(2);
                break;
            case "rdrag/4":
                Vector2 from = new Vector2(Num(a[1]), Num(a[2])), to = new Vector2(Num(a[3]), Num(a[4]));
                Input.SetMouseButton(1, true);
                // Ten positions from start to end, both included: i / 9 runs 0, 1/9, ..., 1, with
                // button 1 held the whole time.
                for (int i = 0; i < 10; i++)
                {
                    Input.SetMousePosition(from + (to - from) * (i / 9f));
                    Frames(1);
                }
                Input.SetMouseButton(1, false);
                Frames(1);
                break;
            case "scroll/1":
                Input.SetMouseScrollDelta(new Vector2(0, Num(a[1])));
                Frames(1);
                break;
            case "key/1":
                Input.SetKey(Key(a[1]), true);
                Frames(1);
                Input.SetKey(Key(a[1]), false);
                Frames(1);
                break;
            case "hold/2":
                Input.SetKey(Key(a[1]), true);
                Frames(Seconds(a[2]));
                Input.SetKey(Key(a[1]), false);
                Frames(1);
                break;
            case "touch/3":
                Finger(int.Parse(a[1]), new Vector2(Num(a[2]), Num(a[3])), false);
                break;
            case "lift/1":
                int id = int.Parse(a[1]);
                // Lifting an id that is not down does nothing and runs no frame.
                if (fingers.ContainsKey(id))
                    Finger(id, fingers[id], true);
                break;
            case "pad/1":
                InputControl control = Pad(a[1]);
                control.IsPressed = true;
                Frames(1);
                control.IsPressed = false;
                Frames(1);
                break;
            case "stick/3":
                Connect();
                TwoAxisInputControl stick = a[1] == "L" ? InputManager.ActiveDevice.LeftStick
                    : a[1] == "R" ? InputManager.ActiveDevice.RightStick : throw Bad(line);
                stick.Value = new Vector2(Num(a[2]), Num(a[3]));
                Frames(1);
                break;
            case "focus/1":
                if (a[1] != "on" && a[1] != "off")
                    throw Bad(line);
                EngineLoop.SendFocus(a[1] == "on");
                Frames(1);
                break;
            case "quit/0":
                End();
                break;
            case "screen/0":
                ScreenListing.Write(output);
                break;
            default:
                throw Bad(line);
        }

        // A quit asked for by the game during this command's frames ends the run here.
        if (EngineLoop.QuitRequested)
            End();
        return !Ended;
    }

    /// <summary>Sends OnApplicationQuit once.</summary>
    public void End()
    {
        if (Ended)
            return;
        Ended = true;
        EngineLoop.SendQuit();
    }

    void Frames(int count)
    {
        // The loop stops early once quit is requested, so a long wait cut short runs fewer frames.
        for (int i = 0; i < count && !EngineLoop.QuitRequested; i++)
        {
            // No faster than real time, as the Unity player: the game's threads keep pace.
            double early = nextFrame - clock.Elapsed.TotalSeconds;
            if (early > 0)
                Thread.Sleep(TimeSpan.FromSeconds(early));
            // If a frame starts late, the next deadline counts from now rather than from the
            // missed one, so late frames do not bunch up. With a frame time of 0.02 s, a frame due
            // at 1.0 s but run at 1.5 s sets the next deadline to 1.52, not 1.02.
            nextFrame = Math.Max(nextFrame, clock.Elapsed.TotalSeconds) + EngineLoop.FrameTime;
            EngineLoop.Frame();
        }
    }

    // One frame with finger id pressed/moved (or lifted); the other fingers stand still.
    void Finger(int id, Vector2 position, bool lift)
    {
        var touches = new List<Touch>();
        // A finger already in the table is moving; otherwise this is its first press.
        bool moved = fingers.ContainsKey(id);
        fingers[id] = position;
        foreach (var f in fingers)
        {
            var t = new Touch { fingerId = f.Key, position = f.Value, phase = TouchPhase.Stationary };
            if (f.Key == id)
            {
                // The chosen finger is Ended when lifted, Moved when it was already down, and
                // Began otherwise. Every other finger is Stationary.
                t.phase = lift ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Began;
            }
            touches.Add(t);
        }
        Input.SetTouches(touches.ToArray());
        Frames(1);
        if (lift)
            fingers.Remove(id);
        // After the frame, the remaining fingers stay reported as Stationary. This keeps a Began
        // or Moved phase from repeating on later frames.
        Input.SetTouches(fingers.Select(f => new Touch { fingerId = f.Key, position = f.Value, phase = TouchPhase.Stationary }).ToArray());
    }

    InputControl Pad(string name)
    {
        // Each pad name maps to one control of the active device. Back and Command both map to the
        // same control, and an unknown name is a bad line.
        Connect();
        InputDevice d = InputManager.ActiveDevice;
        switch (name)
        {
            case "A": return d.Action1;
            case "B": return d.Action2;
            case "X": return d.Action3;
            case "Y": return d.Action4;
            case "Back": case "Command": return d.Command;
            case "LB": return d.LeftBumper;
            case "RB": return d.RightBumper;
            case "LT": return d.LeftTrigger;
            case "RT": return d.RightTrigger;
            case "Up": return d.DPadUp;
            case "Down": return d.DPadDown;
            case "Left": return d.DPadLeft;
            case "Right": return d.DPadRight;
            default: throw Bad("pad " + name);
        }
    }

    static void Connect()
    {
        // Announces one joystick named Pad before any pad or stick input is set.
        Input.SetJoystickNames(new[] { "Pad" });
    }

    static KeyCode Key(string name)
    {
        // Key names are matched ignoring case.
        return Enum.Parse<KeyCode>(name, true);
    }

    static float Num(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static int Seconds(string s)
    {
        // Seconds are rounded to a whole number of frames. With a frame time of 1/60 s, 0.5 s
        // gives 30 frames, and anything under half a frame gives 0.
        return (int)Math.Round(Num(s) / EngineLoop.FrameTime);
    }

    static FormatException Bad(string line)
    {
        return new FormatException("bad script line: " + line.Trim());
    }
}
