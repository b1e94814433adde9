// Stand-in for UnityEngine.Screen (Unity engine): a fixed portrait phone screen; stub-only setters for the host.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }
}
