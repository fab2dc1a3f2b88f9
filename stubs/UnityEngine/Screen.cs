// Stand-in for Unity's UnityEngine.Screen: a 1334 x 750 landscape phone screen.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public static class Screen
    {
        public static int width => 1334;
        public static int height => 750;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }
}
