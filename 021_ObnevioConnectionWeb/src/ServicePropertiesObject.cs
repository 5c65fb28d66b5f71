/*
 * A read-only view of WebManager's connection settings and call statistics, grouped by SRCategory
 * into "Connection" and "Diagnostics" and labelled by SRDisplayName; every getter reads WebManager
 * afresh on each access.
 */
namespace Obnevio.Connection.Web
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;

    public sealed class ServicePropertiesObject
    {
        [SRCategory("Connection")]
        [SRDisplayName("Address")]
        public string Address => WebManager.WebServiceUrl;

        [SRCategory("Connection")]
        [SRDisplayName("User")]
        public string User => WebManager.User;

        [SRCategory("Connection")]
        [SRDisplayName("Repository")]
        public string Repository => WebManager.Repository;

        [SRCategory("Diagnostics")]
        [SRDisplayName("SharingKey")]
        public string SharingKey => WebManager.SharingKey;

        [SRCategory("Connection")]
        [SRDisplayName("Credentials")]
        public ICredentials Credentials => WebManager.Credentials;

        [SRCategory("Diagnostics")]
        [SRDisplayName("CachedEntryId")]
        public int CachedEntryId => WebManager.CachedEntry;

        [SRCategory("Diagnostics")]
        [SRDisplayName("TotalOperations")]
        public long TotalOperations => WebManager.TotalCalls;

        [SuppressMessage("Microsoft.Maintainability", "CA1502: AvoidExcessiveComplexity", Justification = "Display needed value. No need to simplify.")]
        [SRDisplayName("AverageCallTime")]
        [SRCategory("Diagnostics")]
        public TimeSpan AverageCallTime
        {
            // Mean ticks per call, using integer division: a TotalTime of 25 ticks over 2 calls
            // gives 12 ticks. Zero calls return TimeSpan.Zero instead of dividing by zero.
            get
            {
                if (WebManager.TotalCalls == 0)
                {
                    return TimeSpan.Zero;
                }

                return TimeSpan.FromTicks(WebManager.TotalTime / WebManager.TotalCalls);
            }
        }

        [SRDisplayName("LongestCall")]
        [SRCategory("Diagnostics")]
        public string LongestCall
        {
            get
            {
                // A null or empty name means no call has been recorded, so the time isn't shown at
                // all.
                if (string.IsNullOrEmpty(WebManager.LongestCallName))
                {
                    return string.Empty;
                }

                // For example, 15000000 ticks and the name "Get" give "00:00:01.5000000 [Get]".
                return
                    $"{TimeSpan.FromTicks(WebManager.LongestCallTime)} [{WebManager.LongestCallName}]";
            }
        }

        /// <summary>
        /// Reads the cookies fresh on each access; new Uri throws if WebServiceUrl is null or not
        /// an absolute URL.
        /// </summary>
        [ReadOnly(true)]
        [SRCategory("Diagnostics")]
        [SRDisplayName("Cookies")]
        public CookieCollection Cookies => WebManager.Cookies.GetCookies(new Uri(WebManager.WebServiceUrl));
    }
}
