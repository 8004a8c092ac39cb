/*
 * Runs one computer-controlled team. Each frame it first looks for one of its stations crowded by
 * enemies and may queue a defend plan. It then waits out an opening delay set by first play or
 * difficulty. After that it picks a neighbouring foreign station to attack every two to three
 * seconds, spends upgrade points, and steers ships toward the current plan. All plans go through
 * SubmitPlan, which keeps the plan list to at most one entry. The attack and idle timers and the
 * hated team survive a save, but the plan list starts empty after a load.
 */
namespace Ice
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class TeamControllerAI : TeamController
    {
        /// <summary>
        /// Attack timer; when it passes 2 it is reset to a random value in [-1, 0], so attacks come
        /// every 2 to 3 seconds.
        /// </summary>
        private float attackElapsed;
        /// <summary>
        /// Team that last captured one of our stations. Outside the Beginner-or-lower modes,
        /// RateStationForAttack favours its stations.
        /// </summary>
        private Team mostHatedTeam;
        private float idleElapsed;
        private float firstPlayFightWaitElapsed;
        /// <summary>
        /// Set once the player has owned more than one station during a first play; it is never
        /// cleared, so the first-play pause happens only once.
        /// </summary>
        private bool firstPlayWaitedForWarmup;
        /// <summary>
        /// Holds at most one plan, because SubmitPlan adds a plan only after removing every older
        /// one.
        /// </summary>
        private FastList<AIPlan> plans = new FastList<AIPlan>();

        public override TeamControllerSave MakeTeamControllerSave()
        {
            // A hated-team ID of 0 is written when there is no hated team, and LoadSaveLate reads
            // 0 back as none.
            return new TeamControllerAISave
                       {
                           ID = this.ID, 
                           TeamID = this.Team.ID, 
                           Remove = this.Remove, 
                           AttackElapsed = this.attackElapsed, 
                           IdleElapsed = this.idleElapsed, 
                           MostHatedTeamID = this.mostHatedTeam == null ? 0 : this.mostHatedTeam.ID, 
                       };
        }

        /// <summary>
        /// Restores only plain values; team references are resolved later in LoadSaveLate, once
        /// provider.Teams is filled.
        /// </summary>
        public override void LoadSave(TeamControllerSave save)
        {
            TeamControllerAISave saveAI = (TeamControllerAISave)save;
            this.ID = saveAI.ID;
            this.Remove = saveAI.Remove;
            this.attackElapsed = saveAI.AttackElapsed;
            this.idleElapsed = saveAI.IdleElapsed;
        }

        public override void LoadSaveLate(TeamControllerSave save, GameSaveProvider provider)
        {
            TeamControllerAISave saveAI = (TeamControllerAISave)save;
            // Must run after the provider has loaded every team, since the team is looked up by
            // ID.
            this.Team = provider.Teams[saveAI.TeamID];
            if (saveAI.MostHatedTeamID != 0)
            {
                this.mostHatedTeam = provider.Teams[saveAI.MostHatedTeamID];
            }
        }

        public override void Update(float dt)
        {
            // Defense is checked before any early return, so the team still defends during the
            // opening delays.
            this.UpdateDefense(dt);
            if (IceCore.Game.FirstPlay)
            {
                // During a first play the AI stays idle until the player owns at least two
                // stations, giving the player time to warm up.
                if (IceCore.Game.PlayerTeam.StationList.Count <= 1 && !this.firstPlayWaitedForWarmup)
                {
                    this.firstPlayFightWaitElapsed += dt;
                    return;
                }

                if (IceCore.Game.PlayerTeam.StationList.Count > 1)
                {
                    this.firstPlayWaitedForWarmup = true;
                }
            }
            else
            {
                // Outside first play the AI waits 5 seconds on Beginner and Hard and 8 on Easy;
                // any other mode starts at once. idleElapsed keeps growing past the limit, which
                // is harmless.
                if (IceCore.Game.DifficultyMode == DifficultyMode.Beginner)
                {
                    this.idleElapsed += dt;
                    if (this.idleElapsed < 5)
                    {
                        return;
                    }
                }
                else if (IceCore.Game.DifficultyMode == DifficultyMode.Easy)
                {
                    this.idleElapsed += dt;
                    if (this.idleElapsed < 8)
                    {
                        return;
                    }
                }
                else if (IceCore.Game.DifficultyMode == DifficultyMode.Hard)
                {
                    this.idleElapsed += dt;
                    if (this.idleElapsed < 5)
                    {
                        return;
                    }
                }
            }

            this.attackElapsed += dt;
            if (this.attackElapsed > 2)
            {
                // A random negative restart spreads out later attacks; for example, a reset to
                // -0.4 means the next attack comes after 2.4 more seconds.
                this.attackElapsed = IceCore.Random.NextFloat(-1f, 0f);
                this.UpdateAttack(dt);
            }

            // Skills and plans update every frame, unlike attack selection, which runs only on the
            // timer.
            this.UpdateSkills();
            this.UpdatePlans(dt);
        }

        /// <summary>
        /// Collects every station at the inbound end of a tunnel that leaves one of our stations
        /// and belongs to another team, then submits an attack on the lowest-rated one.
        /// </summary>
        private void UpdateAttack(float dt)
        {
            FastList<Station> attackTargets = new FastList<Station>(30);
            foreach (Station station in this.Team.StationList)
            {
                foreach (Tunnel tunnel in station.Tunnels)
                {
                    // Only outgoing tunnels count, and the Contains check keeps a station reached
                    // by several tunnels from being added twice.
                    if (tunnel.StationOut == station
                        && tunnel.StationIn.Team != this.Team
                        && !attackTargets.Contains(tunnel.StationIn))
                    {
                        attackTargets.Add(tunnel.StationIn);
                    }
                }
            }

            // OrderBy sorts in ascending order, so the first station has the lowest score and is
            // the easiest or most wanted target.
            var orderedStations = attackTargets.OrderBy(this.RateStationForAttack);
            var attackTarget = orderedStations.FirstOrDefault();
            if (attackTarget != null)
            {
                // With priority 1, SubmitPlan drops this plan while any plan is already queued.
                var attackPlan = new AIPlan
                                     {
                                         Priority = 1,
                                         Target = attackTarget.Position,
                                         Time = 6f,
                                         Type = AIPlanType.Attack,
                                         Station = attackTarget
                                     };

                this.SubmitPlan(attackPlan);
            }
        }

        /// <summary>
        /// Gives a score where lower means more worth attacking. Example: a neutral station at full
        /// health, 1000 units from our ships, in a world of radius 2000, scores 1 + 0 + 1000/4000*2
        /// = 1.5 before mode adjustments.
        /// </summary>
        private float RateStationForAttack(Station station)
        {
            float health = station.Health / station.MaxHealth;
            // Stations owned by another team cost 5 more plus one per station that team owns, so
            // neutral stations are preferred and big teams are avoided.
            float extraValueForOwnedStation = station.Team.Neutral ? 0 : 5 + station.Team.StationList.Count;
            // Distance divided by the world diameter and doubled, which gives 0 to 2 for points
            // inside the world.
            float dist =
                (this.Team.AverageShipPosition - station.Position).magnitude / (IceCore.Game.WorldRadius * 2) * 2;

            float sum = health + extraValueForOwnedStation + dist;
            // In Beginner and any lower mode, small player teams are spared: their stations get +2
            // on Beginner or +4 below it, and neutral stations their ships are near get +1 or +2.
            if (IceCore.Game.DifficultyMode <= DifficultyMode.Beginner)
            {
                if (station.Team.PlayerControlled && IceCore.Game.PlayerTeam.StationList.Count <= 3)
                {
                    sum += IceCore.Game.DifficultyMode == DifficultyMode.Beginner ? 2f : 4f;
                }
                else if (station.Team.Neutral
                         && station.ClosestEnemy != null
                         && station.ClosestEnemy.Team.PlayerControlled
                         && station.ClosestEnemy.Team.StationList.Count <= 3)
                {
                    sum += IceCore.Game.DifficultyMode == DifficultyMode.Beginner ? 1f : 2f;
                }
            }
            else
            {
                // In higher modes every team except the most hated one gets +1, so the AI turns on
                // whoever last took its station.
                if (this.mostHatedTeam != station.Team)
                {
                    sum += 1f;
                }
            }

            // On Pro, stations not owned by the player get +0.5, which pushes the AI slightly
            // toward the player.
            if (IceCore.Game.DifficultyMode == DifficultyMode.Pro && !station.Team.PlayerControlled)
            {
                sum += 0.5f;
            }

            return sum;
        }

        /// <summary>
        /// Spends at most one upgrade point per frame on a random stat. If the chosen stat is
        /// already at the cap, nothing is spent and the next frame picks again.
        /// </summary>
        private void UpdateSkills()
        {
            int maxLevel;
            if (IceCore.Game.DifficultyMode == DifficultyMode.Easy)
            {
                maxLevel = 7;
            }
            else
            {
                maxLevel = 10;
            }

            if (this.Team.UpgradesAvailabe > 0)
            {
                switch (IceCore.Random.Next(3))
                {
                    case 0:
                        if (this.Team.Attack < maxLevel)
                        {
                            this.Team.Attack++;
                            this.Team.UpgradesAvailabe--;
                        }
                        
                        break;
                    case 1:
                        if (this.Team.Health < maxLevel)
                        {
                            this.Team.Health++;
                            this.Team.UpgradesAvailabe--;
                        }

                        break;
                    case 2:
                        if (this.Team.Speed < maxLevel)
                        {
                            this.Team.Speed++;
                            this.Team.UpgradesAvailabe--;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Walks backward so RemoveAt does not skip the plan that follows a removed one.
        /// </summary>
        private void UpdatePlans(float dt)
        {
            for (int i = this.plans.Count - 1; i >= 0; i--)
            {
                AIPlan plan = this.plans[i];
                switch (plan.Type)
                {
                    case AIPlanType.Defend:
                        plan.MoveElapsed -= dt;
                        if (plan.MoveElapsed < 0f)
                        {
                            plan.MoveElapsed = 1.5f;
                            // Defend plans issue a move toward the fixed target every 1.5 seconds.
                            this.MoveTo(plan.Target);
                        }

                        break;
                    case AIPlanType.Attack:
                        plan.MoveElapsed -= dt;
                        if (plan.MoveElapsed < 0f)
                        {
                            plan.MoveElapsed = 1.5f;
                            // Attack plans add a random offset scaled by up to 80 to each move, so
                            // ships spread around the station instead of stacking on one point.
                            this.MoveTo(plan.Target + IceCore.Random.NextVector2() * IceCore.Random.NextFloat(80));
                        }

                        if (plan.Station.Team == this.Team)
                        {
                            // Once the station is ours, Time is set to -1; the countdown below
                            // then removes the plan in this same pass.
                            plan.Time = -1;
                        }

                        break;
                }

                plan.Time -= dt;
                if (plan.Time < 0f)
                {
                    this.plans.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Chooses the own station with more than six enemies around that is closest to the team's
        /// average ship position. In Beginner and lower modes it may then queue a three-second
        /// defend plan aimed at that station's closest enemy ship.
        /// </summary>
        private void UpdateDefense(float dt)
        {
            float minDistanceSqr = -1;
            Station closestStation = null;
            Ship closestEnemy = null;

            int enemyLimit = 6;

            for (int i = 0; i < this.Team.StationList.Count; i++)
            {
                Station stationI = this.Team.StationList[i];
                if (stationI.EnemiesAround <= enemyLimit)
                {
                    continue;
                }

                float distSqr = (stationI.Position - this.Team.AverageShipPosition).sqrMagnitude;
                // A negative minDistanceSqr means no candidate has been found yet, so the first
                // crowded station is always accepted.
                if (!(minDistanceSqr < 0.0f || distSqr < minDistanceSqr))
                {
                    continue;
                }

                bool closer = true;
                // A closer candidate does not replace the current choice when the current choice's
                // attackers come from a team with fewer stations than the candidate's attackers.
                if (closestStation != null
                    && closestStation.ClosestEnemy.Team.StationList.Count
                        < stationI.ClosestEnemy.Team.StationList.Count)
                {
                    closer = false;
                }

                if (closer)
                {
                    minDistanceSqr = distSqr;
                    closestStation = stationI;
                    closestEnemy = stationI.ClosestEnemy;
                }
            }

            if (closestEnemy == null)
            {
                return;
            }

            bool defendBase = true;
            bool attackBase = false;
            if (IceCore.Game.DifficultyMode <= DifficultyMode.Beginner)
            {
                // Defends only within 1500 units, compared squared, and only when the enemy team
                // has at most one more station than ours. For example, with 3 stations of our own,
                // an enemy with 4 passes and an enemy with 5 does not.
                if (minDistanceSqr < 1500 * 1500 && closestEnemy.Team.StationList.Count <= this.Team.StationList.Count + 1)
                {
                    defendBase = true;
                }
                else
                {
                    defendBase = false;
                }
            }
            else
            {
                defendBase = false;
            }
   
            if (defendBase)
            {
                var defendPlan = new AIPlan
                                     {
                                         Priority = 1,
                                         Target = closestEnemy.Position,
                                         Time = 3f,
                                         Type = AIPlanType.Defend
                                     };

                this.SubmitPlan(defendPlan);
            }
            else if (attackBase)
            {
                Station attackingBase = this.GetClosestStationToAttack(closestEnemy.Team);
                if (attackingBase != null)
                {
                    var attackPlan = new AIPlan
                                         {
                                             Priority = 1,
                                             Target = attackingBase.Position,
                                             Time = 6f,
                                             Type = AIPlanType.Attack,
                                             Station = attackingBase
                                         };

                    this.SubmitPlan(attackPlan);
                }
            }
        }

        /// <summary>
        /// Uses the same neighbour search as UpdateAttack, limited to stations owned by the given
        /// team and scored only on health fraction plus scaled distance. Returns the lowest-scoring
        /// station, or null when none border us.
        /// </summary>
        private Station GetClosestStationToAttack(Team team)
        {
            List<Station> attackTargets = new List<Station>(30);
            foreach (Station station in this.Team.StationList)
            {
                foreach (Tunnel tunnel in station.Tunnels)
                {
                    if (tunnel.StationOut == station
                        && tunnel.StationIn.Team != this.Team
                        && tunnel.StationIn.Team == team
                        && !attackTargets.Contains(tunnel.StationIn))
                    {
                        attackTargets.Add(tunnel.StationIn);
                    }
                }
            }

            List<Station> orderedStations =
                attackTargets.OrderBy(
                    station => { float health = station.Health / station.MaxHealth; float dist = (this.Team.AverageShipPosition - station.Position).magnitude / (IceCore.Game.WorldRadius * 2) * 2; float sum = health + dist; return sum; }).ToList();

            if (orderedStations.Count > 0)
            {
                return orderedStations[0];
            }

            return null;
        }

        /// <summary>
        /// Queues a one-second defend plan when the station's closest enemy ship is within 200
        /// units. Its priority of 2 replaces any queued priority-1 plan in SubmitPlan.
        /// </summary>
        private void UpdateClosestA(Station station, float dt)
        {
            float dist = 200f;
            float distanceSqr = dist * dist;
            Ship closestEnemy = station.ClosestEnemy;
            if (closestEnemy != null)
            {
                Vector2 diff = closestEnemy.Position - station.Position;
                float magnitude = diff.sqrMagnitude;
                if (magnitude < distanceSqr)
                {
                    var defendPlan = new AIPlan
                                         {
                                             Priority = 2,
                                             Target = closestEnemy.Position,
                                             Time = 1f,
                                             Type = AIPlanType.Defend
                                         };

                    this.SubmitPlan(defendPlan);
                }
            }
        }

        /// <summary>
        /// Removes every queued plan of lower priority. The new plan is added only if every older
        /// plan was removed, so an equal or higher priority plan already in the list wins and the
        /// newcomer is discarded.
        /// </summary>
        private void SubmitPlan(AIPlan plan)
        {
            bool add = true;

            for (int i = this.plans.Count - 1; i >= 0; i--)
            {
                AIPlan oldPlan = this.plans[i];
                if (oldPlan.Priority < plan.Priority)
                {
                    this.plans.RemoveAt(i);
                }
                else
                {
                    add = false;
                }
            }

            if (add)
            {
                this.plans.Add(plan);
            }
        }

        public override void YourBaseWasCaptured(Station station, Team enemy)
        {
            // Read by RateStationForAttack in modes above Beginner.
            this.mostHatedTeam = enemy;
        }
    }
}
