/*
 * Pushes a ship away from nearby ships and from its closest station by adding to NextPosition
 * during the threaded update. Neighbors come from the 3 × 3 block of sectors around the ship. The
 * closest station is searched every 2 to 2.5 seconds and cached on the ship.
 */
using UnityEngine;

namespace Ice
{
    public class ShipCollider
    {

        private Ship ship;

        private float closestElapsed;

        public ShipCollider(Ship ship)
        {
            this.ship = ship;
        }

        public void Initialize()
        {
            // Starting above the 2-second threshold makes the first update search for a station at
            // once, so ClosestStation is set before UpdateCollisionStation reads it.
            closestElapsed = 200;
        }

        public void UpdateThreaded(float dt)
        {
            closestElapsed += dt;
            if (closestElapsed > 2)
            {
                // A random restart between -0.5 and 0 spreads the later searches across frames.
                closestElapsed = IceCore.Random.NextFloat(-.5f, 0);
                FindClosestStation();
            }

            UpdateCollisions(dt);
        }

        /// <summary>
        /// Reused on every update; radius 1 fills at most 9 of its 10 slots.
        /// </summary>
        FastList<Ship>[] sectorArray = new FastList<Ship>[10];

        private void UpdateCollisions(float dt)
        {
            int cnt;
            FastList<Ship>[] sectors = IceCore.Game.Sectors.GetSectorsAround(ship.Position, 1, out cnt, sectorArray);

            for (int i = 0; i < cnt; i++)
            {
                FastList<Ship> sector = sectors[i];
                for (int j = 0; j < sector.Count; j++)
                {
                    Ship o = sector[j];
                    if (o == null || o == ship)
                        continue;

                    Vector2 d2 = ship.Position - o.Position;

                    float magnitude2 = d2.sqrMagnitude;

                    if (magnitude2 <= .01f)
                    {
                        d2 = IceCore.Random.NextVector2();
                    }

                    // 22 units is less than the 32-unit sector size, so any ship in range lies
                    // within the 3 × 3 block. Each neighbor in range adds 20 units per second
                    // along the unit direction away from it, whatever the distance.
                    if (magnitude2 < 22 * 22)
                    {
                        float magnitude = d2.magnitude;

                        if (magnitude > .01f)
                        {
                            float inv = 1 / magnitude;
                            d2.x *= inv;
                            d2.y *= inv;
                        }

                        ship.NextPosition += d2 * 20 * dt;
                    }
                }
            }

            UpdateCollisionStation(dt);
        }

        private void UpdateCollisionStation(float dt)
        {
            Vector2 d = ship.NextPosition - ship.ClosestStation.Position;
            float magnitude2 = d.sqrMagnitude;

            if (magnitude2 < 1 * 1)
            {
                d = IceCore.Random.NextVector2();
            }

            if (magnitude2 < 100 * 100)
            {
                float magnitude = d.magnitude;

                if (magnitude > .1f)
                {
                    float inv = 1 / magnitude;
                    d.x *= inv;
                    d.y *= inv;
                }

                // This push is not scaled by dt, so a ship 60 units out moves 40 further, onto the
                // 100-unit ring. The next line adds a drift of 80 units per second perpendicular
                // to the outward direction.
                ship.NextPosition += d * (100 - magnitude);
                ship.NextPosition += new Vector2(d.y, -d.x) * 80 * dt;
            }
        }



        private void FindClosestStation()
        {
            float dmin = -1;

            // The -1 sentinel makes the first station always taken, and ties keep the earlier
            // station. The search uses Position, not NextPosition.
            for (int i = 0; i < IceCore.Game.Stations.End; i++)
            {
                Station station = IceCore.Game.Stations[i];
                Vector2 d = ship.Position - station.Position;
                float magnitude2 = d.sqrMagnitude;
                if (dmin < 0 || dmin > magnitude2)
                {
                    dmin = magnitude2;
                    ship.ClosestStation = station;
                }
            }

        }
    }
}
