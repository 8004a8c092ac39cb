/*
 * Maps normalized time through a scaled exponential, (e^(k·t) − 1) / (e^k − 1), which runs from 0
 * to 1.
 */
using System;

namespace BlueTween
{
    /// <summary>
    /// Easing function that accelerates using a exponential equation.
    /// </summary>
    public class ExponentialEase : EasingFunctionBase
    {
        public float Exponent;


        const float DBL_EPSILON = 2.220446e-16f;


        public static bool IsZero(float value)
        {
            return Math.Abs(value) < 2.220446049250313e-15;
        }


        protected override float EaseInCore(float normalizedTime)
        {
            var exponent = Exponent;

            // When the exponent is zero, the denominator e^0 − 1 would be zero, so the function
            // falls back to linear.
            if (IsZero(exponent))
                return normalizedTime;

            // For example, exponent 2 at t 0.5 gives (e − 1) / (e² − 1) ≈ 0.269.
            return ((float)Math.Exp(exponent * normalizedTime) - 1) / ((float)Math.Exp(exponent) - 1);
        }
    }
}
