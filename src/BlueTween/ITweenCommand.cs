using System;

namespace BlueTween
{
    /// <summary>
    /// One step of a tween's queue.
    /// </summary>
    public interface ITweenCommand
    {
        void Update(TimeSpan dt);

        /// <summary>
        /// True if this command runs only at the head of the queue and holds back the commands after it.
        /// </summary>
        bool BlocksQueue();
    }
}
