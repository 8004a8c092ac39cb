/*
 * A float pi and a radians-to-degrees conversion; Pi radians gives 180.
 */
namespace Ice
{
    public static class MathHelper
    {
        public const float Pi = (float)System.Math.PI;

        public static float ToDegrees(float radians)
        {
            return radians * (180f / Pi);
        }
    }
}
