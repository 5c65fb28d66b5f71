/*
 * Turns WinHTTP error codes and TLS/SSL security status flags into .NET exceptions. HttpException
 * is the exception type itself, with the usual constructor set, including the protected
 * serialization constructor that goes with its [Serializable] attribute. GetWin32Exception asks
 * LookupWinHttpError for a description and builds a Win32Exception with it, or with the code alone
 * when the lookup comes back empty. TestSSLStatus reads a bit-flag status, picks one message by a
 * fixed priority and throws an HttpException that wraps a Win32Exception for code 12175.
 */
namespace Obnevio.HttpClient
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// The exception that is thrown when there is a Hypertext Transfer protocol (HTTP) error.
    /// </summary>
    [Serializable]
    public class HttpException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HttpException() : base() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public HttpException(String message) : base(message) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public HttpException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected HttpException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Returns the exception object instead of throwing it, so the caller decides whether to
        /// throw it directly or wrap it.
        /// </summary>
        internal static System.ComponentModel.Win32Exception GetWin32Exception(int win32error)
        {
            string errorDescription = LookupWinHttpError(win32error);

            // An empty string is how LookupWinHttpError signals a code outside its table. For
            // example, 12002 yields the timeout text and takes this branch, while 5 yields "" and
            // takes the else branch.
            if (errorDescription.Length > 0)
            {
                return new System.ComponentModel.Win32Exception(win32error, errorDescription);
            }
            else
            {
                // With no custom message, Win32Exception(int) supplies its own system message for
                // the code.
                return new System.ComponentModel.Win32Exception(win32error);
            }
        }

        /// <summary>
        /// Maps a fixed set of codes to descriptions. It never returns null, so callers can test
        /// Length without a null check.
        /// </summary>
        internal static String LookupWinHttpError(int win32error)
        {
            string result;
            switch (win32error)
            {
                case 8:
                    result = "Not enough memory was available to complete the requested operation.";
                    break;

                case 12002:
                    result = "An HTTP operation has timed out.";
                    break;

                case 12004:
                    result = "An internal WinHTTP error has occurred.";
                    break;

                case 12005:
                    result = "The URL is invalid.";
                    break;

                case 12006:
                    result = "The URL specified a scheme other than \"http:\" or \"https:\".";
                    break;

                case 12007:
                    result = "The server name cannot be resolved.";
                    break;

                case 12012:
                    result = "The WinHTTP function support is being shut down or unloaded.";
                    break;

                case 12015:
                    result = "The login attempt failed.";
                    break;

                case 12017:
                    result = "The operation was canceled, usually because the handle on which the request was operating was closed before the operation completed.";
                    break;

                case 12029:
                    result = "The HTTP connection to the server failed.";
                    break;

                case 12030:
                    result = "The connection with the server has been reset or terminated, or an incompatible SSL protocol was encountered.";
                    break;

                case 12044:
                    result = "The secure HTTP server requires a client certificate.";
                    break;

                case 12150:
                    result = "The requested header cannot be located.";
                    break;

                case 12152:
                    result = "The server's HTTP response could not be parsed.";
                    break;

                case 12153:
                    result = "The response contained an invalid HTTP header.";
                    break;

                case 12156:
                    result = "The redirection failed because either the scheme changed or all attempts made to redirect failed.";
                    break;

                case 12166:
                    result = "An error occurred executing the script code in the Proxy Auto-Configuration (PAC) file.";
                    break;

                case 12167:
                    result = "The PAC file cannot be downloaded. For example, the server referenced by the PAC URL may not have been reachable, or the server returned a 404 NOT FOUND response.";
                    break;

                case 12175:
                    result = "One or more errors were found in the Secure Sockets Layer (SSL) certificate sent by the server.";
                    break;

                case 12177:
                    result = "An error was encountered while executing a script.";
                    break;

                case 12180:
                    result = "WinHTTP was unable to discover the URL of the Proxy Auto-Configuration (PAC) file.";
                    break;

                case 12181:
                    result = "A larger number of headers were present in a HTTP response than WinHTTP could receive.";
                    break;

                case 12182:
                    result = "The size of HTTP headers received exceeds the limit for the request handle.";
                    break;

                case 12183:
                    result = "An overflow condition was encountered in the course of parsing a response with chunked encoding.";
                    break;

                case 12184:
                    result = "An incoming response exceeds an internal WinHTTP size limit.";
                    break;

                // Any code not listed, including 0 and negative values, lands here and produces
                // the empty string.
                default:
                    result = "";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns quietly only when the status is exactly zero. Any nonzero value always ends in a
        /// thrown HttpException.
        /// </summary>
        internal static void TestSSLStatus(int dwSecureStatus)
        {
            if (dwSecureStatus == 0)
            {
                return;
            }

            string errorDescription;
            // The tests run in this order and the first set bit wins, so only one cause is
            // reported. For example, 0x18 has both 0x10 and 0x8 set, and it reports the host-name
            // mismatch rather than the untrusted authority.
            if ((dwSecureStatus & 0x10) != 0)
            {
                errorDescription = "The TLS/SSL host name does not match the host name in the X.509 certificate.";
            }
            else if ((dwSecureStatus & 1) != 0)
            {
                errorDescription = "Failed to verify whether the X.509 certificate is revoked.";
            }
            else if ((dwSecureStatus & 2) != 0)
            {
                errorDescription = "TLS/SSL X.509 certificate is invalid.";
            }
            else if ((dwSecureStatus & 4) != 0)
            {
                errorDescription = "TLS/SSL X.509 certificate was revoked.";
            }
            else if ((dwSecureStatus & 8) != 0)
            {
                errorDescription = "The server's X.509 certificate was generated by an unknown or untrusted Certificate Authority.";
            }
            else if ((dwSecureStatus & 0x20) != 0)
            {
                errorDescription = "The TLS/SSL X.509 certificate is expired.";
            }
            else if ((dwSecureStatus & 0x40) != 0)
            {
                errorDescription = "Internal TLS/SSL error.";
            }
            else if ((dwSecureStatus & 0x80000000) != 0)
            {
                // 0x80000000 is a uint literal, so the int operand is widened to long with sign
                // extension. This test is therefore true exactly when dwSecureStatus is negative,
                // that is, when its top bit is set.
                errorDescription = "Internal TLS/SSL error.";
            }
            else
            {
                // Reached for a nonzero status that has none of the tested bits set, for example
                // 0x100.
                errorDescription = "General TLS/SSL error.";
            }

            // Whatever the branch, the inner exception always carries 12175, the code
            // LookupWinHttpError describes as certificate errors. The outer message names the
            // specific cause chosen above.
            throw new HttpException(errorDescription, new System.ComponentModel.Win32Exception(12175, "One or more errors were found in the X.509 certificate sent by the server for TLS/SSL."));
        }
    }
}
