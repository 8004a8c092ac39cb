/*
 * Steers a neutral team toward enemies that come near its first station, then back home. Each
 * Update takes the team's first station, checks that station's closest enemy, and records it if it
 * is on a non-neutral team and within 450 units. While a sighting is under 5 seconds old, MoveTo
 * is called toward the enemy at most once per 2 seconds. Once 5 seconds pass without a sighting,
 * MoveTo is sent to the station a single time. LoadSave restores the plain fields, and
 * LoadSaveLate resolves Team from the provider's team list.
 */
using UnityEngine;

namespace Ice
{
    public class TeamControllerNeutral : TeamController
    {
        private float lastSpotted = 0;
        private float moveElapsed = 0;
        private Ship closestEnemy = null;
        private float maxDistance;
        /// <summary>
        /// Kept squared so it can be compared with sqrMagnitude without a square root: 450 × 450 =
        /// 202500.
        /// </summary>
        private float maxDistanceSquared;
        private Station station;
        /// <summary>
        /// Cleared when a chase starts and set again when the return order is issued, so
        /// ReturnToBase runs once per chase.
        /// </summary>
        private bool backInBase = true;

        public TeamControllerNeutral()
        {
            this.maxDistance = 450f;
            this.maxDistanceSquared = this.maxDistance * this.maxDistance;
        }

        public override TeamControllerSave MakeTeamControllerSave()
        {
            return new TeamControllerNeutralSave()
            {
                ID = ID,
                TeamID = Team.ID,
                Remove = Remove,
                LastSpotted = this.lastSpotted,
                MoveElapsed = this.moveElapsed,
            };
        }

        /// <summary>
        /// Team is not assigned here; LoadSaveLate looks it up by TeamID.
        /// </summary>
        public override void LoadSave(TeamControllerSave save)
        {
            TeamControllerNeutralSave saveNeutral = (TeamControllerNeutralSave)save;
            this.ID = saveNeutral.ID;
            this.Remove = saveNeutral.Remove;
            this.lastSpotted = saveNeutral.LastSpotted;
            this.moveElapsed = saveNeutral.MoveElapsed;
        }

        public override void LoadSaveLate(TeamControllerSave save, GameSaveProvider provider)
        {
            TeamControllerNeutralSave saveNeutral = (TeamControllerNeutralSave)save;
            Team = provider.Teams[saveNeutral.TeamID];
        }

        public override void Update(float dt)
        {
            // With no station nothing can be guarded, so the method returns before the timers
            // advance.
            if (Team.StationList.Count == 0)
            {
                station = null;
                return;
            }
            station = Team.StationList[0];

            lastSpotted += dt;
            moveElapsed += dt;

            UpdateClosest(dt);

            // When the last sighting is older than 5 seconds, the enemy is forgotten and ships
            // head home.
            if (lastSpotted > 5f)
            {
                if (backInBase == false)
                {
                    backInBase = true;
                    closestEnemy = null;
                    ReturnToBase(dt);
                }
            }
            else
            {
                // The moveElapsed check throttles pursuit orders to one every 2 seconds, aimed at
                // the enemy's current position.
                if (closestEnemy != null && moveElapsed > 2f)
                {
                    backInBase = false;
                    moveElapsed = 0;
                    MoveTo(closestEnemy.Position);
                }
            }
        }

        private void UpdateClosest(float dt)
        {
            Ship enemy = station.ClosestEnemy;
            // Enemies on neutral teams never trigger a chase.
            if (enemy != null && enemy.Team.Neutral == false)
            {
                Vector2 offset = enemy.Position - station.Position;
                float distSq = offset.sqrMagnitude;
                if (distSq < maxDistanceSquared)
                {
                    lastSpotted = 0f;
                    closestEnemy = enemy;
                }
            }
        }

        private void ReturnToBase(float dt)
        {
            MoveTo(station.Position);
        }

        public override void YouLost(float dt)
        {
            Remove = true;
            base.YouLost(dt);
        }
    }
}
