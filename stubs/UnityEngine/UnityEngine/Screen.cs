// Stand-in for UnityEngine.Screen (Unity engine), for running the game without Unity. The example
// sets the size; 1280 x 720 at 96 dpi otherwise.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 96f;
    }
}
