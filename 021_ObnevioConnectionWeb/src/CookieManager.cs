/*
 * Keeps one process-wide cookie set in two static fields: the last collection given to
 * SetCookieContainer and a CookieContainer rebuilt from it, which request code can get through
 * GetCookieContainer. Separately, GetCookies reads the cookies for a URL from the WinINet cookie
 * store, HttpOnly ones included, and parses the "name=value; name=value" string into a
 * CookieCollection scoped to the URL's host. ClearCookies reads that same string and writes each
 * cookie back with an expiry in the past through InternetSetCookieEx.
 */
namespace Obnevio.Connection.Web
{
    using Obnevio.BatchProcessor.Scanning.Logging;
    using Microsoft.Web.WebView2.Core;
    using Microsoft.Web.WebView2.WinForms;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Text;

    internal class CookieManager
    {
        /// <summary>
        /// Null until SetCookieContainer first runs, so GetCookieCollection returns null before
        /// then.
        /// </summary>
        private static CookieCollection cookies;
        /// <summary>
        /// Replaced as a whole by each SetCookieContainer call, or created empty on demand by
        /// GetCookieContainer.
        /// </summary>
        private static CookieContainer cookieContainer;
        /// <summary>
        /// Flag for InternetGetCookieEx that makes HttpOnly cookies part of the returned cookie
        /// string, and for InternetSetCookieEx that lets them be overwritten.
        /// </summary>
        private const int InternetCookieHttponly = 0x2000;

        /// <summary>
        /// When the buffer is too small the call fails and writes the required size into size;
        /// GetUriCookie uses that value to retry once.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "InternetGetCookieEx", SetLastError = true)]
        private static extern bool InternetGetCookieEx(
            string url,
            string cookieName,
            StringBuilder cookieData,
            ref int size,
            int dwFlags,
            IntPtr lpReserved);

        /// <summary>
        /// The int result is discarded by ClearCookies, so a failed write goes unnoticed.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern int InternetSetCookieEx(string lpszUrlName, string lpszCookieName, string lpszCookieData, int dwFlags, IntPtr dwReserved);

        /// <summary>
        /// Converts each WebView2 cookie with ToSystemNetCookie, then delegates so both static
        /// fields are replaced together; an empty list leaves an empty container.
        /// </summary>
        internal static void SetCookieContainer(List<CoreWebView2Cookie> cookieCollection)
        {
            CookieCollection? collection = new CookieCollection();
            foreach (var group in cookieCollection)
            {
                collection.Add(group.ToSystemNetCookie());
            }
            SetCookieContainer(collection);
        }

        /// <summary>
        /// Sets the cookies used by the application
        /// </summary>
        /// <param name="cookieCollection">System.Net.CookieCollection containing cookies from the request</param>
        internal static void SetCookieContainer(CookieCollection cookieCollection)
        {
            cookies = cookieCollection;
            // A fresh container is built on every call, so cookies from an earlier call don't
            // carry over.
            cookieContainer = new CookieContainer();
            cookieContainer.Add(cookieCollection);
        }

        internal static CookieContainer GetCookieContainer()
        {
            if (cookieContainer == null)
            {
                cookieContainer = new CookieContainer();
            }

            return cookieContainer;
        }

        internal static CookieCollection GetCookieCollection()
        {
            return cookies;
        }

        /// <summary>
        /// Reads from the WinINet store for this URI, not from the static fields set by
        /// SetCookieContainer.
        /// </summary>
        internal static CookieCollection GetCookies(Uri uri)
        {
            return ExtractCookies(GetUriCookie(uri), uri);
        }

        internal static CookieCollection ParseCookies(string cookies, Uri uri)
        {
            return ExtractCookies(cookies, uri);
        }

        internal static CookieCollection GetCookies(string uri, string repository)
        {
            ScanningLogger.Current.Debug($"uri: {uri}");
            Uri baseUri = new (uri);
            return GetCookies(new Uri($"{baseUri.GetLeftPart(UriPartial.Authority)}/obnevio?repo={repository}"));
        }

        /// <summary>
        /// Null or empty input gives an empty collection. Each segment is split at its first '=',
        /// so "a=1; b=x=y; c" yields a="1" and b="x=y", and "c" is skipped. Names or values that
        /// the Cookie class rejects, such as an empty name from "=v", are dropped by the catch.
        /// </summary>
        private static CookieCollection ExtractCookies(string cookieString, Uri uri)
        {
            CookieCollection collection = new ();
            if(!string.IsNullOrEmpty(cookieString))
            {
                string[]? cookiesSegments = cookieString.Split(';');
                ScanningLogger.Current.Debug($"GetCookies: Cookie Count - {cookiesSegments.Length}");
                foreach (string? cookie in cookiesSegments)
                {
                    if (!string.IsNullOrWhiteSpace(cookie))
                    {
                        int idx = cookie.IndexOf('=');
                        if (idx >= 0)
                        {
                            string? cookiename = cookie.Substring(0, idx).Trim();
                            string? cookieval = cookie.Substring(idx + 1).Trim();
                            try
                            {
                                collection.Add(new Cookie(cookiename, cookieval) { Domain = uri.Host });
                            }
                            catch (Exception)
                            {
                                //ignore cookies that can not be parsed
                            }
                        }
                    }
                }
            }

            return collection;
        }

        private static string GetUriCookie(Uri uri)
        {
            // The first attempt uses a 131072-character buffer; a larger need is handled by the
            // retry below.
            int datasize = 8192 * 16;
            StringBuilder cookieData = new (datasize);

            if (!InternetGetCookieEx(uri.ToString(), null, cookieData, ref datasize, InternetCookieHttponly, IntPtr.Zero))
            {
                // A negative size means no usable length was reported, so no retry is made.
                if (datasize < 0)
                {
                    return null;
                }
                cookieData = new StringBuilder(datasize);
                if (!InternetGetCookieEx(uri.ToString(), null, cookieData, ref datasize, InternetCookieHttponly, IntPtr.Zero))
                {
                    return null;
                }
            }

            return cookieData.ToString();
        }

        internal static void ClearCookies(Uri uri)
        {
            CookieCollection cookies = GetCookies(uri);
            // Each cookie found for the URI is written back under the same name with an expiry ten
            // days before today, in UTC, so the store discards it.
            for (int i = 0; i < cookies.Count; i++)
            {
                Cookie c = cookies[i];

                // Exprire the cookie by setting the expiry date far in the past.
                string expiry = DateTime.Today.AddDays(-10).ToUniversalTime().ToString("ddd, dd-MMM-yyyy HH:mm:ss", CultureInfo.InvariantCulture) + " GMT";
                string domain = c.Domain;
                try
                {
                    // The cookie's own Domain assigned above is always replaced by the full URI
                    // string; a failure is only logged and leaves the cookie's Domain in place.
                    domain = uri.ToString();
                }
                catch (Exception ex)
                {
                    ScanningLogger.Current.HandleError(ex);
                }

                // This really should use c.Domain, but a bug in the CookieContainer class causes it to throw an exception.
                // Using the url should work for correctly URL-encoded urls.
                // See Microsoft Connect, Submission ID 465513 (http://connect.microsoft.com/VisualStudio/feedback/details/465513/).
                _ = InternetSetCookieEx(domain, c.Name, c.ToString() + "; expires = " + expiry, InternetCookieHttponly, IntPtr.Zero);
            }
        }
    }
}
