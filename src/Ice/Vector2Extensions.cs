/*
 * Vector helpers, mainly angles measured from +y with Atan2(-x, y). AngleSlow, AngleDeg and
 * AngleRad compute this directly. AnglePrecomputed reads a 201×201 table, filled by the static
 * constructor, for components rounded to hundredths between -1 and 1.
 */
using System;
using UnityEngine;

namespace Ice
{
	public static class Vector2Extensions
	{
		public static float Index(this Vector2 v, int i)
		{
			switch(i)
			{
			case 0 : return v.x;
			case 1 : return v.y;
			default : throw new IndexOutOfRangeException();
			}
		}

		public static Vector2 Part(this Vector2 v, float x, float y)
		{
			return new Vector2(v.x*x, v.y*y);
		}

		/// <summary>
		/// (0,1) gives 0 and (-1,0) gives π/2, so angles grow counter-clockwise from +y.
		/// </summary>
		public static float AngleSlow(this Vector2 vec)
		{
			return Mathf.Atan2(-vec.x, vec.y);
		}

		static float[,] precomputedAnglesRad = new float[201,201];
		static Vector2Extensions()
		{
			for(int y = -100; y <= 100; ++y)
				for(int x =- 100; x <= 100; ++x)
				{
					Vector2 vec = new Vector2();
					vec.x = x;
					vec.y = y;
					vec.Normalize();
					float angle = vec.AngleSlow();
					precomputedAnglesRad[x+100, y+100] = angle;
				}
		}

		private static int ClampIntToTab(int val)
		{
			if(val < 0) return 0;
			if(val > 200) return 200;
			return val;
		}

		/// <summary>
		/// (0.707, 0.707) maps to cell (171, 171); components beyond ±1 clamp to the table edge and
		/// share its cells.
		/// </summary>
		public static float AnglePrecomputed(this Vector2 vec)
		{
			int x = Mathf.RoundToInt(vec.x*100)+100;
			int y = Mathf.RoundToInt(vec.y*100)+100;

			x = ClampIntToTab(x);
			y = ClampIntToTab(y);

			return precomputedAnglesRad[x,y];
		}

		public static float AngleDeg(this Vector2 vec)
		{
			return Mathf.Atan2(-vec.x, vec.y) * Mathf.Rad2Deg;
		}

		public static float AngleRad(this Vector2 vec)
		{
			return Mathf.Atan2(-vec.x, vec.y);
		}
	}
}
