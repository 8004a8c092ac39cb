/*
 * Tests of touch and game-controller input, at two levels. End-to-end tests boot a TestGame, drive
 * it with scripted commands ("touch", "lift", "wait", "stick", "pad", "screen"), and check either
 * game state or the text dump from Screen(). Unit-level tests feed arrays of Unity Touch values
 * into InputManager, or raw events into TouchPanelState, one frame at a time. Each unit-level test
 * resets EngineLoop first so its frames start from a fresh state. Step sets the touches, advances
 * one frame, updates the manager with that frame's time, and returns only that frame's gesture
 * types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ice;
using UnityEngine;
using Xunit;

public class TouchControllerTests
{
    // ---- jobs, through the example's scene and loop ----

    [Fact]
    public void TouchTapOnAStationSendsThePlayersShipsThere()
    {
        using var game = new TestGame().Boot();
        var ice = game.StartGame();
        var home = ice.PlayerTeam.StationList[0].Position;
        // Picks the non-player station nearest to the player's first station, using squared
        // distance to rank them.
        var target = ice.Stations.Where(s => s.Team != ice.PlayerTeam).OrderBy(s => (s.Position - home).sqrMagnitude).First();
        // Centring the camera on the target keeps its screen position on screen for the tap below.
        ice.MyCamera.MoveTo(target.Position);
        game.Run("wait 0.1");

        // A little beside the station: the tap snaps to it.
        Touch(game, 1, ToScreen(target.Position) + new Vector2(20, 20));
        // The tap is reported on release, so the lift and a short wait must come before the
        // assertions.
        game.Run("lift 1", "wait 0.1");

        // The move target is the station's exact position, not the tapped point 20 px away, which
        // shows the snap.
        Assert.Equal(target.Position, ice.PlayerTeam.SimpleMoveTarget);
        Assert.All(ice.Ships.Where(s => s.Team == ice.PlayerTeam), s => Assert.Equal<Vector2?>(target.Position, s.TargetPosition));
    }

    [Fact]
    public void TouchDragFlickAndPinchMoveAndZoomTheCamera()
    {
        using var game = new TestGame().Boot();
        var cam = game.StartGame().MyCamera;
        cam.MoveTo(Vector2.zero);
        game.Run("wait 0.1");

        // Drag right: the world follows the finger; the finger stops before it lifts, so no flick.
        game.Run("touch 1 500 300", "touch 1 540 300", "touch 1 580 300", "touch 1 620 300", "wait 0.3");
        // Four moves of 40 px to the right pull the camera left, so its x goes negative.
        float dragged = cam.Position.x;
        Assert.True(dragged < -50, "drag moved the camera to " + cam.Position);
        game.Run("lift 1", "wait 0.5");
        // Exact equality: because the finger was still for 0.3 s before lifting, nothing moves the
        // camera after the lift.
        Assert.Equal(dragged, cam.Position.x);

        // Flick: lifted while moving, the camera glides on.
        game.Run("touch 1 500 300", "touch 1 540 300", "touch 1 555 300", "touch 1 570 300", "lift 1");
        float lifted = cam.Position.x;
        game.Run("wait 0.5");
        Assert.True(cam.Position.x < lifted - 20, "no glide after the flick: " + lifted + " -> " + cam.Position.x);

        // Pinch out zooms in, pinch in zooms out.
        float zoom = cam.Zoom;
        // The fingers move apart: 160, then 240, then 320 px.
        game.Run("touch 1 560 300", "touch 2 720 300", "touch 1 520 300", "touch 2 760 300", "touch 1 480 300", "touch 2 800 300", "lift 1", "lift 2");
        Assert.True(cam.Zoom > zoom, "pinch out: " + zoom + " -> " + cam.Zoom);
        zoom = cam.Zoom;
        // The fingers move together: 480, then 380, then 280 px.
        game.Run("touch 1 400 300", "touch 2 880 300", "touch 1 450 300", "touch 2 830 300", "touch 1 500 300", "touch 2 780 300", "lift 1", "lift 2");
        Assert.True(cam.Zoom < zoom, "pinch in: " + zoom + " -> " + cam.Zoom);
    }

    [Fact]
    public void TouchHoldInAdvancedModeClearsTheWaypointsAround()
    {
        using var game = new TestGame().Boot();
        var ice = game.StartGame(mode: ControlMode.Advanced);
        // An empty spot, so the waypoint aims at no station.
        ice.MyCamera.MoveTo(Enumerable.Range(0, 36).Select(i => new Vector2(MathF.Cos(i * 0.1745f), MathF.Sin(i * 0.1745f)) * ice.WorldRadius * 0.5f)
            .OrderByDescending(p => ice.Stations.Min(s => (s.Position - p).magnitude)).First());
        game.Run("wait 0.1");

        // A quick tap places exactly one live waypoint.
        game.Run("touch 1 640 360", "lift 1", "wait 0.2");
        Assert.Single(ice.PlayerTeam.MoveTargets.Where(m => m.Alive));

        // A press 20 px from the first one, held 1.2 s before lifting, clears the waypoint around
        // it.
        game.Run("touch 1 660 380", "wait 1.2", "lift 1", "wait 0.2");
        Assert.Empty(ice.PlayerTeam.MoveTargets.Where(m => m.Alive));
    }

    [Fact]
    public void TouchTapOnAMenuButtonClicksIt()
    {
        using var game = new TestGame();
        game.Boot();
        // The tap point comes from the coordinates that the screen dump prints for the START text.
        Touch(game, 1, Centre(game.Screen(), "START"));
        game.Run("lift 1");
        game.WaitFor("PLAY!");
    }

    [Fact]
    public void ControllerMovesThroughTheMenus()
    {
        using var game = new TestGame();
        game.Boot();
        // A centred left stick moves nothing but makes the game treat the controller as active, as
        // the crosshair check further down shows.
        game.Run("stick L 0 0", "pad A", "wait 0.5");
        Assert.Contains("\"PLAY!\"", game.Screen());
        // B leaves the PLAY! screen; the next A enters it again.
        game.Run("pad B", "wait 0.5");
        Assert.DoesNotContain("\"PLAY!\"", game.Screen());
        game.Run("pad A", "wait 0.5");

        // DIFFICULTY and MODE cycle both ways.
        game.Run("pad Down", "pad Right");
        Assert.Contains("\"DIFFICULTY: EASY\"", game.Screen());
        game.Run("pad Left", "pad Left");
        Assert.Contains("\"DIFFICULTY: HARD\"", game.Screen());
        game.Run("pad Down", "pad Right");
        Assert.Contains("\"MODE: ADVANCED\"", game.Screen());

        // The colour row shows its marker and takes left/right; the help shows the chosen colour.
        game.Run("pad Down", "wait 0.1");
        // Captures the y coordinate of the colour swatch so the marker can be matched to the same
        // row.
        var square = Regex.Match(game.Screen(), "image StationSquare at \\d+,(\\d+)").Groups[1].Value;
        // The trailing space stops a longer y from matching the captured one as a prefix.
        Assert.Matches("image MarkerLeft at \\d+," + square + " ", game.Screen());
        // Right picks colour index 1. The help screen must then tint its ship sprite with that
        // colour in hex.
        game.Run("pad Right", "pad Down", "pad A", "wait 1", "pad A", "wait 1");
        Assert.Matches("image HelpShipsSprite .* color " + Hex(Balance.TeamColors[1]), game.Screen());
    }

    [Fact]
    public void ControllerMovesUnitsCameraZoomAndSpendsUpgrades()
    {
        using var game = new TestGame().Boot();
        var ice = game.StartGame();
        var cam = ice.MyCamera;
        cam.MoveTo(Vector2.zero);
        Assert.DoesNotContain("image Tunnel", game.Screen());   // the crosshair shows only with a controller
        // Run returns the dump produced by its "screen" command.
        Assert.Contains("image Tunnel", game.Run("stick L 0 0", "wait 0.1", "screen"));

        // Half a second of full-right stick must carry the camera more than 100 units.
        game.Run("stick L 1 0", "wait 0.5", "stick L 0 0");
        Assert.True(cam.Position.x > 100, "left stick: " + cam.Position);
        float zoom = cam.Zoom;
        game.Run("stick R 0 1", "wait 0.3", "stick R 0 0");
        Assert.True(cam.Zoom > zoom, "right stick: " + zoom + " -> " + cam.Zoom);

        // A: the units go to the crosshair (or the station it is on).
        game.Run("pad A", "wait 0.1");
        var target = ice.PlayerTeam.SimpleMoveTarget;
        // The tolerance shrinks as zoom grows: at zoom 2 it is 40.
        Assert.True((target - cam.Position).magnitude < 80 / cam.Zoom, "A sent the units to " + target + ", camera at " + cam.Position);
        Assert.All(ice.Ships.Where(s => s.Team == ice.PlayerTeam), s => Assert.Equal<Vector2?>(target, s.TargetPosition));

        var team = ice.PlayerTeam;
        // Three upgrade points to spend.
        team.UpgradesAvailabe = 3;
        game.Run("pad Up", "pad Left", "pad Right", "pad Up");
        // The expected tuple shows Up, Left and Right each raising one stat once. The fourth Up,
        // with no points left, changes nothing.
        Assert.Equal((2, 2, 2, 0), (team.Health, team.Attack, team.Speed, team.UpgradesAvailabe));
    }

    // ---- TouchPanelState's rules, through InputManager ----

    [Fact]
    public void TapOnReleaseOfAShortStillTouchHoldAfterASecondInstead()
    {
        var input = NewInput();
        Step(input, T(1, TouchPhase.Began, 100, 100));
        // A move of about 22 px is still too small to start a drag.
        Step(input, T(1, TouchPhase.Moved, 120, 110));
        Assert.Empty(input.Gestures);
        Step(input, T(1, TouchPhase.Ended, 120, 110));
        var tap = Assert.Single(input.Gestures);
        // The Tap carries the release position, not the press position.
        Assert.Equal((GestureType.Tap, new Vector2(120, 110)), (tap.GestureType, tap.Position));

        // Kept still for a second: one Hold while it is down, no Tap when it lifts.
        var seen = new List<GestureType>();
        seen.AddRange(Step(input, T(2, TouchPhase.Began, 300, 300)));
        // With the Began frame this is 71 frames of stillness: exactly one Hold fires, not one per
        // frame.
        for (int i = 0; i < 70; i++)
            seen.AddRange(Step(input, T(2, TouchPhase.Stationary, 300, 300)));
        Assert.Equal(new[] { GestureType.Hold }, seen);
        // A touch that already held gives no Tap when it lifts.
        Assert.Empty(Step(input, T(2, TouchPhase.Ended, 300, 300)));

        // Lifted just before the hold time: still a Tap.
        Step(input, T(3, TouchPhase.Began, 300, 300));
        // 59 frames with no gesture are not enough for a Hold, so the release is a Tap.
        for (int i = 0; i < 58; i++)
            Assert.Empty(Step(input, T(3, TouchPhase.Stationary, 300, 300)));
        Assert.Equal(new[] { GestureType.Tap }, Step(input, T(3, TouchPhase.Ended, 300, 300)));
    }

    [Fact]
    public void DragGivesPerEventDeltasThenDragCompleteAndAFlickOnlyWhenLiftedMoving()
    {
        var input = NewInput();
        Step(input, T(1, TouchPhase.Began, 100, 100));
        // 30 px from the start is still under the drag threshold; 50 px is over it.
        Assert.Empty(Step(input, T(1, TouchPhase.Moved, 130, 100)));
        Assert.Equal(new[] { GestureType.FreeDrag }, Step(input, T(1, TouchPhase.Moved, 150, 100)));
        // The delta runs from the previous event (130) to this one, not from the press point.
        Assert.Equal((new Vector2(150, 100), new Vector2(20, 0)), (input.Gestures[0].Position, input.Gestures[0].Delta));
        Step(input, T(1, TouchPhase.Moved, 170, 100));
        // Per event again: 150 to 170 gives 20, not a running total.
        Assert.Equal(new Vector2(20, 0), input.Gestures[0].Delta);
        Assert.Equal(new[] { GestureType.DragComplete, GestureType.Flick }, Step(input, T(1, TouchPhase.Ended, 170, 100)));
        // The Flick's Delta is a velocity in px/s, not a distance.
        Assert.True(input.Gestures[1].Delta.x > 100, "flick velocity in px/s: " + input.Gestures[1].Delta);

        // Stopped before lifting: DragComplete only, and no Tap.
        Step(input, T(2, TouchPhase.Began, 100, 100));
        Step(input, T(2, TouchPhase.Moved, 200, 100));
        // Twenty still frames before lifting leave no velocity, so no Flick is reported.
        for (int i = 0; i < 20; i++)
            Step(input, T(2, TouchPhase.Stationary, 200, 100));
        Assert.Equal(new[] { GestureType.DragComplete }, Step(input, T(2, TouchPhase.Ended, 200, 100)));
    }

    [Fact]
    public void PinchCarriesBothTouchesEndsWithPinchCompleteAndBlocksTapAndFlick()
    {
        var input = NewInput();
        Step(input, T(1, TouchPhase.Began, 100, 100));
        Step(input, T(1, TouchPhase.Moved, 150, 100));
        // A second finger during a drag ends the drag.
        Assert.Equal(new[] { GestureType.DragComplete }, Step(input, T(1, TouchPhase.Stationary, 150, 100), T(2, TouchPhase.Began, 300, 100)));
        Assert.Equal(new[] { GestureType.Pinch }, Step(input, T(1, TouchPhase.Moved, 140, 100), T(2, TouchPhase.Moved, 320, 100)));
        var pinch = input.Gestures[0];
        // Each finger has its own position and per-event delta: finger 1 went 150 to 140, finger 2
        // went 300 to 320.
        Assert.Equal((new Vector2(140, 100), new Vector2(320, 100), new Vector2(-10, 0), new Vector2(20, 0)), (pinch.Position, pinch.Position2, pinch.Delta, pinch.Delta2));
        Assert.Equal(new[] { GestureType.PinchComplete }, Step(input, T(1, TouchPhase.Ended, 140, 100), T(2, TouchPhase.Stationary, 320, 100)));

        // The finger left behind neither taps nor, within half a second of the pinch, flicks.
        Step(input, T(2, TouchPhase.Moved, 380, 100));
        // The last finger moves 60 px as it lifts, yet there is no Flick: the pinch ended too
        // recently.
        Assert.Equal(new[] { GestureType.FreeDrag, GestureType.DragComplete }, Step(input, T(2, TouchPhase.Ended, 440, 100)));
        Step(input, T(3, TouchPhase.Began, 500, 500));
        // A fresh touch afterwards taps normally, so the pinch state does not linger.
        Assert.Equal(new[] { GestureType.Tap }, Step(input, T(3, TouchPhase.Ended, 500, 500)));
    }

    [Fact]
    public void OnlyEnabledGesturesAreReported()
    {
        EngineLoop.Reset();
        // Only Tap and Flick are enabled, so FreeDrag and DragComplete from the drag below must be
        // filtered out.
        var panel = new TouchPanelState { EnabledGestures = GestureType.Tap | GestureType.Flick };
        var seen = new List<GestureType>();
        // Each event gets its own frame, and GetState runs before the gesture queue is drained.
        void Event(int id, TouchLocationState state, float x)
        {
            EngineLoop.Frame();
            panel.AddEvent(id, state, new Vector2(x, 0));
            panel.GetState();
            while (panel.IsGestureAvailable)
                seen.Add(panel.ReadGesture().GestureType);
        }
        Event(1, TouchLocationState.Pressed, 0);
        Event(1, TouchLocationState.Moved, 100);
        Event(1, TouchLocationState.Released, 200);
        Event(2, TouchLocationState.Pressed, 0);
        Event(2, TouchLocationState.Released, 0);
        // The 200 px drag yields only its Flick; the still press-and-release yields a Tap.
        Assert.Equal(new[] { GestureType.Flick, GestureType.Tap }, seen);
    }

    [Fact]
    public void ATouchIsPressedOnceAndReleasedOnceThenDropped()
    {
        var input = NewInput();
        var states = new List<string>();
        // Encodes each frame's touches as "id:state", skipping entries whose Id is 0.
        void Record() => states.Add(string.Join(",", input.TouchLocations.Where(l => l.Id != 0).Select(l => l.Id + ":" + l.State)));
        Step(input, T(1, TouchPhase.Began, 10, 10)); Record();
        Step(input, T(1, TouchPhase.Stationary, 10, 10), T(2, TouchPhase.Began, 50, 50)); Record();
        Step(input, T(1, TouchPhase.Ended, 10, 10), T(2, TouchPhase.Moved, 60, 50)); Record();
        // Canceled is reported as Released.
        Step(input, T(2, TouchPhase.Canceled, 60, 50)); Record();
        // An empty frame after the release shows that touch 2 is gone.
        Step(input); Record();
        Assert.Equal(new[] { "1:Pressed", "1:Moved,2:Pressed", "1:Released,2:Moved", "2:Released", "" }, states);
    }

    // ---- helpers ----

    static void Touch(TestGame game, int id, Vector2 p) => game.Run("touch " + id + " " + (int)p.x + " " + (int)p.y);

    /// <summary>
    /// The Vector3 from WorldToScreenPoint becomes a Vector2 here, dropping z.
    /// </summary>
    static Vector2 ToScreen(Vector2 world) => UnityEngine.Camera.main.WorldToScreenPoint(world);

    static Vector2 Centre(string screen, string text)
    {
        // Matches the dump's "text \"...\" at x,y" entry; the text is escaped so that regex
        // characters in it stay literal.
        var m = Regex.Match(screen, "text \"" + Regex.Escape(text) + "\" at (\\d+),(\\d+)");
        Assert.True(m.Success, "not on screen: " + text);
        return new Vector2(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value));
    }

    /// <summary>
    /// Converts to Color32 to get bytes from 0 to 255, then writes each as two uppercase hex
    /// digits, alpha left out. For example, pure red gives "FF0000".
    /// </summary>
    static string Hex(Color c) => ((Color32)c).r.ToString("X2") + ((Color32)c).g.ToString("X2") + ((Color32)c).b.ToString("X2");

    static InputManager NewInput()
    {
        // Resetting before constructing keeps frame times from earlier tests out of this one.
        EngineLoop.Reset();
        return new InputManager();
    }

    // One frame with these touches; returns the gestures it gave.
    static GestureType[] Step(InputManager input, params UnityEngine.Touch[] touches)
    {
        // The touches must be set before the frame advances and Update runs, or the update reads
        // the previous frame's touches.
        Input.SetTouches(touches);
        EngineLoop.Frame();
        input.Update(EngineLoop.FrameTime);
        return input.Gestures.Select(g => g.GestureType).ToArray();
    }

    /// <summary>
    /// Only fingerId, phase and position are set; all other Touch fields keep their defaults.
    /// </summary>
    static UnityEngine.Touch T(int id, TouchPhase phase, float x, float y) => new UnityEngine.Touch { fingerId = id, phase = phase, position = new Vector2(x, y) };
}
