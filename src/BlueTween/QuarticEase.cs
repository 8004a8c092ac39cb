namespace BlueTween
{
    /// <summary>
    /// Easing function that accelerates using a quartic equation.
    /// </summary>
    public class QuarticEase : EasingFunctionBase
    {
        /// <summary>
        /// Gets the only instance of QuarticEase. This is a singleton class.
        /// </summary>
        public static QuarticEase Instance
        {
            get;
            private set;
        }


        static QuarticEase()
        {
            Instance = new QuarticEase();
        }


        private QuarticEase()
        {
        }


        protected override float EaseInCore(float normalizedTime)
        {
            return normalizedTime * normalizedTime * normalizedTime * normalizedTime;
        }
    }
}
