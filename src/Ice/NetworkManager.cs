/*
 * Declares an empty class whose constructor does nothing.
 */
using Ice;
using UnityEngine;

namespace Ice
{
    public class NetworkManager
    {
        public NetworkManager()
        {
        }
    }
}
