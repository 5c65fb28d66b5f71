using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml;

namespace Obnevio.MelriZa
{
    /// <summary>
    /// The office server's discovery document (its apps, actions and proof keys), loaded from
    /// {WopiClientUrl}/hosting/Discovery.ashx on first use and kept until RefreshAsync reloads it.
    /// The host application sets the settings from its configuration.
    /// </summary>
    public static class WopiDiscovery
    {
        private const string DiscoveryPath = "/hosting/Discovery.ashx";

        private static readonly Regex PlaceholderPattern = new Regex("<([^<>=]+)=([A-Za-z_]+)&>");

        private static readonly SemaphoreSlim RefreshLock = new SemaphoreSlim(1, 1);

        private static volatile WopiDiscoveryResult _discoveryResult;

        private static string _wopiClientUrl;

        private static bool _wopiClientInternal;

        /// <summary>
        /// When set, requests are not checked against the office server's proof keys.
        /// </summary>
        public static bool ByPassRequestVerification { get; set; }

        /// <summary>
        /// The office server's address, e.g. https://office.example.com. Changing it drops the
        /// loaded discovery data.
        /// </summary>
        public static string WopiClientUrl
        {
            get { return _wopiClientUrl; }
            set
            {
                _wopiClientUrl = value;
                _discoveryResult = null;
            }
        }

        /// <summary>
        /// Use the office server's internal net zone instead of the external one.
        /// </summary>
        public static bool WopiClientInternal
        {
            get { return _wopiClientInternal; }
            set
            {
                _wopiClientInternal = value;
                _discoveryResult = null;
            }
        }

        public static async Task<WopiDiscoveryResult> GetWopiDiscoveryResultAsync(CancellationToken cancellationToken)
        {
            WopiDiscoveryResult result = _discoveryResult;
            if (result == null)
            {
                await RefreshAsync(cancellationToken);
                result = _discoveryResult;
            }
            return result;
        }

        /// <summary>
        /// Reloads the discovery document; throws when the office server is not configured or
        /// cannot be read.
        /// </summary>
        public static async Task RefreshAsync(CancellationToken cancellationToken)
        {
            string wopiClientUrl = WopiClientUrl;
            if (string.IsNullOrEmpty(wopiClientUrl))
            {
                throw new InvalidOperationException("The Office Online Server URL is not configured.");
            }
            await RefreshLock.WaitAsync(cancellationToken);
            try
            {
                HttpClient client = WopiFileUtil.GetHttpClientSingletonNoCertValidation();
                using (HttpResponseMessage response = await client.GetAsync(wopiClientUrl.TrimEnd('/') + DiscoveryPath, cancellationToken))
                {
                    response.EnsureSuccessStatusCode();
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(await response.Content.ReadAsStringAsync());
                    _discoveryResult = Parse(xmlDoc, WopiClientInternal);
                }
            }
            finally
            {
                RefreshLock.Release();
            }
        }

        /// <summary>
        /// Throws when the office server offers no action for the extension.
        /// </summary>
        public static async Task CheckExtensionAsync(string extension, CancellationToken cancellationToken)
        {
            WopiDiscoveryResult result = await GetWopiDiscoveryResultAsync(cancellationToken);
            if (string.IsNullOrEmpty(extension) || !result.ExtToSupportedActionMap.ContainsKey(extension.TrimStart('.')))
            {
                throw new NotSupportedException($"The file extension '{extension}' is not supported by the Office Online Server.");
            }
        }

        /// <summary>
        /// The action's URL template with its placeholders filled: UI_LLCC and DC_LLCC from
        /// culture when given, any placeholder from the parameter of the same name in parameters;
        /// placeholders without a value are left out. Null when the extension or action is not
        /// offered.
        /// </summary>
        public static async Task<string> GetActionUrlAsync(string extension, WopiActionName actionName, string culture, NameValueCollection parameters, CancellationToken cancellationToken)
        {
            WopiDiscoveryResult result = await GetWopiDiscoveryResultAsync(cancellationToken);
            if (string.IsNullOrEmpty(extension)
                || !result.ExtToSupportedActionMap.TryGetValue(extension.TrimStart('.'), out SupportedActionsForFileExt actions)
                || !actions.ActionNameToUrlSrc.TryGetValue(actionName, out string urlSrc))
            {
                return null;
            }

            string url = PlaceholderPattern.Replace(urlSrc, match =>
            {
                string name = match.Groups[1].Value;
                if (!Enum.TryParse(match.Groups[2].Value, out WopiPlaceholder placeholder))
                {
                    return "";
                }
                string value = null;
                if (!string.IsNullOrEmpty(culture) && (placeholder == WopiPlaceholder.UI_LLCC || placeholder == WopiPlaceholder.DC_LLCC))
                {
                    value = culture;
                }
                else if (parameters != null)
                {
                    value = parameters[name];
                }
                return string.IsNullOrEmpty(value) ? "" : name + "=" + HttpUtility.UrlEncode(value) + "&";
            });
            return url.TrimEnd('&');
        }

        /// <summary>
        /// Reads the actions of the net zone in use (internal-http(s) or external-http(s)) and the
        /// proof keys. An action marked default="true" also stands under WopiActionName.Default.
        /// </summary>
        private static WopiDiscoveryResult Parse(XmlDocument xmlDoc, bool useInternalZone)
        {
            string zonePrefix = useInternalZone ? "internal" : "external";
            Dictionary<string, SupportedActionsForFileExt> map = new Dictionary<string, SupportedActionsForFileExt>(StringComparer.OrdinalIgnoreCase);
            foreach (XmlElement zone in xmlDoc.DocumentElement.SelectNodes("net-zone[@name]"))
            {
                if (!zone.GetAttribute("name").StartsWith(zonePrefix, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                foreach (XmlElement app in zone.SelectNodes("app"))
                {
                    foreach (XmlElement action in app.SelectNodes("action[@name][@ext][@urlsrc]"))
                    {
                        if (!Enum.TryParse(action.GetAttribute("name"), true, out WopiActionName actionName) || actionName == WopiActionName.Default)
                        {
                            continue;
                        }
                        string extension = action.GetAttribute("ext");
                        if (!map.TryGetValue(extension, out SupportedActionsForFileExt actions))
                        {
                            actions = new SupportedActionsForFileExt { Extension = extension, AppName = app.GetAttribute("name") };
                            map[extension] = actions;
                        }
                        string urlSrc = action.GetAttribute("urlsrc");
                        if (!actions.ActionNameToUrlSrc.ContainsKey(actionName))
                        {
                            actions.ActionNameToUrlSrc[actionName] = urlSrc;
                        }
                        if (string.Equals(action.GetAttribute("default"), "true", StringComparison.OrdinalIgnoreCase))
                        {
                            actions.ActionNameToUrlSrc[WopiActionName.Default] = urlSrc;
                        }
                    }
                }
            }

            ProofKey currentKey = null;
            ProofKey oldKey = null;
            if (xmlDoc.DocumentElement.SelectSingleNode("proof-key") is XmlElement proofKey)
            {
                currentKey = new ProofKey(proofKey.GetAttribute("value"), proofKey.GetAttribute("modulus"), proofKey.GetAttribute("exponent"));
                oldKey = new ProofKey(proofKey.GetAttribute("oldvalue"), proofKey.GetAttribute("oldmodulus"), proofKey.GetAttribute("oldexponent"));
            }
            return new WopiDiscoveryResult(map, currentKey, oldKey);
        }
    }
}
