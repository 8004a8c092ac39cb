/*
 * A read-only value for one touch in one frame: id, state and screen position.
 * TouchPanelState.GetState makes one from each tracked touch, and TouchCollection returns them by
 * index.
 */
using UnityEngine;

namespace Ice
{
    /// <summary>
    /// One touch point in one frame.
    /// </summary>
    public struct TouchLocation
    {
        private int id;
        private TouchLocationState state;
        private Vector2 position;

        public TouchLocation(int id, TouchLocationState state, Vector2 position)
        {
            this.id = id;
            this.state = state;
            this.position = position;
        }

        public int Id
        {
            get { return id; }
        }

        public TouchLocationState State
        {
            get { return state; }
        }

        public Vector2 Position
        {
            get { return position; }
        }
    }
}
