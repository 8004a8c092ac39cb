using UnityEngine;
using System;

namespace Ice {
    /// <summary>
    /// Spawns ships around one station on a timer. Update derives a cap from the team's share of
    /// all stations and an interval from the station's health. While the station is under the cap,
    /// Update accumulates time and spawns when the interval passes. MakeShipSpawnerSave and
    /// LoadSave carry only the elapsed timer.
    /// </summary>
    public class ShipSpawner {
        static ShipSpawner() {
        }

        public ShipSpawnerSave MakeShipSpawnerSave() {
            ShipSpawnerSave shipSpawnerSave = new ShipSpawnerSave();
            shipSpawnerSave.Elapsed = elapsed;
            return shipSpawnerSave;
        }

        public void LoadSave(ShipSpawnerSave save) {
            this.elapsed = save.Elapsed;
        }

        private Station station;
        private float elapsed;

        public ShipSpawner(Station station) {
            this.station = station;
        }

        public void Update(float dt) {
            // The cast avoids integer division; for example, a team holding 3 of 12 stations gives
            // 0.25 for the world-size spawn curve.
            float percentageOfStations = (float)this.station.Team.StationList.Count / IceCore.Game.Stations.Count;
            int maxCount = Balance.SpawnLimit[IceCore.Game.WorldSize].Evaluate(percentageOfStations);
            // The interval runs from 0.9 seconds at zero health to 0.6 at full; at 500 of 1000 it
            // is 0.75, or 0.8625 for a non-player team on Easy.
            float time = Mathf.Lerp(0.9f, 0.6f, this.station.Health / this.station.MaxHealth);
            if (!this.station.Team.PlayerControlled && IceCore.Game.DifficultyMode == DifficultyMode.Easy) {
                time *= 1.15f;
            }
            // ChildShipCount is zeroed in Station.PreUpdate. While the station is at the cap the
            // timer doesn't advance, so a freed slot waits a full interval again.
            if (this.station.ChildShipCount < maxCount) {
                this.elapsed += dt;
                if (this.elapsed > time) {
                    this.elapsed = 0;
                    SpawnShip();
                }
            }
        }

        private void SpawnShip() {
            Vector2 pos = Vector2.zero;
            Vector2 direction = Vector2.zero;
            bool done = false;
            // The loop body sets done on its first pass, so it runs exactly once.
            while (!done) {
                Vector2 rot = IceCore.Random.NextVector2();

                direction = rot;
                float scale = 140;
                // Ships appear 140 times the random vector away from the station, and the same
                // vector sets their initial heading.
                rot *= scale;
                rot += this.station.Position;

                pos = rot;

                done = true;
            }

            // Get can block while the pool refills on the main thread.
            Ship ship = ShipPool.Instance.Get();

            ship.Team = this.station.Team;
            ship.Position = pos;
            ship.TargetRotation = direction.AnglePrecomputed();
            ship.MotherStation = this.station;
            ship.InitializeGenerate();
            ship.Initialize();

            IceCore.Game.Ships.Add(ship);
        }
    }
}
