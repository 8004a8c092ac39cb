// Stand-in for UnityEngine.Application and UnityEngine.RuntimePlatform (Unity engine), for running
// the game without Unity.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string dataPath;

        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        // The example sets it; the setter creates the folder and makes PlayerPrefs read it anew.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in");
                return dataPath;
            }
            set
            {
                Directory.CreateDirectory(value);
                dataPath = value;
                PlayerPrefs.Forget();
            }
        }

        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }

        public static void Quit() { EngineLoop.QuitRequested = true; }
    }

    // Unity's numbering.
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        LinuxPlayer = 13
    }
}
