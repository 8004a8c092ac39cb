/*
 * Eight fixed, fully opaque Unity colours, each channel written as a 0–255 value and scaled into
 * Unity's 0–1 range by dividing by 255.
 */
using UnityEngine;

namespace Ice
{
    /// <summary>
    /// The XNA named colours the game uses, as Unity colours.
    /// </summary>
    public static class XnaColors
    {
        /// <summary>
        /// The f suffix makes the division float, so Orange's green 165 / 255f is about 0.647,
        /// where integer 165 / 255 would give 0.
        /// </summary>
        public static readonly Color White = new Color(255 / 255f, 255 / 255f, 255 / 255f, 1);
        public static readonly Color WhiteSmoke = new Color(245 / 255f, 245 / 255f, 245 / 255f, 1);
        public static readonly Color YellowGreen = new Color(154 / 255f, 205 / 255f, 50 / 255f, 1);
        public static readonly Color DeepSkyBlue = new Color(0 / 255f, 191 / 255f, 255 / 255f, 1);
        public static readonly Color DarkViolet = new Color(148 / 255f, 0 / 255f, 211 / 255f, 1);
        public static readonly Color Orange = new Color(255 / 255f, 165 / 255f, 0 / 255f, 1);
        public static readonly Color IndianRed = new Color(205 / 255f, 92 / 255f, 92 / 255f, 1);
        public static readonly Color Violet = new Color(238 / 255f, 130 / 255f, 238 / 255f, 1);
    }
}
