using System;
using System.Collections.Generic;

namespace BlueTween
{
    /// <summary>
    /// Creates and manages tween objects.
    /// </summary>
    public sealed class TweenManager
    {
        private List<Tween> tweens = new List<Tween>(100);
        private List<Tween> tweensToRemove = new List<Tween>(100);
        

        public TweenManager()
        {
        }


        /// <summary>
        /// Updates time elapsed on the clocks of each tween object.
        /// </summary>
        /// <param name="dt">Amount of time elapsed.</param>
        public void Update(float dt)
        {
            Update(TimeSpan.FromSeconds(dt));
        }


        /// <summary>
        /// Updates time elapsed on the clocks of each tween object.
        /// </summary>
        /// <param name="dt">Amount of time elapsed.</param>
        public void Update(TimeSpan dt)
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                var tween = tweens[i];
                tween.Update(dt);
            }

            foreach (var tween in tweensToRemove)
            {
                tweens.Remove(tween);
                tween.Clear();
            }
            tweensToRemove.Clear();
        }


        /// <summary>
        /// Creates a new tween object.
        /// </summary>
        /// <returns>Returns the created tween object.</returns>
        public Tween CreateTween()
        {
            Tween tween = new Tween();
            tween.Initialize(this);
            return tween;
        }


        /// <summary>
        /// Removes a tween object from the list of active tween objects.
        /// </summary>
        /// <param name="tween">Tween object to remove.</param>
        internal void RemoveTween(Tween tween)
        {
            tweensToRemove.Add(tween);
        }


        /// <summary>
        /// Adds a tween object to the list of active tween objects.
        /// </summary>
        /// <param name="tween">Tween object to add.</param>
        internal void AddTween(Tween tween)
        {
            tweens.Add(tween);
        }
    }
}
