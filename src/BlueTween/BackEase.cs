using System;

namespace BlueTween
{
    /// <summary>
    /// Easing function that retracts the motion of an object before it begins to animate along the path.
    /// </summary>
    public class BackEase : EasingFunctionBase
    {
        public float Amplitude;


        protected override float EaseInCore(float normalizedTime)
        {
            var amplitude = Math.Max(0, Amplitude);
            return (float)Math.Pow(normalizedTime, 3) - normalizedTime * amplitude * (float)Math.Sin(Math.PI * normalizedTime);
        }
    }
}
