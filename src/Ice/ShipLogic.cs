/*
 * Drives one ship's behavior by reading and writing fields on its Ship: TargetPosition,
 * TargetRotation, NextPosition and EnemyTarget. UpdateThreaded steers toward TargetPosition and
 * picks a new one. In Advanced control mode it picks from the team's move targets; otherwise it
 * adopts the team's simple move target. It also rescans nearby sectors for the closest enemy and
 * turns toward it. Update then plays an occasional sound and deals time-scaled damage to whatever
 * EnemyTarget holds. Initialize must run before the first UpdateThreaded so that both timers fire
 * at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Ice {
    public class ShipLogic {
        private Ship ship;
        private float enemyElapsed;
        private float soundElapsed;
        private float targetElapsed;

        /// <summary>
        /// Buffer handed to GetSectorsAround on every enemy scan; only the first c entries that
        /// call reports are read.
        /// </summary>
        private FastList<Ship>[] sectorArray = new FastList<Ship>[10];

        public ShipLogic(Ship ship) {
            this.ship = ship;
        }

        public void Initialize() {
            // 999 is above both thresholds (1 and 0.4), so the first UpdateThreaded both picks a
            // move target and scans for an enemy.
            targetElapsed = 999;
            enemyElapsed = 999;
        }

        public void UpdateThreaded(float dt) {
            // Applies the TargetRotation left by the previous call; any new heading computed below
            // only shows on the next call, so rotation lags one update.
            ship.Rotation = ship.TargetRotation;

            if (ship.TargetPosition != null) {

                Vector2 targetPosition = (Vector2)ship.TargetPosition;
                Vector2 dif = targetPosition - ship.Position;
                // 2500 is 50 squared: within 50 units the target is cleared and the ship stops
                // steering toward it.
                if (dif.sqrMagnitude < 2500) {
                    ship.TargetPosition = null;
                }
                else {
                    Vector2 direction = dif;
                    direction.Normalize();
                    // Movement goes into NextPosition rather than Position. For example, dt 0.02
                    // at team speed 100 adds 2 units along the unit direction.
                    ship.NextPosition += direction * dt * ship.Team.SpeedEvaluated;
                    ship.TargetRotation = direction.AnglePrecomputed();
                }
            }

            if (IceCore.Game.ControlMode == ControlMode.Advanced) {
                targetElapsed += dt;
                if (targetElapsed > 1) {
                    // Resetting to a random value in [-0.8, 0] puts the next pick 1 to 1.8 seconds
                    // away, so ships of one team don't all re-pick on the same update.
                    targetElapsed = IceCore.Random.NextFloat(-0.8f, 0);
                    UpdateTargetPositionAdvanced();
                }
            }
            else {
                // In simple mode a ship only takes the team target when it has none of its own,
                // its team is player controlled and SimpleMoveTargetElapsed is positive.
                if (ship.TargetPosition == null && ship.Team.PlayerControlled && ship.Team.SimpleMoveTargetElapsed > 0) {
                    ship.TargetPosition = ship.Team.SimpleMoveTarget;
                }
            }

            enemyElapsed += dt;
            if (enemyElapsed > 0.4f) {
                // Scans repeat every 0.4 to 0.5 seconds; between scans the target is kept unless
                // it dies or drifts out of range below.
                enemyElapsed = IceCore.Random.NextFloat(-0.1f, 0);
                ship.EnemyTarget = GetClosestEnemy();
            }

            if (ship.EnemyTarget != null) {
                Entity enemy = ship.EnemyTarget;
                if (enemy.Dead) {
                    ship.EnemyTarget = null;
                }
                else {
                    Vector2 dif = enemy.Position - ship.Position;
                    // 16900 is 130 squared. The target is dropped beyond 130 units, but the ship
                    // still turns toward it for this call because dif is already computed.
                    if (dif.sqrMagnitude > 16900) {
                        ship.EnemyTarget = null;
                    }

                    // Skips headings for near-coincident positions, where normalizing a tiny
                    // vector gives no usable direction.
                    if (dif.sqrMagnitude > 1) {
                        ship.TargetRotation = dif.normalized.AnglePrecomputed();
                    }
                }
            }
        }

        public void Update(float dt) {
            soundElapsed += dt;
            // Sound is tried at most once per 1.5 seconds of engagement; the timer resets even
            // when CanSoundBePlayed refuses, so a refused attempt waits another 1.5 seconds.
            if (ship.EnemyTarget != null && soundElapsed > 1.5f) {
                soundElapsed = 0;
                if (IceCore.Game.SoundManager.CanSoundBePlayed(ship.Position, 0.2f, false)) {
                    AudioClip clip = SoundAssetsProvider.instance.DestroySounds[IceCore.Random.Next(SoundAssetsProvider.instance.DestroySounds.Count)];
                    IceCore.Game.SoundManager.PlaySoundNoCheck(clip, ship.Position, 0.2f, false);
                }
            }

            if (this.ship.EnemyTarget != null) {
                float damage = this.ship.Team.DamageEvaluated;
                // Damage is scaled by dt, so DamageEvaluated is per second. Station.DoDamage
                // always returns false, so only ship kills reaching this path can add points.
                bool fatal = this.ship.EnemyTarget.DoDamage(this.ship, damage * dt);
                if (fatal) {
                    this.ship.Team.Points++;
                    if (this.ship.Team.PlayerControlled) {
                        IceCore.SaveManager.ShipsDestroyed++;
                    }
                }
            }
        }

        #region Utilities

        /// <summary>
        /// Returns the team's move targets sorted by squared distance, nearest first. An empty list
        /// gives an empty array. The passes repeat until one pass makes no swap.
        /// </summary>
        private KeyValuePair<float, MoveTarget>[] OrderMoveTargets() {
            KeyValuePair<float, MoveTarget>[] closestMoveTargets = new KeyValuePair<float, MoveTarget>[ship.Team.MoveTargets.Count];
            for (int i = 0; i < closestMoveTargets.Length; i++) {
                MoveTarget moveTarget = ship.Team.MoveTargets[i];
                closestMoveTargets[i] = new KeyValuePair<float, MoveTarget>((ship.Position - moveTarget.Position).sqrMagnitude, moveTarget);
            }

            bool swapped;
            do {
                swapped = false;
                for (int i = 1; i < closestMoveTargets.Length; i++) {
                    if (closestMoveTargets[i - 1].Key > closestMoveTargets[i].Key) {
                        swapped = true;
                        KeyValuePair<float, MoveTarget> temp = closestMoveTargets[i];
                        closestMoveTargets[i] = closestMoveTargets[i - 1];
                        closestMoveTargets[i - 1] = temp;
                    }
                }
            } while (swapped);

            return closestMoveTargets;
        }

        /// <summary>
        /// Walks the targets nearest first and takes the first live, non-removed one with free
        /// slots (CountLeft &gt; 0). A target with CountLeft exactly 0 is only taken when it is
        /// already the ship's own. Otherwise the ship joins if fewer than CountMax other
        /// subscribers have a smaller Distance than this ship's squared distance. For example, with
        /// CountMax 3 and two closer subscribers, fighting is 2 and the ship joins.
        /// </summary>
        private void UpdateTargetPositionAdvanced() {
            if (ship.Team.MoveTargets.Count > 0) {
                KeyValuePair<float, MoveTarget>[] closestMoveTargets = OrderMoveTargets();
                for (int it = 0; it < closestMoveTargets.Length; it++) {
                    MoveTarget moveTarget = closestMoveTargets[it].Value;
                    if (!moveTarget.Alive || moveTarget.Remove) {
                        continue;
                    }
                    if ((moveTarget.CountLeft > 0) || (moveTarget.CountLeft == 0 && moveTarget == ship.MoveTarget)) {
                        ship.MoveTarget = moveTarget;
                        ship.TargetPosition = moveTarget.Position;
                        return;
                    }
                    float distance = closestMoveTargets[it].Key;
                    int fighting = 0;
                    for (int i = 0; i < moveTarget.Subscribers.End; i++) {
                        MoveTargetSubscriber sub = moveTarget.Subscribers[i];
                        if (sub.Distance < distance && sub.Ship != ship) {
                            fighting++;
                        }
                    }

                    if (fighting < moveTarget.CountMax) {
                        ship.MoveTarget = moveTarget;
                        ship.TargetPosition = moveTarget.Position;
                        return;
                    }
                }

                // When no target qualifies, the nearest one is used even if it is dead or marked
                // for removal; this line is reached only with at least one target, so index 0
                // exists.
                MoveTarget closestMoveTarget = closestMoveTargets[0].Value;
                ship.MoveTarget = closestMoveTarget;
                ship.TargetPosition = closestMoveTarget.Position;
            }
        }

        /// <summary>
        /// Returns the nearest enemy ship within 100 units (10000 squared) from the sectors one
        /// step around the ship. A null, self, same-team or dead ship is skipped. Neutral ships
        /// count as enemies here. Returns null when nothing qualifies.
        /// </summary>
        private Entity GetClosestEnemy() {
            // -1 marks that nothing has been found yet, since real squared distances are never
            // negative.
            float distToClosestEnemySquared = -1;
            Entity enemy = null;

            int c;
            FastList<Ship>[] sectorsAround = IceCore.Game.Sectors.GetSectorsAround(ship.Position, 1, out c, this.sectorArray);

            for (int i = 0; i < c; i++) {
                FastList<Ship> sector = sectorsAround[i];
                for (int j = 0; j < sector.Count; j++) {
                    Ship otherShip = sector[j];
                    if (otherShip == null || otherShip == ship) {
                        continue;
                    }

                    if (otherShip.Team != ship.Team && !otherShip.Dead) {
                        Vector2 dif = ship.Position - otherShip.Position;
                        float sqrMagnitude = dif.sqrMagnitude;
                        if (sqrMagnitude < 10000) {
                            if (distToClosestEnemySquared < 0 || sqrMagnitude < distToClosestEnemySquared) {
                                distToClosestEnemySquared = sqrMagnitude;
                                enemy = otherShip;
                            }
                        }
                    }
                }
            }

            if (ship.ClosestStation != null && ship.ClosestStation.Team != ship.Team) {
                float sqrMagnitude = (ship.Position - ship.ClosestStation.Position).sqrMagnitude;
                if (sqrMagnitude < 22500) {
                    // The station must be within 150 units, and subtracting 30 biases the choice
                    // toward it. For example, a ship at squared distance 5000 loses to a station
                    // at 5020, because 4990 < 5000.
                    if (distToClosestEnemySquared < 0 || sqrMagnitude - 30 < distToClosestEnemySquared) {
                        distToClosestEnemySquared = sqrMagnitude;
                        enemy = ship.ClosestStation;
                    }
                }
            }

            return enemy;
        }

        #endregion
    }
}
