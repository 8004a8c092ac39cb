/*
 * Returns a modulo that is never negative for positive b, e.g. Mod(-3, 5) gives (15 - 3) % 5 = 2.
 */
using System;
using UnityEngine;

namespace Ice
{
    public static class MyMathHelper
    {
        public static int Mod(int a, int b)
        {
            return (Math.Abs(a*b) + a) % b;
        }
    }
}
