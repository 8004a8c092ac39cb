/*
 * Calls a handler over and over without blocking the queue, and never removes itself.
 */
using System;

namespace BlueTween
{
    /// <summary>
    /// Calls an action periodically.
    /// </summary>
    public class CommandCallPeriodically : ITweenCommand
    {
        private Tween tween;
        private Action handler;
        private TimeSpan interval;
        private TimeSpan elapsedTime;


        public CommandCallPeriodically(Tween tween, Action handler, TimeSpan interval)
        {
            this.tween = tween;
            this.handler = handler;
            this.interval = interval;
        }


        public void Update(TimeSpan dt)
        {
			elapsedTime += dt;
			// Resetting to zero drops any overshoot. With a 100 ms interval and 60 ms frames, the
			// handler fires at 120 ms, then at 240 ms.
			if (elapsedTime > interval)
			{
			    elapsedTime = TimeSpan.Zero;
			    handler();
			}
        }


        public bool BlocksQueue()
        {
            return false;
        }
    }
}
