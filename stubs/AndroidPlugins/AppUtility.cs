// Stand-in for the game's Android plugin com.QualeZa.tools.AppUtility (Java, in the APK): only what the game asks of it
// that a device answers for sure, the renderer's name.
namespace com.QualeZa.tools
{
    public static class AppUtility
    {
        public static string GetRendererName()
        {
            return UnityEngine.SystemInfo.graphicsDeviceName;
        }
    }
}
