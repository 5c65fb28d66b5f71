/*
 * Looks up a file extension's MIME type in the Content Type value under HKEY_CLASSES_ROOT, with
 * fixed answers for empty input and .msg.
 */
using Microsoft.Win32;
using System;

namespace Obnevio.OfficePlugin.Connector
{
    /// <summary>
    /// Helper class for mime type
    /// </summary>
    public static class MimeTypeHelper
    {
        private const string UNKNOWN_MIME_TYPE = "application/unknown";
        private const string OUTLOOK_MIME_TYPE = "application/msoutlook";

        /// <summary>
        /// Get MIME type from registry by file extension
        /// </summary>
        public static string GetMimeType(string strExt)
        {
            string retValue = UNKNOWN_MIME_TYPE;

            if (String.IsNullOrEmpty(strExt))
                return retValue;

            // Accepts both forms, so "pdf" and ".pdf" open the same key.
            if (strExt[0] != '.')
                strExt = "." + strExt;

            // The comparison ignores case, so ".MSG" also returns the Outlook type without a
            // registry read.
            if (String.Compare(".msg", strExt, true) == 0)
                return OUTLOOK_MIME_TYPE;
			
            using (RegistryKey hkey = Registry.ClassesRoot.OpenSubKey(strExt, false))
            {
                // A missing key or value leaves the unknown type.
                if (hkey != null && hkey.GetValue("Content Type") != null)
                {
                    retValue = hkey.GetValue("Content Type").ToString();
                }
            }
            
            return retValue;
        }
    }
}
