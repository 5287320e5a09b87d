/*
 * Holds compile-time constants read by the entry point: the license module id for its attribute,
 * the Sentry DSN, and the project, source and release labels that tag each log event.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/23";
        public const string ElkUrl = "https://logs.example";
        public const string ReleaseVersion = "0.32.2";
        public const string ReleaseType = "official";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";
        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
