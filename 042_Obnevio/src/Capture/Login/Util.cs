/*
 * Holds static helpers for the login flow: conversions between plain strings and SecureString, and
 * registry lookups for an LFDS endpoint URL and a cloud ACS host. Both registry readers check the
 * current-user hive first and fall back to the local-machine hive when the value is missing or
 * empty. Any exception while reading the registry is discarded, so callers get the fallback result
 * instead of an error.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32;

namespace Obnevio.Capture.Login
{
    public static class Util
    {
        private const string cloudDomainKeyName = @"SOFTWARE\Obnevio\Client8\Profile\Settings";
        private const string cloudDomainValueName = "CloudDomain";
        private const string lfdsUrlKeyNameFormat = @"SOFTWARE\Obnevio\Client8\Profile\{0}Settings";
        private const string lfdsValueName = "LFDSSTSUrl";
        private const string AcsHostProduction = "acs.obnevio.com";

        /// <summary>
        /// Returns an empty string for null. Otherwise the secret is copied into an unmanaged BSTR,
        /// read back as a managed string, and the BSTR is freed in finally even if the read throws.
        /// </summary>
        public static string ConvertSecureStringToString(SecureString value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            IntPtr ptr = Marshal.SecureStringToBSTR(value);

            try
            {
                return Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.FreeBSTR(ptr);
            }
        }

        /// <summary>
        /// Empty input gives an empty SecureString. The result is made read-only before it is
        /// returned, so callers cannot append to or clear it.
        /// </summary>
        public static SecureString ConvertStringToSecureString(string s)
        {
            if (s == null)
            {
                throw new ArgumentNullException();
            }

            var secureStr = new SecureString();

            foreach (char c in s)
            {
                secureStr.AppendChar(c);
            }

            secureStr.MakeReadOnly();

            return secureStr;
        }

        /// <summary>
        /// The repository name is inserted just before "Settings" in the key path, so repoName
        /// "Main" reads the key ending in Profile\MainSettings. The result is null when neither
        /// hive has the key or the value is not a string.
        /// </summary>
        public static string GetLfdsInfo(string repoName)
        {
            string lfdsEndpoint = null;
            string keyPath = string.Format(lfdsUrlKeyNameFormat, repoName);

            try
            {
                var key = Registry.CurrentUser.OpenSubKey(keyPath);
                if (key != null)
                {
                    lfdsEndpoint = key.GetValue(lfdsValueName) as String;
                    key.Close();
                }

                // The local-machine key is tried only when the current-user lookup left nothing,
                // so a per-user setting overrides the machine-wide one.
                if (string.IsNullOrEmpty(lfdsEndpoint))
                {
                    key = Registry.LocalMachine.OpenSubKey(keyPath);
                    if (key != null)
                    {
                        lfdsEndpoint = key.GetValue(lfdsValueName) as String;
                        key.Close();
                    }
                }
            }
            catch { }

            return lfdsEndpoint;
        }

        private static bool IsProduction(string server)
        {
            if (string.IsNullOrEmpty(server))
            {
                return false;
            }

            return server.StartsWith(@"webaccess.obnevio.", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Uses the same current-user-then-local-machine lookup as GetLfdsInfo, but it never
        /// returns null.
        /// </summary>
        public static string GetCloudDomain()
        {
            string cloudDomain = null;

            try
            {
                var key = Registry.CurrentUser.OpenSubKey(cloudDomainKeyName);

                if (key != null)
                {
                    cloudDomain = key.GetValue(cloudDomainValueName) as string;
                    key.Close();
                }

                if (string.IsNullOrEmpty(cloudDomain))
                {
                    key = Registry.LocalMachine.OpenSubKey(cloudDomainKeyName);

                    if (key != null)
                    {
                        cloudDomain = key.GetValue(cloudDomainValueName) as string;
                        key.Close();
                    }
                }
            }
            catch
            {
            }

            // With no configured domain the built-in production host is returned. A domain such as
            // "example.net" becomes "acs.example.net".
            if (string.IsNullOrEmpty(cloudDomain))
            {
                return AcsHostProduction;
            }
            else
            {
                return $"acs.{cloudDomain}";
            }
        }
    }
}
