using System;
using Obnevio.BatchProcessor.Runtime;
using System.Reflection;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Generates the URL to the support site's registration page populated with the current system's 
    /// Quick Fields version, serial number, application name and file version.
    /// </summary>
    public static class SupportSiteURLGenerator
    {
        /// <summary>
        /// Generates the URL. If the user does not have a current license, no URL will be returned.
        /// </summary>
        /// <returns>URL that is populated with the user's serial number, version, application name and file version if the user has a license; null otherwise.</returns>
        public static string Generate()
        {
            if (QFLicenseManager.HasLicense)
            {
                IApplicationLicense license = QFLicenseManager.License;
                if (license != null)
                {
                    string sn = license.Serial;
                    string ver = license.Version;

                    // The entry assembly's file version is read once and then cached in a static
                    // field for later calls.
                    if (FileVersion == null)
                    {
                        FileVersion = GetFileVersion();
                    }

                    string pcInfo = String.Format("{0} {1}", BPApplication.Instance.AppInfo.ApplicationName, FileVersion);
                    // The values are inserted without URL encoding, so the space in pcInfo and any
                    // special characters in the serial or version go into the query string as-is.
                    return String.Format("{0}sn={1}&ver={2}&pc={3}", urlBase, sn, ver, pcInfo);
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves the file version from the current executing application.
        /// </summary>
        /// <returns>The file version as <see cref="Version"/>.</returns>
        private static Version GetFileVersion()
        {
            // GetEntryAssembly can return null when the code is hosted from unmanaged code, and
            // that would throw here.
            AssemblyFileVersionAttribute[] attributes = (AssemblyFileVersionAttribute[])Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
            if (attributes.Length > 0)
            {
                return new Version(attributes[0].Version);
            }
            else
            {
                // When no file version attribute exists, the version falls back to 0.0.
                return new Version();
            }
        }

        /// <summary>
        /// Contains the base URL for creating the support Url.
        /// </summary>
        private const string urlBase = "https://support.example/reg/register_form.aspx?";

        /// <summary>
        /// Stores the file version from the current executing assembly.
        /// </summary>
        private static Version FileVersion = null;
    }
}
