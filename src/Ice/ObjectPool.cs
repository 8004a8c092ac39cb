/*
 * Keeps released reference objects on a stack for reuse. GetOrDefault pops the most recently put
 * object, or returns null when the stack is empty. Put neither checks for duplicates nor resets
 * the object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ice
{
    public class ObjectPool<T>
        where T : class
    {
        private Stack<T> pool;

        public ObjectPool() : this(10)
        {
        }

        public ObjectPool(int capacity)
        {
            pool = new Stack<T>(capacity);
        }

        public T GetOrDefault()
        {
            if (pool.Count > 0)
            {
                return pool.Pop();
            }
            return default(T);
        }

        public void Put(T val)
        {
            pool.Push(val);
        }
    }
}
