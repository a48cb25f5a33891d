using ClientServerCommon;

namespace ZenreVex.Common.Providers
{
    /// <summary>
    /// The outside links the licence server gives with its version answer.
    /// </summary>
    public static class ExternalUrlProvider
    {
        public static string UpdateUrl;

        public static void ReadLinksFromVersionInfo(VersionInfoAnswer versionInfo)
        {
            UpdateUrl = versionInfo.UpdateUrl;
        }
    }
}
