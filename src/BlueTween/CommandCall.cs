/*
 * Runs a handler once when its turn in the tween's queue comes, then leaves the queue.
 */
using System;

namespace BlueTween
{
    /// <summary>
    /// Calls an action.
    /// </summary>
    public class CommandCall : ITweenCommand
    {
        private Tween tween;
        private Action handler;


        public CommandCall(Tween tween, Action handler)
        {
            this.tween = tween;
            this.handler = handler;
        }


        public void Update(TimeSpan dt)
        {
            if (handler != null)
                handler();
            // Queues the removal, so the Tween removes this command after its update loop.
            tween.RemoveCommand(this);
        }


        /// <summary>
        /// Blocking means later commands in the queue wait until this call has run.
        /// </summary>
        public bool BlocksQueue()
        {
            return true;
        }
    }
}
