// Stand-in for UnityEngine.Advertisements.Advertisement (Unity Ads), for running the game without
// Unity. Always ready; Show prints one line and is over at once.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isShowing
        {
            get { return false; }
        }

        public static bool IsReady()
        {
            return true;
        }

        public static void Show()
        {
            Console.WriteLine("UnityAds show");
        }
    }
}
