/*
 * Holds one ship's state and its per-frame steps. ShipLogic and ShipCollider compute movement into
 * NextPosition during UpdateThreaded, and UpdateEntity then commits it to Position. Saving goes
 * through MakeShipSave. Loading takes two calls: LoadSave restores plain values, and LoadSaveLate
 * then looks up the team and mother station by ID, which Initialize needs for the health curve.
 */
using System;
using UnityEngine;

namespace Ice
{
    public class Ship : Entity
    {

        public int ID;

        public Team Team;

        public Station MotherStation;

        public Vector2? TargetPosition;

        public bool Remove;

        public float Size;

        public float Rotation;
        public Quaternion RotationQuaternion;
        public float TargetRotation;

        public Entity EnemyTarget;

        public float Health;

        public Vector2 NextPosition;

        public Station ClosestStation;

        public MoveTarget MoveTarget;

        public float Transparency;

        public ShipCollider Collider;
        public ShipLogic Logic;

        public ShipObject ShipObject;

        public Ship()
        {
            Type = EntityType.Ship;


            // The ShipObject field is not set in this constructor and must be assigned before
            // Initialize.
            Collider = new ShipCollider(this);
            Logic = new ShipLogic(this);

            Size = 20;

        }

        public ShipSave MakeShipSave() {
            // TargetPosition is nullable, so the save stores a HasTargetPosition flag and writes
            // zero when there is no target; MotherStation and Team must be non-null here.
            return new ShipSave
            {
                ID = ID,
                TeamID = Team.ID,
                Dead = Dead,
                Health = Health,
                MotherStationID = MotherStation.ID,
                Position = Position,
                Rotation = Rotation,
                TargetRotation = TargetRotation,
                Remove = Remove,
                HasTargetPosition = TargetPosition.HasValue,
                TargetPosition = TargetPosition ?? Vector2.zero
            };
        }

        public void LoadSave(ShipSave save) {
            ID = save.ID;
            Dead = save.Dead;
            Health = FixValue(save.Health);
            Position = FixValue(save.Position);
            Remove = save.Remove;
            Rotation = FixValue(save.Rotation);
            TargetRotation = FixValue(save.TargetRotation);
            // When the save has no target, the current TargetPosition is left as it is.
            if (save.HasTargetPosition)
            {
                TargetPosition = FixValue(save.TargetPosition);
            }
        }

        /// <summary>
        /// Replaces a NaN with zero and marks the ship Dead instead of keeping NaN.
        /// </summary>
        private float FixValue(float val)
        {
            if (float.IsNaN(val))
            {
                Debug.LogWarning("Float is NaN #1");
                Dead = true;
                val = 0;
            }
            return val;
        }
        /// <summary>
        /// Logs once per vector, even when both parts are NaN, and then zeroes each NaN part on its
        /// own.
        /// </summary>
        private Vector2 FixValue(Vector2 vec)
        {
            if (float.IsNaN(vec.x))
            {
                Debug.LogWarning("Ship Vec is NaN: " + vec);
            }else if (float.IsNaN(vec.y))
            {
                Debug.LogWarning("Ship Vec is NaN: " + vec);
            }
            if (float.IsNaN(vec.x))
            {
                Dead = true;
                vec.x = 0;
            }
            if (float.IsNaN(vec.y))
            {
                Dead = true;
                vec.y = 0;
            }
            return vec;
        }

        public void LoadSaveLate(ShipSave save, GameSaveProvider provider)
        {
            MotherStation = provider.Stations[save.MotherStationID];
            Team = provider.Teams[save.TeamID];
        }

        public void Initialize()
        {
            ShipObject.Initialize();

            Collider.Initialize();
            Logic.Initialize();

            // Reads Team, so on load LoadSaveLate has to run before this.
            Health = Balance.HealthCurve.Evaluate(Team.Health);

            ShipObject.gameObject.SetActive(true);
        }

        public void InitializeGenerate()
        {
            ID = IceCore.Game.NextID();
            Remove = false;
            Dead = false;
            TargetPosition = null;
            EnemyTarget = null;
        }

        public void PreUpdate()
        {
            // A station counts only those of its ships that are still on its own team.
            if (MotherStation.Team == Team)
            {
                MotherStation.ChildShipCount += 1;
            }
            Team.ShipCount += 1;
            // A ship beyond MaxDistance from the origin is pulled back onto that circle in the
            // same direction, so a ship at twice the distance lands exactly at MaxDistance.
            if (Position.sqrMagnitude > IceCore.Game.MaxDistanceSquared)
            {
                Vector2 t = Position;
                t.Normalize();
                t *= IceCore.Game.MaxDistance;
                Position = t;
            }
        }
        public void PreUpdateLate()
        {

            if (MoveTarget != null)
            {
                if (MoveTarget.Remove)
                {
                    MoveTarget = null;
                }
                else
                {
                    MoveTarget.CountLeft -= 1;
                    // Each ship that subscribes decrements CountLeft and records its squared
                    // distance to the target.
                    MoveTarget.Subscribers.Add(new MoveTargetSubscriber { Distance = (MoveTarget.Position - Position).sqrMagnitude, Ship = this });
                }
            }
        }
        public void UpdateEntity(float dt)
        {
            Position = NextPosition;


            Logic.Update(dt);

            ShipObject.UpdateEntity(dt);

            Team.AverageShipPosition += Position;
            Team.AverageShipPositionCount++;
        }
        public void UpdateThreaded(float dt)
        {
            NextPosition = Position;

            Logic.UpdateThreaded(dt);
            Collider.UpdateThreaded(dt);

            // A NaN from logic or collision discards this step's movement and keeps the ship where
            // it was.
            if (float.IsNaN(NextPosition.x) || float.IsNaN(NextPosition.y))
            {
                NextPosition = Position;
            }

            RotationQuaternion = Quaternion.Euler(0, 0, Rotation * Mathf.Rad2Deg);

        }

        public void Draw()
        {
        }

        public override bool DoDamage(Ship ship, float damage)
        {
            if (!Dead)
            {
                float multiplier = 1;

                if (ship.Team.Neutral)
                {
                    // Damage from a neutral attacker grows with the defender's station count. With
                    // 3 stations the multiplier is 1 + 2 × 1.5 = 4; with 0 stations it is -0.5,
                    // which the check below raises to 1.
                    multiplier = 1 + (Team.StationList.Count - 1) * 1.5f;
                    if (multiplier < 1)
                    {
                        multiplier = 1;
                    }
                }
                else if (Team.Neutral && !ship.Team.PlayerControlled && ship.Team.StationList.Count == 1)
                {
                    // A neutral defender takes 1.5 times the damage from a non-player team that
                    // owns exactly one station.
                    multiplier = 1.5f;
                }

                Health -= damage * multiplier;

                // A ship at exactly zero health survives. The method returns true only for the hit
                // that kills, and a dead ship ignores further damage.
                if (Health < 0)
                {
                    Dead = true;
                    return true;
                }

            }
            return false;
        }

    }


}
