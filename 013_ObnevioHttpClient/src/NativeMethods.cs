using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Policy;
using System.Net.NetworkInformation;

namespace Obnevio.HttpClient
{
    /// <summary>
    /// Skips the runtime stack walk for unmanaged code permission on every call made through this
    /// class.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    static class NativeMethods
    {
        /// <summary>
        /// Frees memory that a native call allocated with LocalAlloc; returns IntPtr.Zero on
        /// success.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true)]
        public static extern IntPtr LocalFree(IntPtr hMem);

        [DllImport("crypt32.dll", ExactSpelling = true)]
        public static extern bool CertFreeCertificateContext(IntPtr pCertContext);

        /// <summary>
        /// Fills phCredential with a handle that must later be released with FreeCredentialsHandle.
        /// A zero return means success; other values are SSPI status codes.
        /// </summary>
        [DllImport("secur32.dll", CharSet = CharSet.Unicode)]
        public static extern int AcquireCredentialsHandle(string pszPrincipal, string pszPackage, SECPKG_CRED fCredentialUse, IntPtr pvLogonID, IntPtr pAuthData, IntPtr pGetKeyFn, IntPtr pvGetKeyArgument, [Out] SecHandle phCredential, [Out] out long ptsExpiry);

        /// <summary>
        /// Call this only when InitializeSecurityContext asks for token completion, before the
        /// token in pToken is sent.
        /// </summary>
        [DllImport("secur32.dll", ExactSpelling = true)]
        public static extern int CompleteAuthToken([In] SecHandle phContext, [In] SecBufferDesc pToken);

        [DllImport("secur32.dll", ExactSpelling = true)]
        public static extern int FreeCredentialsHandle([In] SecHandle phCredential);

        /// <summary>
        /// Called repeatedly: the first call passes no input context, and each later call passes
        /// the server's reply in pInput until the status no longer asks to continue. phNewContext
        /// and pOutput are both read and written, so the same objects carry state across rounds.
        /// </summary>
        [DllImport("secur32.dll", CharSet = CharSet.Unicode)]
        public static extern int InitializeSecurityContext([In] SecHandle phCredential, [In] SecHandle phContext, string pszTargetName, ISC_REQ fContextReq, int Reserved1, SECURITY_DREP TargetDataRep, [In] SecBufferDesc pInput, int Reserved2, [In, Out] SecHandle phNewContext, [In, Out] SecBufferDesc pOutput, [Out] out ISC_REQ pfContextAttr, [Out] out long ptsExpiry);

        /// <summary>
        /// Releases a context created by InitializeSecurityContext; each context must be deleted
        /// exactly once.
        /// </summary>
        [DllImport("secur32.dll", ExactSpelling = true)]
        public static extern int DeleteSecurityContext([In] SecHandle phContext);
    
        #region winhttp

        /// <summary>
        /// SetLastError lets callers read the WinHTTP error through Marshal.GetLastWin32Error when
        /// the returned handle is invalid.
        /// </summary>
        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern WinHttpHandle WinHttpOpen(string pszAgentW,WINHTTP_ACCESS_TYPE dwAccessType,string pszProxyW,string pszProxyBypassW, WINHTTP_FLAG flags);

        /// <summary>
        /// Takes a raw IntPtr rather than WinHttpHandle, so a SafeHandle release routine can call
        /// it without touching the handle object itself.
        /// </summary>
        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool WinHttpCloseHandle(IntPtr hInternet);

        /// <summary>
        /// Connection handles come from a session handle; the session must stay open for as long as
        /// the connection is in use.
        /// </summary>
        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern WinHttpHandle WinHttpConnect(WinHttpHandle hSession, string pswzServerName, ushort nServerPort, int dwReserved);

        /// <summary>
        /// A successful call that reads zero bytes means the response body has ended.
        /// </summary>
        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool WinHttpReadData(WinHttpHandle hRequest, IntPtr lpBuffer, int dwNumberOfBytesToRead, out int lpdwNumberOfBytesRead);

        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool WinHttpWriteData(WinHttpHandle hRequest, IntPtr lpBuffer, int dwNumberOfBytesToWrite, out int lpdwNumberOfBytesWritten);

        /// <summary>
        /// Reports how many bytes can be read now without blocking; callers size the
        /// WinHttpReadData buffer from this value.
        /// </summary>
        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool WinHttpQueryDataAvailable(WinHttpHandle hRequest, out int lpdwNumberOfBytesAvailable);

        /// <summary>
        /// On input lpdwBufferLength holds the size of lpBuffer in bytes; on return it holds the
        /// number of bytes written, or the size needed if the buffer was too small.
        /// </summary>
        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool WinHttpQueryOption(WinHttpHandle hInternet, WINHTTP_OPTION dwOption, [Out] byte[] lpBuffer, ref int lpdwBufferLength);

        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool WinHttpSetOption(WinHttpHandle hInternet, WINHTTP_OPTION dwOption, [In] byte[] lpBuffer, int dwBufferLength);

        /// <summary>
        /// All four timeouts are in milliseconds.
        /// </summary>
        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool WinHttpSetTimeouts(WinHttpHandle hInternet, int nResolveTimeout, int nConnectTimeout, int nSendTimeout, int nReceiveTimeout);

        /// <summary>
        /// The returned pointer is the previous callback; the delegate behind lpfnInternetCallback
        /// must be kept alive for as long as it is registered.
        /// </summary>
        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr WinHttpSetStatusCallback(WinHttpHandle hInternet, IntPtr lpfnInternetCallback, int dwNotificationFlags, IntPtr dwReserved);

        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern WinHttpHandle WinHttpOpenRequest(
                                    WinHttpHandle hConnect, // connection handle returned by WinHttpConnect.
                                    string pwszVerb, // pointer to a null-terminated string containing the HTTP verb to use in the request
                                    string pwszObjectName, // pointer to a null-terminated string containing the name of the target resource of the specified HTTP verb
                                    string pwszVersion, // HTTP version. If this parameter is NULL, WinHttpOpenRequest uses HTTP/1.1.
                                    string pwszReferrer, // pointer to a null-terminated string that contains the URL of the resource that links to pszObjectName.
                                    string[] ppwszAcceptTypes, // NULL-terminated array of string pointers indicating media types that are accepted by the client.
                                    WINHTTP_FLAG dwFlags); // request flags.

        /// <summary>
        /// dwTotalLength may be larger than dwOptionalLength; the remaining bytes must then be sent
        /// with WinHttpWriteData before the response is received.
        /// </summary>
        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool WinHttpSendRequest(
                                    WinHttpHandle hRequest, // request handle returned by WinHttpOpenRequest.
                                    string lpszHeaders, //null-terminated string that contains the additional HTTP headers to send with the request
                                    int dwHeadersLength, // length, in TCHARs, of the additional headers
                                    nint lpOptional, // pointer to a buffer containing any optional data to be sent immediately after the request headers
                                    uint dwOptionalLength, // length, in bytes, of the optional data
                                    uint dwTotalLength, // total length, in bytes, of the data that will be sent to the server
                                    nuint dwContext); // pointer to a variable that contains an application-defined value that is used with the WinHttpSetStatusCallback function for asynchronous operations.

        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool WinHttpSetCredentials(
                                    WinHttpHandle hRequest, // request handle returned by WinHttpOpenRequest.
                                    int AuthTargets, // authentication target
                                    int AuthScheme, // The authentication scheme to use
                                    string pwszUserName, // string that contains the user name to be set
                                    string pwszPassword, // A string that contains the password to set
                                    [In] object pAuthParams); // pointer to a structure that contains information that is necessary for some authentication schemes

        /// <summary>
        /// Valid only after a response with status 401 or 407 has been received on the request.
        /// </summary>
        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool WinHttpQueryAuthSchemes(
                                    WinHttpHandle hRequest, // request handle returned by WinHttpOpenRequest.
                                    out int lpdwSupportedSchemes, // pointer to a DWORD variable that retrieves the authentication schemes supported by the server
                                    out int lpdwFirstScheme, // pointer to a DWORD variable that retrieves the first authentication scheme returned by the server
                                    out int pdwAuthTarget); // a DWORD variable that retrieves the authentication target

        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool WinHttpReceiveResponse(
                                    WinHttpHandle hRequest, // request handle returned by WinHttpOpenRequest.
                                    IntPtr lpReserved); // This parameter is reserved and must be NULL.

        /// <summary>
        /// lpdwBufferLength is counted in bytes, not characters, so a StringBuilder of n characters
        /// corresponds to a length of 2n.
        /// </summary>
        [DllImport("winhttp.dll", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool WinHttpQueryHeaders(
                                    WinHttpHandle hRequest, // request handle returned by WinHttpOpenRequest.
                                    int dwInfoLevel, // the attribute to query
                                    string pwszName, // application-supplied Unicode string that specifies the header name for which to retrieve information
                                    System.Text.StringBuilder lpBuffer, // pointer to a buffer to receive the information
                                    ref int lpdwBufferLength, // The length, in bytes, of the buffer pointed to by lpBuffer.
                                    IntPtr lpdwIndex); // pointer to a zero-based header index
        #endregion
    }
}
