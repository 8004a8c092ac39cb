/*
 * Wraps System.Random with one generator per managed thread, stored in a dictionary keyed by
 * thread ID. It adds float, range, sign and Vector2 helpers on top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ice
{
    public class Random
    {
        System.Collections.Generic.Dictionary<int, System.Random> randomDictionary = new Dictionary<int, System.Random>();

        System.Random random
        {
            get
            {
                System.Random r = null;
                // Looks up this thread's generator first. Only when none exists is a new one made
                // and stored under the lock.
                randomDictionary.TryGetValue(System.Threading.Thread.CurrentThread.ManagedThreadId, out r);
                if (r != null)
                    return r;
                
                r = new System.Random();
                lock (randomDictionary)
                {
                    randomDictionary[System.Threading.Thread.CurrentThread.ManagedThreadId] = r;
                }
                return r;
            }
        }
        
        public float NextFloat()
        {
            return (float)(random.NextDouble());
        }

        public float NextFloat(float max)
        {
            return (float)(random.NextDouble()) * max;
        }

        public float NextFloat(float min, float max)
        {
            // Scales a 0-to-1 draw into [min, max); e.g. min 2, max 6 and a draw of 0.5 give 4.
            return NextFloat() * (max - min) + min;
        }

        public Vector2 NextVector2()
        {
            // Each component lies in [-1, 1) before normalizing, so the result is a unit-length
            // direction.
            Vector2 v = new Vector2(NextFloat() * 2 - 1, NextFloat() * 2 - 1);
            v.Normalize();
            return v;
        }

        public Vector2 NextVector2(Vector2 max)
        {
            return new Vector2(NextFloat(max.x), NextFloat(max.y));
        }

        public Vector2 NextVector2(Vector2 min, Vector2 max)
        {
            return new Vector2(NextFloat(min.x, max.x), NextFloat(min.y, max.y));
        }

        public int Next()
        {
            return random.Next();
        }

        /// <summary>
        /// As with System.Random, max is exclusive here and in the two-argument overload.
        /// </summary>
        public int Next(int max)
        {
            return random.Next(max);
        }

        public int Next(int min, int max)
        {
            return random.Next(min, max);
        }

        public int NextSign()
        {
            // Odd values give 1 and even values give -1.
            return Next() % 2 != 0 ? 1 : -1;
        }
    }
}
