/*
 * Moves a float from a start value to a final value over a set duration and passes each step to a
 * handler. The shape of the motion comes from an easing function. Because it does not block, Tween
 * updates it only when no blocking command comes before it.
 */
using System;

namespace BlueTween
{
    /// <summary>
    /// Moves a value to a final value over a given duration.
    /// </summary>
    public class CommandMove : ITweenCommand
    {
        private Tween tween;
        private float finalValue;
        private float startValue;
        private float differenceValue;
        private TimeSpan durationTime;
        private TimeSpan elapsedTime;
        private EasingFunctionBase easingFunction;
        private Action<float> handler;


        public CommandMove(Tween tween, Action<float> handler, float startValue, float finalValue, TimeSpan durationTime, EasingFunctionBase easingFunction)
        {
            this.tween = tween;
            this.finalValue = finalValue;
            this.startValue = startValue;
            this.differenceValue = finalValue - startValue;
            this.durationTime = durationTime;
            this.handler = handler;
            this.easingFunction = easingFunction;
        }


        public void Update(TimeSpan dt)
        {
            elapsedTime += dt;
            // For example, start 10, final 20, duration 2 s and 0.5 s elapsed give progress 0.25.
            // With LinearEase this yields 12.5.
            var progress = elapsedTime.TotalMilliseconds / durationTime.TotalMilliseconds;

            if (progress < 0)
                progress = 0;
            // The clamp keeps the easing input between 0 and 1, even once elapsed time passes the
            // duration.
            if (progress > 1)
                progress = 1;

            var easeFactor = easingFunction.Ease((float)progress);
            var currentValue = startValue + easeFactor * differenceValue;
            handler(currentValue);

            // Removal needs elapsed time strictly past the duration. A frame that lands exactly on
            // the duration therefore reports the eased end value, and the next frame reports it
            // again.
            if (elapsedTime.CompareTo(durationTime) > 0)
                tween.RemoveCommand(this);
        }


        public bool BlocksQueue()
        {
            return false;
        }
    }
}
