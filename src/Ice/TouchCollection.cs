namespace Ice
{
    /// <summary>
    /// The touch points of one frame, as returned by TouchPanelState.GetState.
    /// </summary>
    public struct TouchCollection
    {
        private TouchLocation[] locations;

        public TouchCollection(TouchLocation[] locations)
        {
            this.locations = locations;
        }

        public int Count
        {
            get { return locations == null ? 0 : locations.Length; }
        }

        public TouchLocation this[int index]
        {
            get { return locations[index]; }
        }
    }
}
