namespace BlueTween
{
    /// <summary>
    /// Easing function that does not modify the movement speed.
    /// </summary>
    public sealed class LinearEase : EasingFunctionBase
    {
        /// <summary>
        /// Gets the only instance of LinearEase. This is a singleton class.
        /// </summary>
        public static LinearEase Instance
        {
            get;
            private set;
        }


        static LinearEase()
        {
            Instance = new LinearEase();
        }


        private LinearEase()
        {
        }


        protected override float EaseInCore(float time)
        {
            return time;
        }
    }
}
