/*
 * Abstract base for whatever steers a team. Subclasses supply per-frame Update and two-phase save
 * loading matching Team's, and may override the win, loss and capture hooks. MoveTo lets them send
 * the team's ships to a point.
 */
using UnityEngine;

namespace Ice {
    public abstract class TeamController {
        public int ID = IceCore.Game.NextID();

        public Team Team;
        public bool Remove;

        public static readonly int MoveDistance = 1400;
        /// <summary>
        /// Precomputed (1400 squared is 1,960,000) so MoveTo can compare against sqrMagnitude
        /// without a square root.
        /// </summary>
        public static readonly int MoveDistanceSquared = MoveDistance * MoveDistance;

        public abstract TeamControllerSave MakeTeamControllerSave();
        public abstract void LoadSave(TeamControllerSave save);
        public abstract void LoadSaveLate(TeamControllerSave save, GameSaveProvider provider);

        /// <summary>
        /// In Simple mode every ship of the team is retargeted. Otherwise only ships closer than
        /// MoveDistance to pos are retargeted, so a ship 1500 units away keeps its target.
        /// </summary>
        protected void MoveTo(Vector2 pos) {
            if (IceCore.Game.ControlMode == ControlMode.Simple) {
                for (var i = 0; i < IceCore.Game.Ships.Count; i++) {
                    var el = IceCore.Game.Ships[i];
                    if (el.Team == Team) {
                        el.TargetPosition = pos;
                    }
                }
            } else {
                for (var i = 0; i < IceCore.Game.Ships.Count; i++) {
                    var el = IceCore.Game.Ships[i];
                    if (el.Team == Team) {
                        var v = pos - el.Position;
                        if (v.sqrMagnitude < MoveDistanceSquared) {
                            el.TargetPosition = pos;
                        }
                    }
                }
            }
        }

        public abstract void Update(float dt);

        public virtual void YourBaseWasCaptured(Station station, Team enemy) { }
        public virtual void YouWon(float dt) { }
        public virtual void YouLost(float dt) { }
    }

}
