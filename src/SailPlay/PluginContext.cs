/*
 * Keeps the release type that Initialize stores for static reading.
 */
namespace Plugin.SailPlay
{
    public static class PluginContext
    {
        public static string ReleaseType { get; private set; }

        public static void Initialize(string releaseType) => ReleaseType = releaseType;
    }
}
