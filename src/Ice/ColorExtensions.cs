/*
 * Adds a Color extension that scales alpha. For example, 0.8 scaled by 0.5 gives 0.4.
 */
using UnityEngine;

namespace Ice
{
    public static class ColorExtensions
    {
        public static Color MultiplyAlpha(this Color color, float alpha)
        {
            color.a *= alpha;
            return color;
        }
    }
}
