/*
 * Plain data classes that hold a full game state for XML save files, written and read through the
 * shared Serializer. Entities point at each other by integer ID instead of by reference: ships
 * name their team and mother station, tunnels name two stations, stations list tunnel IDs, and
 * teams and controllers each carry the other's ID. XmlSerializer handles only the public fields
 * seen here, so any state kept elsewhere is not saved.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Ice
{
    public class GameSave
    {
        public WorldSize WorldSize;
        public DifficultyMode DifficultyMode;
        public ControlMode ControlMode;
        public Color PlayerColor;
        public bool FirstPlay;
        public int PlayerControlledTeamID;
        public int HumanTeamControllerID;
        /// <summary>
        /// Teams and TeamControllers are linked both ways, TeamSave.ControllerID to
        /// TeamControllerSave.TeamID, so both IDs must stay in agreement whenever either list
        /// changes.
        /// </summary>
        public List<TeamSave> Teams;
        public List<TeamControllerSave> TeamControllers;
        public List<StationSave> Stations;
        public List<TunnelSave> Tunnels;
        public List<ShipSave> Ships;
        public float WorldRadius;
        public BoundingSphere WorldBoundingSphere;
        public int NextID;
        public float TotalTime;

        public CameraSave Camera;

        /// <summary>
        /// A single serializer for the whole graph, created once and shared; it covers the
        /// controller subclasses only because of the XmlInclude attributes on TeamControllerSave.
        /// </summary>
        public static readonly XmlSerializer Serializer = new XmlSerializer(typeof(GameSave));
    }

    public class CameraSave
    {
        public Vector2 Position;
        public float Zoom;
        public float Rotation;
    }

    public class ShipSave
    {
        public int ID;
        public int TeamID;
        public int MotherStationID;
        public Vector2 Position;
        public float Rotation;
        public float TargetRotation;
        public bool HasTargetPosition;
        public Vector2 TargetPosition;
        public float Health;
        public bool Dead;
        public bool Remove;
    }

    public class TunnelSave
    {
        public int ID;
        public int StationAID;
        public int StationBID;
    }

    public class StationSave
    {
        public int ID;
        public int TeamID;
        public Vector2 Position;
        public float Health;
        public ShipSpawnerSave Spawner;
        /// <summary>
        /// Holds tunnel IDs, while each TunnelSave also names its two stations, so a tunnel link is
        /// recorded on both sides and both must match.
        /// </summary>
        public List<int> TunnelIDList;
    }

    public class ShipSpawnerSave
    {
        public float Elapsed;
    }

    public class MoveTargetSave
    {
        public int ID;
        public Vector2 Position;
        public float Time;
        public float TimeToLive;
        public bool Alive;
        public int TargetStationID;
    }

    public class TeamSave
    {
        public int ID;
        public Color Color;
        public bool Neutral;
        public bool PlayerControlled;
        public int Attack;
        public int Health;
        public int Speed;
        public int TotalUpgrades;
        public int UpgradesAvailabe;
        public int Points;
        public int ControllerID;
        public List<MoveTargetSave> MoveTargets;
    }
    /// <summary>
    /// TeamControllers is a list of this base type; these attributes let XmlSerializer write and
    /// read each subclass, and serializing an instance of a subclass not listed here fails.
    /// </summary>
    [XmlInclude(typeof(TeamControllerAIAdvancedSave))]
    [XmlInclude(typeof(TeamControllerHumanSave))]
    [XmlInclude(typeof(TeamControllerNeutralSave))]
    [XmlInclude(typeof(TeamControllerAISave))]
    public class TeamControllerSave
    {
        public int ID;
        public int TeamID;
        public bool Remove;
    }

    public class TeamControllerAISave : TeamControllerSave
    {
        public float AttackElapsed;
        public int MostHatedTeamID;
        public float IdleElapsed;
    }

    public class AIPlanAdvancedSave
    {
        public Vector2 Target;
        public int Priority;
        public float Time;
        public AIPlanType Type;
        public float MoveElapsed;
        public int StationID;
        public int MoveTargetID;
    }

    /// <summary>
    /// Derives from the base directly rather than from TeamControllerAISave, so it repeats the AI
    /// timer fields and adds its own list of plans.
    /// </summary>
    public class TeamControllerAIAdvancedSave : TeamControllerSave
    {
        public float AttackElapsed;
        public int MostHatedTeamID;
        public float IdleElapsed;
        public List<AIPlanAdvancedSave> AIPlans;
    }

    public class TeamControllerHumanSave : TeamControllerSave
    {
    }

    public class TeamControllerNeutralSave : TeamControllerSave
    {
        public float LastSpotted;
        public float MoveElapsed;
    }
}
