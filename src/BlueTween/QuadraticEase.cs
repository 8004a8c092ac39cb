namespace BlueTween
{
    /// <summary>
    /// Easing function that accelerates using a quadratic equation.
    /// </summary>
    public class QuadraticEase : EasingFunctionBase
    {
        /// <summary>
        /// Gets the only instance of QuadraticEase. This is a singleton class.
        /// </summary>
        public static QuadraticEase Instance
        {
            get;
            private set;
        }


        static QuadraticEase()
        {
            Instance = new QuadraticEase();
        }


        private QuadraticEase()
        {
        }


        protected override float EaseInCore(float normalizedTime)
        {
            return normalizedTime * normalizedTime;
        }
    }
}
