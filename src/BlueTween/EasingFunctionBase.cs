namespace BlueTween
{
    /// <summary>
    /// Represents the base class of an easing function.
    /// </summary>
    public abstract class EasingFunctionBase
    {
        /// <summary>
        /// Determines in which part of the movement the easing function is applied.
        /// </summary>
        public EasingMode EasingMode;


        /// <summary>
        /// Computes the easing value at the beginning of the movement.
        /// </summary>
        /// <param name="normalizedTime">Current time normalized between 0 and 1.</param>
        /// <returns>Returns a value by which a definition will be multiplied.</returns>
        protected abstract float EaseInCore(float normalizedTime);


        /// <summary>
        /// Computes the easing value at an particular time of the movement.
        /// </summary>
        /// <param name="normalizedTime">Current time normalized between 0 and 1.</param>
        /// <returns>Returns a value by which a definition will be multiplied.</returns>
        public float Ease(float normalizedTime)
        {
            switch (EasingMode)
            {
                case EasingMode.EaseIn:
                    return EaseInCore(normalizedTime);

                case EasingMode.EaseOut:
                    return 1.0f - EaseInCore(1 - normalizedTime);

                case EasingMode.EaseInOut:
                default:
                    return (normalizedTime < 0.5) ? (EaseInCore(normalizedTime * 2) * 0.5f) :
                        ((1 - EaseInCore((1 - normalizedTime) * 2)) * 0.5f + 0.5f);
            }
        }
    }
}
