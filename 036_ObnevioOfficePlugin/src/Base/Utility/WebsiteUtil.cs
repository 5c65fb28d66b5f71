// Opens one of the add-ins' web sites in the browser. The address of each site is a plug-in profile
// option named after the site (e.g. "OnlineDocumentation"); a site with no address set is not opened.
using System.Diagnostics;
using Obnevio.OfficePlugin.Connector;

namespace Obnevio.OfficePlugin.Base.Utility
{
    public static class WebsiteUtil
    {
        public static void GotoWebSite(OPWebsites site)
        {
            string url = RegistryUtil.GetOfficePluginProfileOptionsValue(site.ToString());
            if (string.IsNullOrEmpty(url))
            {
                EventLogger.LogWarning("No address is set for the web site " + site + ".");
                return;
            }

            Process.Start(url);
        }
    }
}
