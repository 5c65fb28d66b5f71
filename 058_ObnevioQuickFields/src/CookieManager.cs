using System;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Contains information regarding cookie stores derived from WebRequests
    /// </summary>
    internal class CookieManager
    {
        /// <summary>
        /// Static, so one cookie set is shared by every request in the process.
        /// </summary>
        private static CookieCollection cookies = null;
        private static CookieContainer cookieContainer = null;

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetGetCookieEx(
           string url, string cookieName, StringBuilder cookieData, ref int size, int dwFlags, IntPtr lpReserved);

        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int InternetSetCookieEx(string lpszUrlName, string lpszCookieName, string lpszCookieData, int dwFlags, IntPtr dwReserved);

        // Flag that lets the HttpOnly cookies be read as well.
        private const int InternetCookieHttponly = 0x0000_2000; // important!
        
        /// <summary>
        /// Sets the CookieContainer if we have one
        /// </summary>
        /// <param name="cookieCollection">The CookieCollection</param>
        internal static void SetCookieContainer(CookieCollection cookieCollection)
        {
            // Replaces the container outright; requests already holding the old container keep the
            // old cookies.
            cookies = cookieCollection;
            cookieContainer = new CookieContainer();
            cookieContainer.Add(cookieCollection);
        }

        /// <summary>
        /// Returns the CookieContainer
        /// </summary>
        /// <returns>CookieContainer</returns>
        internal static CookieContainer GetCookieContainer()
        {
            // Created empty on first use, so this never returns null, whereas GetCookieCollection
            // returns null until SetCookieContainer runs.
            if(cookieContainer == null)
            {
                cookieContainer = new CookieContainer();
            }
            return cookieContainer;
        }

        /// <summary>
        /// Gets the CookieCollection
        /// </summary>
        /// <returns>CookieCollection</returns>
        internal static CookieCollection GetCookieCollection()
        {
            return cookies;
        }

        /// <summary>
        /// Grabs the IE cookies for the specified URL and puts them into a cookie collection
        /// </summary>
        /// <param name="uri">The Uri of the cookie store</param>
        /// <returns>A Cookie Collection containing the document's cookies</returns>
        internal static CookieCollection GetCookies(Uri uri)
        {
            CookieCollection cookieCollection = new CookieCollection();

            string cookieString = GetUriCookie(uri);

            // If there is a cookie, put it in a Cookie Collection
            if (!string.IsNullOrEmpty(cookieString))
            {
                // The native string has the form "a=1; b=2". Entries without '=' are skipped, and
                // cookies the Cookie constructor rejects are dropped.
                var cookieList = cookieString.Split(';');
                Logger.Log("GetCookies: Cookie Count - " + cookieList.Length);
                foreach (var item in cookieList)
                {
                    // Only cookie names are logged, never values.
                    Logger.Log("ck: " + item.Split('=')[0].Trim());
                    if (!String.IsNullOrWhiteSpace(item))
                    {
                        var pos = item.IndexOf('=');
                        if (pos >= 0)
                        {
                            var key = item.Substring(0, pos).Trim();
                            var val = item.Substring(pos + 1).Trim();
                            try
                            {
                                // The native string carries no domain, so the request host is
                                // used.
                                var cookie = new Cookie(key, val)
                                {
                                    Domain = uri.Host
                                };
                                cookieCollection.Add(cookie);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }

            return cookieCollection;
        }

        /// <summary>
        /// Gets the stored cookies for the repository of the specified web service, which should include authentication tickets
        /// </summary>
        /// <param name="uri">Url of the web service</param>
        /// <param name="repository">Name of the repository</param>
        /// <returns>A Cookie Collection containing the repository's cookies</returns>
        internal static CookieCollection GetCookies(string uri, string repository)
        {
            Logger.Log(string.Format("GetCookies: {0}", uri));
            //Url has to be in the form: https://URL/obnevio?repo=REPOSITORY
            var webUri = new Uri(uri);
            return GetCookies(new Uri(string.Format("{0}/obnevio?repo={1}", webUri.GetLeftPart(UriPartial.Authority), repository)));
        }
        #region Internet Cookie API forwarders
   
        private static string GetUriCookie(Uri uri)
        {
            // Determine the size of the cookie
            var datasize = 8192 * 16;
            // Starts with room for 131072 characters (8192 * 16). If the call fails, datasize may
            // hold the size needed, and one retry uses it. A second failure, including a URL with
            // no cookies, returns null.
            StringBuilder cookieData = new StringBuilder(datasize);
            if (!InternetGetCookieEx(uri.ToString(), null, cookieData, ref datasize, InternetCookieHttponly, IntPtr.Zero))
            {
                if (datasize < 0)
                    return null;

                // Allocate stringbuilder large enough to hold the cookie
                cookieData = new StringBuilder(datasize);
                if (!InternetGetCookieEx(
                    uri.ToString(),
                    null, cookieData,
                    ref datasize,
                    InternetCookieHttponly,
                    IntPtr.Zero))
                    return null;
            }

            return cookieData.ToString();
        }   

        internal static void ClearCookies(Uri uri)
        {
            var cookies = GetCookies(uri);
            for(int i=0; i<cookies.Count; i++)
            {                
                var cookie = cookies[i];                
                // The expiry is set to local midnight ten days back, converted to UTC and written
                // in cookie-date form with a GMT suffix. A date in the past makes the store delete
                // the cookie.
                var todaysDate = DateTime.Today;
                todaysDate = todaysDate.AddDays(-10);
                todaysDate = todaysDate.ToUniversalTime();
                var setDateFormatted = todaysDate.ToString("ddd, dd-MMM-yyyy HH:mm:ss", CultureInfo.InvariantCulture) + " GMT";
                var domain = cookie.Domain;
                try
                {
                    domain = uri.ToString();
                }
                catch
                {
                }
                // The HttpOnly flag matches the one used for reading, so HttpOnly cookies can be
                // expired too. A failure is logged with the Win32 error and the loop continues.
                if (InternetSetCookieEx(domain, cookie.Name, cookie.ToString() + "; expires = " + setDateFormatted, InternetCookieHttponly, IntPtr.Zero) == 0)
                    Logger.Log("ClearCookies: could not expire cookie " + cookie.Name + ", error " + Marshal.GetLastWin32Error());
            }
        }
        #endregion
    }
}
