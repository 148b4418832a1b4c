// Stand-in for Awesome.Iiko.ViewSession, its maker's library that shows the plugin's views inside iikoFront.
// The views' host isn't rebuilt and this plugin has no view to show, so the session only opens and shuts.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize() { }

        public static void Shutdown() { }
    }
}
