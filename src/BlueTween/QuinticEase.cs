namespace BlueTween
{
    /// <summary>
    /// Easing function that accelerates using a quintic equation.
    /// </summary>
    public class QuinticEase : EasingFunctionBase
    {
        /// <summary>
        /// Gets the only instance of QuinticEase. This is a singleton class.
        /// </summary>
        public static QuinticEase Instance
        {
            get;
            private set;
        }


        static QuinticEase()
        {
            Instance = new QuinticEase();
        }


        private QuinticEase()
        {
        }


        protected override float EaseInCore(float normalizedTime)
        {
            return normalizedTime * normalizedTime * normalizedTime * normalizedTime * normalizedTime;
        }
    }
}
