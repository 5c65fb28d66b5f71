using Obnevio.MelriZa;
using Obnevio.OfficeAppsAPI.Models;
using Obnevio.OfficeAppsAPI.Utils;

namespace Obnevio.OfficeAppsAPI
{
    /// <summary>
    /// Hands the WOPI handlers of Obnevio.MelriZa what they need from this application: the
    /// reader of its access tokens and the office server settings.
    /// </summary>
    public static class WopiHandlerConfig
    {
        public static void RegisterWopiHandlers(ConfigurationData config)
        {
            WopiHostHelper.RegisterAccessTokenHandler(new WopiAccessTokenHandler());
            UpdateWopiDiscoverySettings(config);
        }

        /// <summary>
        /// Applied at start and whenever the Configure page saves a new configuration.
        /// </summary>
        public static void UpdateWopiDiscoverySettings(ConfigurationData config)
        {
            WopiDiscovery.ByPassRequestVerification = config.ByPassRequestVerification;
            WopiDiscovery.WopiClientInternal = config.WopiClientInternal;
            WopiDiscovery.WopiClientUrl = config.WopiClientUrl;
        }

        /// <summary>
        /// Reads the tokens that WOPIAccessTokenUtils issues.
        /// </summary>
        private class WopiAccessTokenHandler : IWopiHost
        {
            public bool TryGetOrphanFileInfo(string accessToken, out OrphanFileInfo orphanFileInfo)
            {
                return WOPIAccessTokenUtils.Validate(accessToken, out orphanFileInfo);
            }

            public bool TryGetRepositoryInfo(string accessToken, out string repositoryAccessToken, out RepositoryInfo repositoryInfo)
            {
                return WOPIAccessTokenUtils.Validate(accessToken, out repositoryAccessToken, out repositoryInfo);
            }
        }
    }
}
