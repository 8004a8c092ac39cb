/*
 * Holds back the commands behind it in the tween's queue until a set time has passed.
 */
using System;

namespace BlueTween
{
    /// <summary>
    /// Waits for the given amount of time.
    /// </summary>
    public class CommandWait : ITweenCommand
    {
        private Tween tween;
        private TimeSpan elapsedTime = TimeSpan.Zero;
        private TimeSpan waitTime;


        public CommandWait(Tween tween, TimeSpan waitTime)
        {
            this.tween = tween;
            this.waitTime = waitTime;
        }


        public void Update(TimeSpan dt)
        {
            elapsedTime += dt;
            // The comparison is strict, so the wait ends only on the first update after elapsed
            // time passes waitTime.
            if (elapsedTime.CompareTo(waitTime) > 0)
                tween.RemoveCommand(this);
        }


        public bool BlocksQueue()
        {
            return true;
        }
    }
}
