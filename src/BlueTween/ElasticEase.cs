using System;

namespace BlueTween
{
    /// <summary>
    /// Easing function that makes the object to go back and forth over the path to the destination, shooting past and coming back repeatedly.
    /// </summary>
    public class ElasticEase : EasingFunctionBase
    {
        public int Oscillations;
        public float Springiness;


        const float DBL_EPSILON = 2.220446e-16f;


        public static bool IsZero(float value)
        {
            return Math.Abs(value) < 2.220446049250313e-15;
        }


        protected override float EaseInCore(float normalizedTime)
        {
            var oscillations = (float)Math.Max(0, (double)Oscillations);
            var springiness = Math.Max(0, Springiness);

            float expo;
            if (IsZero(springiness))
                expo = normalizedTime;
            else
                expo = (float)(Math.Exp(springiness * normalizedTime) - 1) / (float)(Math.Exp(springiness) - 1);

            return expo * (float)Math.Sin((2.0 * Math.PI * oscillations + Math.PI * 0.5f) * normalizedTime);
        }
    }
}
