/*
 * Buckets ships into a 256 by 256 grid of 32-unit square cells so nearby ships can be found
 * without scanning every ship. Initialize allocates one list per cell once. Update refills the
 * lists from the game's ship list, and GetSector and GetSectorsAround read them back, giving null
 * for or skipping cells outside the grid.
 */
using UnityEngine;

namespace Ice
{
    public class SectorManager
    {

        private const int sectorCountRadius = 100+2;
        private const int sectorSize = 32;

        private FastList<Ship>[] sectors;

        public void Initialize()
        {
            // 65536 is 256 × 256, matching the row width used by both GetSector overloads.
            sectors = new FastList<Ship>[65536];
            for (int i = 0; i < sectors.Length; i++)
            {
                sectors[i] = new FastList<Ship>(5);
            }
        }

        public void Update(float dt)
        {
            // Resetting End on every list drops the previous call's contents but keeps the list
            // objects, so this pass takes 65536 steps however few ships exist.
            for (int i = 0; i < sectors.Length; i++)
            {
                sectors[i].End = 0;
            }

            try
            {
                for (int i = IceCore.Game.Ships.Count - 1; i >= 0; i--)
                {
                    Ship ship = IceCore.Game.Ships[i];
                    FastList<Ship> sector = GetSector(ship.Position);
                    // Ships whose cell index falls outside the array are left out of every sector.
                    if (sector != null)
                        sector.Add(ship);
                }
            }
            catch (System.Exception ex)
            {
                // After an exception is logged, the remaining ships are not placed for this call.
                Debug.LogException(ex);
            }
        }

        public FastList<Ship> GetSector(Vector2 pos)
        {
            // Shifting by 5 divides by 32 and floors the integer, so (100, -40) gives cell (3, -2)
            // and index 131 + 126 × 256 = 32387.
            int x = ((int)pos.x) >> 5;
            int y = ((int)pos.y) >> 5;

            // Cells are offset by 128 with a row width of 256, so cell (0,0) is index 32896. Null
            // is returned outside the array, and callers must check for it.
            int idx = (x + 128) + ((y + 128) << 8);
            if (idx < 0 || idx >= sectors.Length)
            {
                return null;
            }
            return sectors[idx];
        }

        public FastList<Ship> GetSector(int x, int y)
        {
            // Takes cell coordinates directly and uses the same index layout as the position
            // overload.
            int idx = x + 128 + (y + 128) * 256;
            if (idx < 0 || idx >= sectors.Length)
            {
                return null;
            }
            return sectors[idx];
        }

        /// <summary>
        /// Fills the caller's array with the (2 × radius + 1)² cells centered on pos and skips
        /// cells outside the grid. Only the first count entries are valid, and the array needs room
        /// for every cell, which is 9 for radius 1.
        /// </summary>
        public FastList<Ship>[] GetSectorsAround(Vector2 pos, int radius, out int count, FastList<Ship>[] sectorArray)
        {
            int sx = ((int)pos.x) >> 5;
            int sy = ((int)pos.y) >> 5;

            int cnt = 0;

            for (int x = -radius; x <= radius; x++)
            {
                for (int y = -radius; y <= radius; y++)
                {
                    FastList<Ship> sector = GetSector(sx + x, sy + y);
                    if (sector != null)
                    {
                        sectorArray[cnt++] = sector;
                    }
                }
            }

            count = cnt;
            return sectorArray;
        }

    }


}
