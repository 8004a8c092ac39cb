using System;

namespace BlueTween
{
    /// <summary>
    /// Easing function that accelerates using a circular equation.
    /// </summary>
    public class CircleEase : EasingFunctionBase
    {
        protected override float EaseInCore(float normalizedTime)
        {
            normalizedTime = Math.Max(0, Math.Min(1, normalizedTime));
            return 1 - (float)Math.Sqrt(1 - normalizedTime * normalizedTime);
        }
    }
}
