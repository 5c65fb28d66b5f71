/*
 * Reads five app settings once, in the static constructor, into read-only static fields.
 */
using System.Configuration;

namespace Obnevio.OfficeAppsAPI.Utils
{
    public class WebConfigHelper
    {
        public static readonly string WopiClientUrl;
        public static readonly bool WopiClientInternal;
        public static readonly bool ByPassRequestVerification;
        public static readonly bool IsCloud;
        public static readonly string ApplicationMode;

        static WebConfigHelper()
        {
            // String settings stay null when their key is absent.
            WopiClientUrl = ConfigurationManager.AppSettings["WopiClientUrl"];
            // A missing key or a value bool.TryParse rejects, such as "yes", yields false; "TRUE"
            // is accepted because the parse ignores case.
            WopiClientInternal = bool.TryParse(ConfigurationManager.AppSettings["WopiClientInternal"], out bool wopiClientInternal) ? wopiClientInternal : false;
            ByPassRequestVerification = bool.TryParse(ConfigurationManager.AppSettings["ByPassRequestVerification"], out bool byPassRequestVerification) ? byPassRequestVerification : false;
            IsCloud = bool.TryParse(ConfigurationManager.AppSettings["IsCloud"], out bool isCloud) ? isCloud : false;
            ApplicationMode = ConfigurationManager.AppSettings["ApplicationMode"];
        }
    }
}
