using System;
using System.Collections.Generic;

namespace BlueTween
{
    /// <summary>
    /// Represents a time based animation.
    /// </summary>
    public class Tween
    {
        private TweenManager tweenManager;

        private List<ITweenCommand> tweenCommands = new List<ITweenCommand>(5);
        private List<ITweenCommand> commandsToRemove = new List<ITweenCommand>(3);


        internal Tween()
        {

        }


        internal void Initialize(TweenManager tweenManager)
        {
            this.tweenManager = tweenManager;
        }


        internal void RemoveCommand(ITweenCommand command)
        {
            commandsToRemove.Add(command);
        }


        internal void Update(TimeSpan dt)
        {
            bool blocked = false;
            bool first = true;
            foreach (var command in tweenCommands)
            {
                if (command.BlocksQueue())
                    blocked = true;

                if (!blocked || first)
                    command.Update(dt);

                first = false;
            }
            foreach (var command in commandsToRemove)
                tweenCommands.Remove(command);
            commandsToRemove.Clear();

            if (tweenCommands.Count == 0)
                tweenManager.RemoveTween(this);
        }


        /// <summary>
        /// Starts executing the tween set.
        /// </summary>
        public void Start()
        {
            tweenManager.AddTween(this);
        }


        /// <summary>
        /// Stops the execution of the tween set.
        /// </summary>
        public void Stop()
        {
            tweenManager.RemoveTween(this);
        }


        internal void Clear()
        {
            tweenCommands.Clear();
            commandsToRemove.Clear();
        }


        /// <summary>
        /// Interpolates a value from one particular value to another in a defined time interval.
        /// </summary>
        /// <param name="handler">Handler method that receives the current value of the variable.</param>
        /// <param name="startValue">Initial value of the variable.</param>
        /// <param name="finalValue">Final value of the variable.</param>
        /// <param name="durationTime">time for the value to go from the initial value to the final value.</param>
        /// <param name="easingFunction">Easing function used to make the animation smoother.</param>
        public void To(Action<float> handler, float startValue, float finalValue, TimeSpan durationTime, EasingFunctionBase easingFunction)
        {
            ITweenCommand command = new CommandMove(this, handler, startValue, finalValue, durationTime, easingFunction);
            tweenCommands.Add(command);
        }


        /// <summary>
        /// Calls a handler method.
        /// </summary>
        /// <param name="eventHandler">Handler method to call.</param>
        public void Call(Action eventHandler)
        {
            ITweenCommand command = new CommandCall(this, eventHandler);
            tweenCommands.Add(command);
        }


        /// <summary>
        /// Calls a handler method caller periodically.
        /// </summary>
        /// <param name="eventHandler">Handler method to call.</param>
        /// <param name="interval">Time interval to control the periodicity.</param>
        public void CallPeriodically(Action eventHandler, TimeSpan interval)
        {
            ITweenCommand command = new CommandCallPeriodically(this, eventHandler, interval);
            tweenCommands.Add(command);
        }


        /// <summary>
        /// Waits for a particular amount of time.
        /// </summary>
        /// <param name="time">Time to wait.</param>
        public void Wait(TimeSpan time)
        {
            ITweenCommand command = new CommandWait(this, time);
            tweenCommands.Add(command);
        }
    }
}
