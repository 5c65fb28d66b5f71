/*
 * Wraps the login cache client so the controls can read, clear and store cached credentials keyed
 * by an STS address, and turns a cached session token back into SAML text. Each cache call creates
 * a fresh client through CreateLfLoginCacheClient, uses it once and disposes it; a null client or
 * any exception is logged and swallowed, so reads return an empty list and writes do nothing. A
 * null STS address, or a null token when storing, throws before any client is created.
 * CreateSamlFromSessionToken expects base64 of gzip-compressed UTF-8 text and keeps only its first
 * line.
 */
using Obnevio.WebtoolsAgent;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Obnevio.LoginWinFormsUserControl
{
    internal static class WebtoolsAgentUtils
    {
        public static List<CachedCredentials> GetCachedCredentials(Uri lfdsStsUri)
        {
            if (lfdsStsUri == null)
            {
                throw new ArgumentNullException(nameof(lfdsStsUri));
            }
            try
            {
                using (var loginCacheClient = CreateLfLoginCacheClient())
                {
                    if (loginCacheClient != null)
                    {
                        // The read, clear and store calls all pass the address as its AbsoluteUri
                        // string, so one STS Uri yields the same key string in all three.
                        var credentials = loginCacheClient.GetCredentials(lfdsStsUri.AbsoluteUri);
                        // This method never returns null: a null reply, a missing client and an
                        // error all end in an empty list.
                        credentials = credentials ?? new List<CachedCredentials>();
                        Trace.TraceInformation($"{nameof(LfLoginCacheClient)}.{nameof(LfLoginCacheClient.GetCredentials)}({lfdsStsUri}) returned {credentials.Count} {nameof(CachedCredentials)}.");
                        return credentials;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError($"{nameof(LfLoginCacheClient)}.{nameof(LfLoginCacheClient.GetCredentials)}() Error: {ex}");
            }

            return new List<CachedCredentials>();
        }

        public static void ClearCachedCredentials(Uri lfdsStsUri)
        {
            if (lfdsStsUri == null)
            {
                throw new ArgumentNullException(nameof(lfdsStsUri));
            }
            try
            {
                using (var loginCacheClient = CreateLfLoginCacheClient())
                {
                    if (loginCacheClient != null)
                    {
                        // Errors are only logged, so the caller cannot tell whether the entry was
                        // cleared.
                        loginCacheClient.ClearCredentials(lfdsStsUri.AbsoluteUri);
                        Trace.TraceInformation($"{nameof(LfLoginCacheClient)}.{nameof(LfLoginCacheClient.ClearCredentials)}({lfdsStsUri})");
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError($"{nameof(LfLoginCacheClient)}.{nameof(LfLoginCacheClient.ClearCredentials)}({lfdsStsUri}) Error {ex}");
            }
        }

        public static void CacheCredentials(Uri lfdsStsUri, string sourceApplication, string samlToken, string repository, Dictionary<string, string> extraProperties)
        {
            if (lfdsStsUri == null)
            {
                throw new ArgumentNullException(nameof(lfdsStsUri));
            }
            // Only the address and token are checked; sourceApplication, repository and
            // extraProperties pass through as given.
            if (samlToken == null)
            {
                throw new ArgumentNullException(nameof(samlToken));
            }
            try
            {
                using (var loginCacheClient = CreateLfLoginCacheClient())
                {
                    if (loginCacheClient != null)
                    {
                        loginCacheClient.CacheCredentials(lfdsStsUri.AbsoluteUri, sourceApplication, samlToken, repository, extraProperties);
                        Trace.TraceInformation($"{nameof(LfLoginCacheClient)}.{nameof(LfLoginCacheClient.CacheCredentials)}({lfdsStsUri})");
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError($"{nameof(LfLoginCacheClient)}.{nameof(LfLoginCacheClient.CacheCredentials)}({lfdsStsUri}) Error {ex}");
            }
        }

        /// <summary>
        /// Any failure to obtain a client is logged and mapped to null, which each caller treats as
        /// the cache being unavailable.
        /// </summary>
        private static LfLoginCacheClient CreateLfLoginCacheClient()
        {
            try
            {
                var loginCacheClient = LfLoginCacheClient.GetClient();
                if (loginCacheClient == null)
                {
                    Trace.TraceWarning("LfLoginCacheClient.GetClient() returned null.");
                    return null;
                }
                return loginCacheClient;
            }
            catch (Exception ex)
            {
                Trace.TraceError($"{nameof(LfLoginCacheClient)}.{nameof(LfLoginCacheClient.GetClient)}() Error {ex}");
                return null;
            }
        }

        public static string CreateSamlFromSessionToken(string sessionToken)
        {
            // Unlike the cache calls, errors here reach the caller: invalid base64 throws
            // FormatException, and data that is not gzip throws when it is read.
            var fromBase64String = Convert.FromBase64String(sessionToken);
            using (var input = new MemoryStream(fromBase64String))
            {
                using (var zipStream = new GZipStream(input, CompressionMode.Decompress, false))
                {
                    using (var streamReader = new StreamReader(zipStream, Encoding.UTF8))
                    {
                        // Only the first line is read, so any later lines in the decompressed text
                        // are dropped.
                        var samlString = streamReader.ReadLine();
                        // A leading SAML2.0 marker and its space are removed, e.g. 'SAML2.0
                        // <Assertion…>' becomes '<Assertion…>'; text without the marker is
                        // returned unchanged.
                        if (samlString.StartsWith("SAML2.0 "))
                        {
                            samlString = samlString.Substring("SAML2.0 ".Length);
                        }
                        return samlString;
                    }
                }
            }
        }
    }

    public static class WebtoolsAgentExtensionMethods
    {
        public static string CreateSamlFromSessionToken(this CachedCredentials cachedCredentials)
        {
            // Null credentials, a null token and an empty token all throw
            // InvalidOperationException before any decoding.
            if (string.IsNullOrEmpty(cachedCredentials?.SessionToken))
            {
                throw new InvalidOperationException("'CreateSamlFromSessionToken: CachedCredentials.SessionToken is null.");
            }

            return WebtoolsAgentUtils.CreateSamlFromSessionToken(cachedCredentials.SessionToken);
        }
    }
}
