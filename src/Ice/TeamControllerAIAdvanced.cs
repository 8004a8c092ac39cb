/*
 * Runs an AI team that can follow several plans at once, each tied to a MoveTarget in the team's
 * MoveTargets list. After a difficulty-based idle delay it rebuilds a set of candidate plans about
 * once a second. Defend plans come first, for crowded own stations; attack plans on neighbouring
 * foreign stations then fill the remaining slots, up to half the team's station count.
 * ReplacePlans matches the candidates against the current plans so that nearby move targets are
 * reused instead of recreated. Unmatched old targets are flagged for removal and new plans get
 * fresh targets. Plans are saved along with their move-target IDs and linked back to the team's
 * targets on load.
 */
namespace Ice
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// One AI order, plus the team MoveTarget through which ships carry it out.
    /// </summary>
    public class AIPlanAdvanced
    {
        public Vector2 Target;

        public int Priority;

        public float Time;

        public AIPlanType Type;

        public float MoveElapsed;

        public Station Station;

        public MoveTarget MoveTarget;

        /// <summary>
        /// Reads MoveTarget.ID without a null check, so the plan must already have a move target;
        /// ReplacePlans gives one to every plan it keeps. A StationID of 0 means no station.
        /// </summary>
        public AIPlanAdvancedSave MakeSave()
        {
            return new AIPlanAdvancedSave
                       {
                           MoveElapsed = this.MoveElapsed,
                           Priority = this.Priority,
                           StationID = this.Station == null ? 0 : this.Station.ID,
                           Target = this.Target,
                           Time = this.Time,
                           Type = this.Type,
                           MoveTargetID = this.MoveTarget.ID
                       };
        }

        /// <summary>
        /// controller.Team and its MoveTargets must already be loaded. If no move target has the
        /// saved ID, MoveTarget stays null.
        /// </summary>
        public void LoadSave(AIPlanAdvancedSave save, TeamControllerAIAdvanced controller, GameSaveProvider provider)
        {
            this.MoveElapsed = save.MoveElapsed;
            this.Priority = save.Priority;
            this.Target = save.Target;
            this.Time = save.Time;
            this.Type = save.Type;
            if (save.StationID != 0)
            {
                this.Station = provider.Stations[save.StationID];
            }

            foreach (MoveTarget mt in controller.Team.MoveTargets)
            {
                if (mt.ID == save.MoveTargetID)
                {
                    this.MoveTarget = mt;
                    break;
                }
            }
        }
    }

    public class TeamControllerAIAdvanced : TeamController
    {
        private float attackElapsed;
        private Team mostHatedTeam;
        private float idleElapsed;
        /// <summary>
        /// Current plans, each holding a MoveTarget. It is refilled from nextPlans on every replan.
        /// </summary>
        private FastList<AIPlanAdvanced> plans = new FastList<AIPlanAdvanced>(30);
        /// <summary>
        /// Scratch list of candidates for the current replan. It is cleared before each rebuild and
        /// copied out in ReplacePlans.
        /// </summary>
        private FastList<AIPlanAdvanced> nextPlans = new FastList<AIPlanAdvanced>(30);

        public override TeamControllerSave MakeTeamControllerSave()
        {
            return new TeamControllerAIAdvancedSave
                       {
                           ID = this.ID,
                           TeamID = this.Team.ID,
                           Remove = this.Remove,
                           AttackElapsed = this.attackElapsed,
                           IdleElapsed = this.idleElapsed,
                           MostHatedTeamID = this.mostHatedTeam == null ? 0 : this.mostHatedTeam.ID,
                           AIPlans = this.plans.Select(el => el.MakeSave()).ToList()
                       };
        }

        public override void LoadSave(TeamControllerSave save)
        {
            TeamControllerAIAdvancedSave saveAI = (TeamControllerAIAdvancedSave)save;
            this.ID = saveAI.ID;
            this.Remove = saveAI.Remove;
            this.attackElapsed = saveAI.AttackElapsed;
            this.idleElapsed = saveAI.IdleElapsed;
        }

        public override void LoadSaveLate(TeamControllerSave save, GameSaveProvider provider)
        {
            TeamControllerAIAdvancedSave saveAI = (TeamControllerAIAdvancedSave)save;
            // Team is set before the plans load, because AIPlanAdvanced.LoadSave searches
            // this.Team.MoveTargets.
            this.Team = provider.Teams[saveAI.TeamID];
            if (saveAI.MostHatedTeamID != 0)
            {
                this.mostHatedTeam = provider.Teams[saveAI.MostHatedTeamID];
            }

            foreach (AIPlanAdvancedSave aips in saveAI.AIPlans)
            {
                AIPlanAdvanced plan = new AIPlanAdvanced();
                plan.LoadSave(aips, this, provider);
                this.plans.Add(plan);
            }
        }

        public override void Update(float dt)
        {
           // Idle delay: 7 seconds on Beginner and Hard, 8 on Easy, none in other modes.
           if (IceCore.Game.DifficultyMode == DifficultyMode.Beginner)
            {
                this.idleElapsed += dt;
                if (this.idleElapsed < 7)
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
                if (this.idleElapsed < 7)
                {
                    return;
                }
            }

            this.attackElapsed += dt;
            if (this.attackElapsed > 1)
            {
                // Replans every 1 to 1.5 seconds.
                this.attackElapsed = IceCore.Random.NextFloat(-0.5f, 0f);

                this.nextPlans.Clear();
                // Defense runs first, so defend plans take their slots before attack plans fill
                // the shared limit.
                this.UpdateDefense(dt);
                this.UpdateAttack(dt);

                this.ReplacePlans(this.nextPlans);
            }

            this.UpdateSkills();
        }

        /// <summary>
        /// Adds six-second defend plans for own stations with more than three enemies around, in
        /// station-list order. Defense gets (max - 1) / 2 slots: with 6 stations the limit is 3,
        /// giving 1 slot, and with 1 or 2 stations it gets none and returns early.
        /// </summary>
        private void UpdateDefense(float dt)
        {
            int maxMoveTargets = this.GetMaxMoveTargets();
            int maxMoveTargetsMinusOne = maxMoveTargets - 1;
            int maxMoveTargetsForDefense = maxMoveTargetsMinusOne / 2;
            if (maxMoveTargetsForDefense < 1)
            {
                return;
            }

            int enemyLimit = 3;

            // nextPlans is empty on entry, so its count is the number of defend plans added so
            // far.
            for (int i = 0; i < this.Team.StationList.Count && this.nextPlans.Count < maxMoveTargetsForDefense; i++)
            {
                Station stationI = this.Team.StationList[i];
                if (stationI.EnemiesAround <= enemyLimit)
                {
                    continue;
                }

                var defendPlan = new AIPlanAdvanced
                                     {
                                         Priority = 1,
                                         Target = stationI.Position,
                                         Time = 6f,
                                         Type = AIPlanType.Defend,
                                         Station = stationI
                                     };

                this.nextPlans.Add(defendPlan);
            }
        }

        /// <summary>
        /// Ranks neighbouring foreign stations as the basic AI does and adds attack plans in order
        /// until nextPlans, which already holds the defend plans, reaches GetMaxMoveTargets.
        /// Example: 6 stations and 1 defend plan leave room for 2 attacks.
        /// </summary>
        private void UpdateAttack(float dt)
        {
            FastList<Station> attackTargets = new FastList<Station>(30);
            foreach (Station station in this.Team.StationList)
            {
                foreach (Tunnel tunnel in station.Tunnels)
                {
                    if (tunnel.StationOut == station
                        && tunnel.StationIn.Team != this.Team
                        && !attackTargets.Contains(tunnel.StationIn))
                    {
                        attackTargets.Add(tunnel.StationIn);
                    }
                }
            }

            var orderedStations = attackTargets.OrderBy(this.RateStationForAttack).ToList();

            int maxMoveTargets = this.GetMaxMoveTargets();
            for (int i = 0; i < orderedStations.Count && this.nextPlans.Count < maxMoveTargets; i++)
            {
                var station = orderedStations[i];
                var attackPlan = new AIPlanAdvanced
                                     {
                                         Priority = 1,
                                         Target = station.Position,
                                         Time = 6f,
                                         Type = AIPlanType.Attack,
                                         Station = station
                                     };

                this.nextPlans.Add(attackPlan);
            }
        }

        /// <summary>
        /// Spends at most one upgrade point per frame on a random stat; a capped stat wastes the
        /// pick until the next frame. The cap is 7 on Easy and 10 otherwise.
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
        /// A candidate whose target lies within 200 units (40000 squared) of an old plan is
        /// replaced by that old plan. The old plan keeps its own target and move target, whose Time
        /// is reset to 0 and which is marked alive and not removed. When several old plans are that
        /// close, the last one checked wins.
        /// </summary>
        private void ReplacePlans(FastList<AIPlanAdvanced> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                AIPlanAdvanced p = list[i];
                foreach (AIPlanAdvanced oldPlan in this.plans)
                {
                    if ((p.Target - oldPlan.Target).sqrMagnitude < 40000)
                    {
                        list[i] = oldPlan;
                        oldPlan.MoveTarget.Time = 0;
                        oldPlan.MoveTarget.Alive = true;
                        oldPlan.MoveTarget.Remove = false;
                    }
                }
            }

            // Old plans not kept this round have their move targets flagged with Remove.
            foreach (AIPlanAdvanced oldPlan in this.plans)
            {
                if (!list.Contains(oldPlan))
                {
                    oldPlan.MoveTarget.Remove = true;
                }
            }

            // Only new candidates lack a move target; each gets one at its target, registered in
            // the team's MoveTargets.
            foreach (AIPlanAdvanced p in list)
            {
                if (p.MoveTarget == null)
                {
                    MoveTarget moveTarget = new MoveTarget();
                    moveTarget.Position = p.Target;
                    moveTarget.Team = this.Team;
                    p.MoveTarget = moveTarget;
                    this.Team.MoveTargets.Add(moveTarget);
                }
            }

            // The plans are copied rather than the list being swapped in, because nextPlans is
            // reused and cleared on the next replan.
            this.plans.Clear();

            foreach (AIPlanAdvanced p in list)
            {
                this.plans.Add(p);
            }
        }

        /// <summary>
        /// Lower scores are better. An owned station adds the total number of stations minus its
        /// owner's count, so larger teams cost less to attack; neutral stations add 0. Example: 20
        /// stations, owner holds 8, half health, our ship nearest: 0.5 + 12 = 12.5.
        /// </summary>
        private float RateStationForAttack(Station station)
        {
            float health = station.Health / station.MaxHealth;
            float extraValueForOwnedStation = station.Team.Neutral ? 0 : IceCore.Game.Stations.Count - station.Team.StationList.Count;
            float sum = health + extraValueForOwnedStation;

            // +5 when the nearest enemy ship is not ours or there is none, which favours stations
            // our ships already reach.
            if (station.ClosestEnemy == null || station.ClosestEnemy.Team != this.Team)
            {
                sum += 5;
            }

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

            if (IceCore.Game.DifficultyMode == DifficultyMode.Pro && !station.Team.PlayerControlled)
            {
                sum += 0.5f;
            }

            return sum;
        }

        /// <summary>
        /// Half the team's station count rounded up, at least 1: 5 stations give 3, and 0 stations
        /// give 1.
        /// </summary>
        private int GetMaxMoveTargets()
        {
            int result =  (int)Math.Ceiling(this.Team.StationList.Count * 0.5f);
            if (result < 1)
            {
                result = 1;
            }

            return result;
        }
    }
}
