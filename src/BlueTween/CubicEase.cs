namespace BlueTween
{
    /// <summary>
    /// Easing function that accelerates using a cubic equation.
    /// </summary>
    public class CubicEase : EasingFunctionBase
    {
        protected override float EaseInCore(float normalizedTime)
        {
            return normalizedTime * normalizedTime * normalizedTime;
        }
    }
}
