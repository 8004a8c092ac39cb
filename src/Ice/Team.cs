/*
 * Holds one team's state (upgrade levels, points, stations, ship count and waypoints) and converts
 * it to and from a TeamSave. Each frame follows PreUpdate, Update, PostUpdate. PreUpdate
 * pre-updates move targets and clears the counters. Update prunes waypoints, spreads ShipCount
 * across the live ones, re-evaluates stat curves and may grant an upgrade. PostUpdate turns the
 * summed ship position into a mean. ShipCount, StationList and the position sums are only zeroed
 * here, so they must be filled between these calls. Loading is two-phase: LoadSave copies plain
 * values, then LoadSaveLate resolves references through the provider.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Ice {

    public class Team {

        /// <summary>
        /// Taken from the game's shared ID counter at construction; LoadSave overwrites it with the
        /// saved ID.
        /// </summary>
        public int ID = IceCore.Game.NextID();
        public Color Color;
        public bool Neutral;
        public bool PlayerControlled;
        public FastList<Station> StationList;
        public int ShipCount;
        public int Attack;
        public int Health;
        public int Speed;
        public int TotalUpgrades;
        /// <summary>
        /// Update increments this together with TotalUpgrades; nothing in this class decrements it.
        /// </summary>
        public int UpgradesAvailabe;
        public int Points;

        public TeamController Controller;
        public FastList<MoveTarget> MoveTargets;

        /// <summary>
        /// Running sum and count: Update zeroes both and PostUpdate divides the sum by the count.
        /// </summary>
        public Vector2 AverageShipPosition;
        public int AverageShipPositionCount;

        public float SpeedEvaluated;
        public float DamageEvaluated;
        public float MaxStationHealthEvaluated;

        public Vector2 SimpleMoveTarget;
        public float SimpleMoveTargetElapsed;

        public int NumberOfBasesLost;


        /// <summary>
        /// Lets a neutral team evaluate its stat curves on its first Update only and keep those
        /// values afterwards.
        /// </summary>
        private bool didFirstEvaluate = false;

        public Team() {
            Attack = 1;
            Health = 1;
            Speed = 1;
            UpgradesAvailabe = 0;
            StationList = new FastList<Station>(80);
            MoveTargets = new FastList<MoveTarget>(20);
        }

        public TeamSave MakeTeamSave() {
            var save = new TeamSave();
            save.ID = this.ID;
            save.Attack = this.Attack;
            save.Color = this.Color;
            // Requires Controller to be set; the save refers to the controller only by its ID.
            save.ControllerID = this.Controller.ID;
            save.Health = this.Health;
            save.Neutral = this.Neutral;
            save.PlayerControlled = this.PlayerControlled;
            save.Points = this.Points;
            save.Speed = this.Speed;
            save.TotalUpgrades = this.TotalUpgrades;
            save.UpgradesAvailabe = this.UpgradesAvailabe;
            save.MoveTargets = ((IEnumerable<MoveTarget>)this.MoveTargets).Select(el => el.MakeSave()).ToList();
            return save;
        }

        /// <summary>
        /// Controller and MoveTargets are left for LoadSaveLate, which needs the provider's
        /// restored controllers.
        /// </summary>
        public void LoadSave(TeamSave save) {
            this.ID = save.ID;
            this.Attack = save.Attack;
            this.Color = save.Color;
            this.Health = save.Health;
            this.Neutral = save.Neutral;
            this.PlayerControlled = save.PlayerControlled;
            this.Points = save.Points;
            this.Speed = save.Speed;
            this.TotalUpgrades = save.TotalUpgrades;
            this.UpgradesAvailabe = save.UpgradesAvailabe;
        }

        public void LoadSaveLate(TeamSave save, GameSaveProvider provider) {
            // Looks up the controller by the ID stored in MakeTeamSave.
            this.Controller = provider.TeamControllers[save.ControllerID];
            foreach (var moveTargetSave in save.MoveTargets) {
                // Each target gets this team before its own late load and is appended to the
                // existing list, which is not cleared first.
                var mt = new MoveTarget() { Team = this };
                mt.LoadSaveLate(moveTargetSave, provider);
                MoveTargets.Add(mt);
            }
        }

        public void PreUpdate() {
            for (var i = 0; i < MoveTargets.Count; i++) {
                MoveTargets[i].PreUpdate();
            }
            ShipCount = 0;
            StationList.Clear();
        }

        public void Update(float dt) {

            if (IceCore.Game.ControlMode == ControlMode.Advanced) {//update move targets (waypoints) for all ships
                int aliveCount = 0;
                // Iterates backwards so RemoveAt does not shift entries that are still to be
                // visited.
                for (int i = MoveTargets.Count - 1; i >= 0; i--) {
                    var mt = MoveTargets[i];
                    mt.Update(dt);
                    if (mt.Remove) {
                        MoveTargets.RemoveAt(i);
                        mt.OnRemove();
                    } else if (mt.Alive) {
                        aliveCount++;
                    }
                }

                if (aliveCount > 0) {
                    // The ceiling keeps the total quota at least ShipCount, e.g. 10 ships over 3
                    // live targets gives 4 each (12 slots). When no target is alive, quotas keep
                    // their old values.
                    var countPerTarget = (int)Math.Ceiling(((float)ShipCount) / ((float)aliveCount));

                    for (int j = 0; j < MoveTargets.Count; j++) {
                        var mt = MoveTargets[j];
                        if (!mt.Remove && mt.Alive) {
                            mt.CountLeft = countPerTarget;
                            mt.CountMax = countPerTarget;
                        } else {
                            mt.CountLeft = 0;
                            mt.CountMax = 0;
                        }
                    }
                }
            }

            // Counts down every frame with no clamp, so it goes negative once it runs out.
            SimpleMoveTargetElapsed -= dt;

            AverageShipPosition = Vector2.zero;
            AverageShipPositionCount = 0;

            //Evaluate Upgrades
            if (!didFirstEvaluate || !Neutral) {
                didFirstEvaluate = true;

                if (IceCore.Game.SlowPace) {
                    SpeedEvaluated = Balance.SpeedCurveSlow.Evaluate(Speed);
                } else {
                    SpeedEvaluated = Balance.SpeedCurve.Evaluate(Speed);
                }

                if (IceCore.Game.SpawnRateLimiting) {
                    DamageEvaluated = Balance.AttackCurve.Evaluate(Attack);
                } else {
                    DamageEvaluated = Balance.AttackCurveSlow.Evaluate(Attack);
                }

                MaxStationHealthEvaluated = Balance.StationHealthCurve.Evaluate(Health);
            }



            // Neutral teams never upgrade, and no team passes 27 total upgrades.
            int maxUpgrades = 27;
            if (TotalUpgrades < maxUpgrades && !Neutral) {
                // The threshold is truncated to an int before the Easy scaling, e.g. 50 becomes 60
                // for a computer team.
                float limit = (int)Balance.UpgradeLimits.Evaluate(TotalUpgrades);

                if (!PlayerControlled && IceCore.Game.DifficultyMode == DifficultyMode.Easy) {
                    limit *= 1.2f;
                }

                // At most one upgrade per Update. Points are not deducted; the next check reads
                // the curve at the incremented TotalUpgrades.
                if (Points >= limit) {
                    UpgradesAvailabe++;
                    TotalUpgrades++;
                }
            }
        }

        public void PostUpdate() {
            // With no ships counted, the position stays at zero instead of dividing by zero.
            if (AverageShipPositionCount > 0)
                AverageShipPosition /= AverageShipPositionCount;
        }

        /// <summary>
        /// Progress between the last reached threshold and the next one, e.g. previous 20, next 50
        /// and Points 35 gives 0.5. Before the first upgrade, the previous threshold is 0.
        /// </summary>
        public float GetNextUpgradePercentage() {
            float previousLimit = TotalUpgrades > 0 ? (int)Balance.UpgradeLimits.Evaluate(TotalUpgrades - 1) : 0;
            float nextLimit = (int)Balance.UpgradeLimits.Evaluate(TotalUpgrades);

            return (Points - previousLimit) / (nextLimit - previousLimit);
        }
    }
 
}
