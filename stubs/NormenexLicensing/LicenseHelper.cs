// Stand-in for the NormenexLicensing library: feature keys (CRC-32), MD5 text, the hardware
// fingerprint and the mapping of network failures to error codes.
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace NormenexLicensing
{
    public static class LicenseHelper
    {
        /// <summary>CRC-32 (IEEE) of the UTF-8 bytes of the text; the program sends it as hex in GF.</summary>
        public static uint GetCRC32Value(string text)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(text))
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        /// <summary>MD5 of the UTF-8 bytes of the text, as 32 upper-case hex digits.</summary>
        public static string GenerateMD5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("X2")));
            }
        }
    }

    /// <summary>Hardware fingerprint: MD5 of the machine name and the network adapters' addresses.</summary>
    public static class HWFP
    {
        public static string GetHWFP()
        {
            string macs = "";
            try
            {
                macs = string.Join(",", NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(n => n.GetPhysicalAddress().ToString())
                    .Where(a => a.Length > 0)
                    .OrderBy(a => a));
            }
            catch (NetworkInformationException)
            {
            }
            return LicenseHelper.GenerateMD5(Environment.MachineName + "|" + macs);
        }
    }

    public static class WebErrorConverter
    {
        public static ErrorCode GetErrorCodeFromException(Exception e)
        {
            WebException we = e as WebException ?? e.InnerException as WebException;
            if (we != null && we.Status == WebExceptionStatus.ProtocolError
                && we.Response is HttpWebResponse && ((HttpWebResponse)we.Response).StatusCode == HttpStatusCode.NotFound)
                return ErrorCode.CANT_DOWNLOAD_LICENSE;
            return ErrorCode.FAILED_TO_COMMUNICATE_WITH_LICENSE_SERVER;
        }

        public static string GetPublicErrorStringFromException(Exception e)
        {
            WebException we = e as WebException ?? e.InnerException as WebException;
            if (we != null)
                return string.Format("The license server could not be reached ({0}).", we.Status);
            return string.Format("The license server could not be reached ({0}).", e.GetType().Name);
        }
    }
}
