using System;

namespace BlueTween
{
    /// <summary>
    /// Easing function that accelerates using a sinusoidal equation.
    /// </summary>
    public sealed class SineEase : EasingFunctionBase
    {
        /// <summary>
        /// Gets the only instance of SineEase. This is a singleton class.
        /// </summary>
        public static SineEase Instance
        {
            get;
            private set;
        }


        static SineEase()
        {
            Instance = new SineEase();
        }


        private SineEase()
        {
        }


        protected override float EaseInCore(float normalizedTime)
        {
            return 1 - (float)Math.Sin(Math.PI / 2 * (1 - normalizedTime));
        }
    }
}
