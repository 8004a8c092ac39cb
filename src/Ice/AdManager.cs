/*
 * Holds Initialize and per-frame Update entry points with empty bodies.
 */
using UnityEngine;

namespace Ice
{
    public class AdManager
    {

        public void Initialize()
        {

        }

        public void Update(float dt)
        {

        }
    }
}
