/*
 * Turns the local player's taps, holds and gamepad A presses into movement orders and runs the
 * end-of-game countdown. Update is empty; input is handled through UpdatePlayerInput. In Simple
 * control mode a tap sets one team-wide move target. In Advanced mode a tap either creates a move
 * target or clears those near it, and a hold clears targets within 400 units. YouLost and YouWon
 * wait five seconds, then update the saved counters, switch screens and send a Unity Analytics
 * event.
 */
namespace Ice
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Analytics;

    public partial class TeamControllerHuman : TeamController
    {
        /// <summary>
        /// Seconds spent in the win or loss state, shared by YouLost and YouWon.
        /// </summary>
        private float countdown;

        public override TeamControllerSave MakeTeamControllerSave()
        {
            return new TeamControllerHumanSave { ID = this.ID, TeamID = this.Team.ID, Remove = this.Remove };
        }

        public override void LoadSave(TeamControllerSave save)
        {
            TeamControllerHumanSave saveHuman = (TeamControllerHumanSave)save;
            this.ID = saveHuman.ID;
            this.Remove = saveHuman.Remove;
        }

        public override void LoadSaveLate(TeamControllerSave save, GameSaveProvider provider)
        {
            TeamControllerHumanSave saveHuman = (TeamControllerHumanSave)save;
            this.Team = provider.Teams[saveHuman.TeamID];
        }

        public override void Update(float dt)
        {
        }

        public void UpdatePlayerInput(float dt)
        {
            if (IceCore.Game.IgnoreTap > 5)
            {
                this.UpdateUnitMoves(dt);
            }

            // Gamepad input runs whatever the IgnoreTap value is; only touch taps depend on it.
            if (IceCore.ControllerInput.HasConnectedController)
            {
                this.UpdateControllerInput(dt);
            }
        }

        private void UpdateUnitMoves(float dt)
        {
            foreach (GestureSample gesture in IceCore.Input.Gestures)
            {
                switch (gesture.GestureType)
                {
                    case GestureType.Tap:
                        Vector2 worldPos = IceCore.Game.MyCamera.ScreenToWorldSpace(gesture.Position);
                        this.MovePlayerUnitsTo(worldPos);
                        if (!IceCore.SaveManager.MuteSound)
                        {
                            IceCore.Assets.ClickSound.Play();
                        }

                        break;
                    case GestureType.Hold:
                        if (IceCore.Game.ControlMode == ControlMode.Advanced)
                        {
                            Vector2 worldPos2 = IceCore.Game.MyCamera.ScreenToWorldSpace(gesture.Position);
                            this.ClearMoveTargetsAround(worldPos2);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Marks every move target within 400 units as no longer alive and shows a touch wave as
        /// feedback.
        /// </summary>
        private void ClearMoveTargetsAround(Vector2 pos)
        {
            IceCore.Game.TouchWaves.Add(new TouchWave { Position = pos, Team = this.Team });
            for (int i = 0; i < this.Team.MoveTargets.Count; i++)
            {
                if ((this.Team.MoveTargets[i].Position - pos).sqrMagnitude < 400 * 400)
                {
                    this.Team.MoveTargets[i].Alive = false;
                }
            }
        }

        /// <summary>
        /// The snap radius is 80 divided by camera Zoom, e.g. 40 world units at Zoom 2. It returns
        /// the first station in list order within that radius, which is not always the nearest one.
        /// </summary>
        private Station CheckIfCloseToStation(Vector2 pos)
        {
            float dist = 80 / IceCore.Game.MyCamera.Zoom;
            float distSqr = dist * dist;

            for (int i = 0; i < IceCore.Game.Stations.Count; i++)
            {
                if ((IceCore.Game.Stations[i].Position - pos).sqrMagnitude < distSqr)
                {
                    return IceCore.Game.Stations[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Snaps the point to a nearby station when there is one, then issues the order for the
        /// current control mode.
        /// </summary>
        private void MovePlayerUnitsTo(Vector2 pos)
        {
            Station closestStation = this.CheckIfCloseToStation(pos);
            if (closestStation != null)
            {
                pos = closestStation.Position;
            }

            if (IceCore.Game.ControlMode == ControlMode.Simple)
            {
                IceCore.Game.TouchWaves.Add(new TouchWave { Position = pos, Team = this.Team });
                // Simple mode keeps a single team target; SimpleMoveTargetElapsed is set to 15 for
                // each new order.
                this.Team.SimpleMoveTarget = pos;
                this.Team.SimpleMoveTargetElapsed = 15;
                this.MoveTo(pos);
            }
            else
            {
                IceCore.Game.TouchWaves.Add(new TouchWave { Position = pos, Team = this.Team });

                bool createMoveTarget = true;
                for (int i = 0; i < this.Team.MoveTargets.Count; i++)
                {
                    // In Advanced mode a tap within 500 units of an existing target clears that
                    // target instead of adding one, so tapping near a target again removes it. One
                    // tap can clear several targets.
                    if ((this.Team.MoveTargets[i].Position - pos).sqrMagnitude < 500 * 500)
                    {
                        this.Team.MoveTargets[i].Alive = false;
                        createMoveTarget = false;
                    }
                }

                if (createMoveTarget)
                {
                    this.Team.MoveTargets.Add(
                        new MoveTarget { Position = pos, Team = this.Team, TargetStation = closestStation });
                }
            }
        }

        /// <summary>
        /// Counts time in the loss state. Once it passes 5 seconds it records the loss, opens the
        /// game-over screen and reports the match settings and play time to analytics.
        /// </summary>
        public override void YouLost(float dt)
        {
            this.countdown += dt;
            if (this.countdown > 5)
            {
                IceCore.SaveManager.Loses++;
                IceCore.ScreenManager.ChangeScreen(new ScreenOver());

                string customEventName = "gameLost";

                Dictionary<string, object> eventData = new Dictionary<string, object>();
                eventData.Add("Difficulty", IceCore.Game.DifficultyMode.ToString());
                eventData.Add("WorldSize", IceCore.Game.WorldSize.ToString());
                eventData.Add("ControlMode", IceCore.Game.ControlMode.ToString());
                eventData.Add("LoadFromRecent", IceCore.Game.LoadFromRecent.ToString());
                eventData.Add("FirstPlay", IceCore.Game.FirstPlay.ToString());
                eventData.Add("GameTime", IceCore.Game.TotalTime.ToString());
                Analytics.CustomEvent(customEventName, eventData);
            }
        }

        public override void YouWon(float dt)
        {
            this.countdown += dt;
            if (this.countdown > 5)
            {
                IceCore.SaveManager.Victories++;
                // Victories are also counted by category: above Beginner, any world size except
                // Tiny, and Advanced controls.
                if (IceCore.Game.DifficultyMode > DifficultyMode.Beginner)
                {
                    IceCore.SaveManager.VictoriesHard++;
                }

                if (IceCore.Game.WorldSize != WorldSize.Tiny)
                {
                    IceCore.SaveManager.VictoriesBig++;
                }

                if (IceCore.Game.ControlMode == ControlMode.Advanced)
                {
                    IceCore.SaveManager.VictoriesAdvanced++;
                }

                // The static records keep the minimum across wins: the lowest point total and the
                // fewest bases lost.
                if (IceCore.Game.PlayerTeam.Points < SaveManagerUnity.LowestScore)
                {
                    SaveManagerUnity.LowestScore = IceCore.Game.PlayerTeam.Points;
                }

                if (IceCore.Game.PlayerTeam.NumberOfBasesLost < SaveManagerUnity.LowestBasesLost)
                {
                    SaveManagerUnity.LowestBasesLost = IceCore.Game.PlayerTeam.NumberOfBasesLost;
                }

                IceCore.ScreenManager.ChangeScreen(new ScreenVictory());

                string customEventName = "gameWon";

                Dictionary<string, object> eventData = new Dictionary<string, object>();
                eventData.Add("Difficulty", IceCore.Game.DifficultyMode.ToString());
                eventData.Add("WorldSize", IceCore.Game.WorldSize.ToString());
                eventData.Add("ControlMode", IceCore.Game.ControlMode.ToString());
                eventData.Add("LoadFromRecent", IceCore.Game.LoadFromRecent.ToString());
                eventData.Add("FirstPlay", IceCore.Game.FirstPlay.ToString());
                eventData.Add("GameTime", IceCore.Game.TotalTime.ToString());
                Analytics.CustomEvent(customEventName, eventData);
            }
        }

        /// <summary>
        /// A sends the units to the crosshair at the screen centre, as a tap there would.
        /// </summary>
        private void UpdateControllerInput(float dt)
        {
            foreach (var pad in IceCore.ControllerInput.ConnectedControllers)
            {
                // Edge check: the button is down now and was up last frame, so holding A sends
                // only one order per pad.
                if (pad.Current.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.A) && pad.Last.IsButtonUp(Microsoft.Xna.Framework.Input.Buttons.A))
                {
                    Vector2 worldPos = IceCore.Game.MyCamera.ScreenToWorldSpace(IceCore.Resolution.Size / 2);
                    this.MovePlayerUnitsTo(worldPos);
                    if (!IceCore.SaveManager.MuteSound)
                    {
                        IceCore.Assets.ClickSound.Play();
                    }
                }
            }
        }
    }
}
