/*
 * Value type naming a square of sectors around (X, Y) and visiting every ship in it through
 * Manager.
 */
using System;

namespace Ice
{
	public struct SectorRange
	{
		public SectorManager Manager;

		public int X;
		public int Y;
		public int Radius;

		/// <summary>
		/// Covers (2 * Radius + 1)² cells; for example, Radius 1 visits the 3×3 from X-1 to X+1.
		/// Null sectors are skipped, and a negative Radius visits none.
		/// </summary>
		public void EnumerateSectors(Action<Ship> callback)
		{
			int xStart = -Radius;
			int yStart = -Radius;
			int xEnd = +Radius;
			int yEnd = +Radius;

			for (int iX = xStart; iX <= xEnd; iX++)
			{
				for (int iY = yStart; iY <= yEnd; iY++)
				{
					FastList<Ship> sector = Manager.GetSector(X + iX, Y + iY);

					if (sector != null)
					{
						for (int i = 0; i < sector.End; i++)
						{
							callback(sector.SafeGet(i));
						}
					}
				}
			}
		}
	}
}
