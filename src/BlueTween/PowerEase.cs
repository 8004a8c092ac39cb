using System;

namespace BlueTween
{
    /// <summary>
    /// Easing function that accelerates using a power function.
    /// </summary>
    public class PowerEase : EasingFunctionBase
    {
        public float Power;


        protected override float EaseInCore(float normalizedTime)
        {
            var power = Math.Max(0, Power);
            return (float)Math.Pow(normalizedTime, power);
        }
    }
}
