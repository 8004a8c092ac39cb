using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Ice {
    /// <summary>
    /// A capturable station that collects damage per team through DoDamage between its own updates.
    /// UpdateEntity applies at most 60 health of damage per second and clears the tallies. When
    /// health hits zero it hands ownership to the team that dealt most, then regenerates and runs
    /// the spawner and the scene object. UpdateThreaded rescans nearby ships for the closest enemy
    /// and an enemy count that slows regeneration. Loading is split in two: LoadSave restores
    /// values, then LoadSaveLate resolves team and tunnel IDs through the provider.
    /// </summary>
    public class Station : Entity {
        public int ID;
        public Team Team;
        public float Size;
        public FastList<Tunnel> Tunnels;
        /// <summary>
        /// The 1000 default is replaced from the team on every UpdateEntity.
        /// </summary>
        public float Health, MaxHealth = 1000;
        public bool CorrectlySpawned;
        public Ship ClosestEnemy;
        public float ClosestEnemyDistanceSquared;
        public int EnemiesAround;
        public int ChildShipCount;
        public bool ConnectedWithPlayer;
        public StationObject StationObject;
        /// <summary>
        /// Holds damage dealt since the last UpdateEntity. Keys stay after being added; only their
        /// values are zeroed.
        /// </summary>
        private Dictionary<Team, float> damageByTeam = new Dictionary<Team, float>(10);
        private ShipSpawner Spawner;
        private float findClosestElapsed;
        /// <summary>
        /// Sized for the wider radius of 4 used in FindClosestEnemy.
        /// </summary>
        private FastList<Ship>[] sectorArray = new FastList<Ship>[100];

        public Station() {
            this.Type = EntityType.Station;
            // Construction draws an ID from IceCore.Game, so a game must exist first.
            this.ID = IceCore.Game.NextID();
            this.Size = 100;
            this.Health = MaxHealth;
            this.Tunnels = new FastList<Tunnel>();
            this.Spawner = new ShipSpawner(this);
        }
        
        public StationSave MakeStationSave() {
            StationSave station = new StationSave();
            station.ID = this.ID;
            station.Health = this.Health;
            station.Position = this.Position;
            station.Spawner = this.Spawner.MakeShipSpawnerSave();
            station.TeamID = this.Team.ID;
            station.TunnelIDList = this.Tunnels.Select((tunnel) => tunnel.ID).ToList();
            return station;
        }

        public void LoadSave(StationSave save) {
            this.ID = save.ID;
            this.Health = save.Health;
            this.Position = save.Position;
            this.Spawner.LoadSave(save.Spawner);
        }

        /// <summary>
        /// Requires the provider's Teams and Tunnels to be populated; tunnels are appended, so the
        /// list must be empty for a clean load.
        /// </summary>
        public void LoadSaveLate(StationSave save, GameSaveProvider provider) {
            this.Team = provider.Teams[save.TeamID];
            foreach (var tunnelID in save.TunnelIDList) {
                this.Tunnels.Add(provider.Tunnels[tunnelID]);
            }
        }

        #region Initialize

        public void Initialize() {
        }

        public void InitializeUnity() {
            this.StationObject = UnityEngine.Object.Instantiate(GamePrefabProvider.instance.StationPrefab);
            
            CleanupRegister.instance.RegisterForAutoCleanup(this.StationObject.gameObject);

            this.StationObject.Station = this;
            this.StationObject.Initialize();
            this.StationObject.UpdateUnity();
        }

        #endregion

        public void PreUpdate() {
            // Adds the station to its team's StationList, which the spawner divides by to find the
            // team's share. It also zeroes ChildShipCount for the count taken this frame.
            this.Team.StationList.Add(this);
            this.ChildShipCount = 0;
        }
        
        public void UpdateUnity() {
            this.StationObject.UpdateUnity();
        }

        public void UpdateEntity(float dt) {
            this.MaxHealth = this.Team.MaxStationHealthEvaluated;

            #region ConnectedWithPlayer
            this.ConnectedWithPlayer = false;
            for (int i = 0; i < this.Tunnels.Count; i++) {
                if (this.Tunnels[i].StationOut.Team.PlayerControlled) {
                    this.ConnectedWithPlayer = true;
                    break;
                }
            }
            #endregion

            #region Health

            const float maxDecreaseOfStationPerSecond = 60;

            float totalDamage = 0;
            foreach (KeyValuePair<Team, float> kv in this.damageByTeam) {
                totalDamage += kv.Value;
            }
            // The cap limits total damage from all teams. For example, at dt 0.02 at most 1.2
            // health is lost; damage above that is discarded when the tallies reset.
            this.Health -= Mathf.Min(totalDamage, maxDecreaseOfStationPerSecond * dt);

            if (this.Health < 0) {
                this.Health = 0;
                // The team that dealt most damage in this update takes the station. If no team has
                // dealt any damage, health stays at 0 with no change of owner.
                List<KeyValuePair<Team, float>> desc = this.damageByTeam.OrderByDescending((el) => el.Value).ToList();
                if (desc.Count > 0) {
                    this.UpdateTeam(desc[0].Key);
                }
            }

            // Keys are copied to a list so the values can be reset while looping over the copy
            // rather than the dictionary.
            List<Team> teams = new List<Team>(this.damageByTeam.Keys);
            foreach (Team team in teams) {
                this.damageByTeam[team] = 0;
            }

            if (!this.Team.Neutral) {
                // Owned stations regenerate 5 per second, falling linearly to 0 at 10 nearby
                // enemies; Lerp clamps, so more enemies still give 0. For example, 5 enemies give
                // 2.5 per second. Neutral stations get 1 per second, falling to 0 at 2 enemies.
                this.Health += dt * Mathf.Lerp(5, 0, this.EnemiesAround / 10f);
            }
            else {
                this.Health += dt * Mathf.Lerp(1, 0, this.EnemiesAround / 2f);
            }

            if (this.Health > this.MaxHealth) {
                this.Health = this.MaxHealth;
            }
            #endregion

            this.Spawner.Update(dt);

            this.StationObject.UpdateEntity(dt);
        }

        public void UpdateThreaded(float dt) {
            this.findClosestElapsed += dt;
            if (this.findClosestElapsed > 0.5f) {
                // Rescans happen every 0.5 to 1 second, at staggered times.
                this.findClosestElapsed = IceCore.Random.NextFloat(-0.5f, 0);
                this.FindClosestEnemy();
            }
        }

        private void FindClosestEnemy() {
            float closestDistanceSquared = -1;
            Ship enemy = null;

            // 450 units. EnemiesAround counts every qualifying ship in range, not just the closest
            // one.
            const float FIND_CLOSEST_TARGET_SQUARE = 450 * 450;

            this.EnemiesAround = 0;

            int c;
            FastList<Ship>[] sectorsAround = IceCore.Game.Sectors.GetSectorsAround(Position, 4, out c, this.sectorArray);

            for (int j = 0; j < c; j++) {
                FastList<Ship> ships = sectorsAround[j];
                for (int i = 0; i < ships.Count; i++) {
                    Ship ship = ships[i];
                    if (ship.Team != this.Team) {
                        // Neutral stations ignore neutral ships, but ships of any other team
                        // count.
                        if (this.Team.Neutral && ship.Team.Neutral) {
                            continue;
                        }
                        Vector2 dif = ship.Position - this.Position;
                        float sqrMagnitude = dif.sqrMagnitude;
                        if (sqrMagnitude < FIND_CLOSEST_TARGET_SQUARE) {
                            this.EnemiesAround++;
                            if (closestDistanceSquared < 0 || sqrMagnitude < closestDistanceSquared) {
                                enemy = ship;
                                closestDistanceSquared = sqrMagnitude;
                            }
                        }
                    }
                }
            }

            this.ClosestEnemy = enemy;
            // -1 is stored when no enemy was found.
            this.ClosestEnemyDistanceSquared = closestDistanceSquared;
        }

        /// <summary>
        /// A neutral winner resets the station to the neutral team at half health. Any other team
        /// captures only when a tunnel links to one of its stations. Without such a tunnel nothing
        /// changes and health stays at 0 until regeneration.
        /// </summary>
        private void UpdateTeam(Team team) {
            if (team.Neutral) {
                this.Team = IceCore.Game.GetNeutralTeam();
                this.Health = MaxHealth / 2;
            }
            else {
                bool neighborFromTeam = false;
                foreach (Tunnel tunnel in this.Tunnels) {
                    if (tunnel.StationOut.Team == team) {
                        neighborFromTeam = true;
                        break;
                    }
                }
                if (neighborFromTeam) {
                    this.Team.NumberOfBasesLost++;
                    this.Team.Controller.YourBaseWasCaptured(this, team);
                    this.Team = team;
                    this.Team.Points += 20;
                    this.Health = MaxHealth / 2;

                    if (this.Team.PlayerControlled) {
                        IceCore.Game.SoundManager.PlaySound(SoundAssetsProvider.instance.Collected, this.Position, 1, true);
                        IceCore.SaveManager.BasesCaptured++;
                    }
                }
            }
        }

        #region Draw

        public void Draw() {
        }

        public void DrawHealthCircles() {
        }

        #endregion

        /// <summary>
        /// Damage is only recorded per team and applied in UpdateEntity; the result is always
        /// false, so a station never reports a fatal hit.
        /// </summary>
        public override bool DoDamage(Ship ship, float damage) {
            if (!this.damageByTeam.ContainsKey(ship.Team)) {
                this.damageByTeam.Add(ship.Team, 0);
            }

            this.damageByTeam[ship.Team] += damage;

            return false;
        }
    }
}
