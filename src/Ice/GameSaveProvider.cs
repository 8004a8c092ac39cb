/*
 * Holds live game objects in five dictionaries keyed by integer ID, matching the ID fields in the
 * save classes; Clear empties all five together.
 */
using System.Collections.Generic;

namespace Ice
{
    public class GameSaveProvider
    {
        public Dictionary<int, Team> Teams = new Dictionary<int, Team>();
        public Dictionary<int, TeamController> TeamControllers = new Dictionary<int, TeamController>();
        public Dictionary<int, Station> Stations = new Dictionary<int, Station>();
        public Dictionary<int, Tunnel> Tunnels = new Dictionary<int, Tunnel>();
        public Dictionary<int, Ship> Ships = new Dictionary<int, Ship>();

        /// <summary>
        /// Empties every table so a reused provider keeps no objects from an earlier load.
        /// </summary>
        public void Clear()
        {
            Teams.Clear();
            TeamControllers.Clear();
            Stations.Clear();
            Tunnels.Clear();
            Ships.Clear();
        }
    }
}
