namespace Ice
{
    public struct MoveTargetSubscriber
    {
        /// <summary>
        /// Squared distance from the ship to the move target.
        /// </summary>
        public float Distance;
        public Ship Ship;
    }
}
