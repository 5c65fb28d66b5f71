/*
 * Helpers shared by the login controls: hosting a WebView2 browser, running script in it,
 * recognizing and parsing SAML token text, and ordering repository endpoints.
 * CreateWebViewComponentAsync builds the browser with a per-user data folder and the current UI
 * language, then wraps the caller's navigation handler so the thread's UI culture is reset before
 * each call. ExecuteScriptAsync turns the JSON that WebView2 returns into a plain string.
 * ParseSamlTokenAttributes builds a name-to-values map, and GetSamlTokenAttributeValue reads the
 * first non-blank value from it.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace Obnevio.LoginWinFormsUserControl
{
    public static class Utils
    {
        public const string ABOUT_BLANK_URL = "about:blank";

        public static bool IsSamlToken(string samlToken)
        {
            // A plain substring test with no XML parsing: any text containing '<Assertion' counts,
            // and null gives false through the null-conditional comparison.
            return samlToken?.Contains("<Assertion") == true;
        }

        public static async Task<string> ExecuteJavaScriptFunctionAsync(WebView2 webBrowser, string functionName)
        {
            // The function is called with no arguments, so functionName must form a valid
            // JavaScript call expression.
            string javascript = $"{functionName}()";
            string result = await ExecuteScriptAsync(webBrowser, javascript);
            return result;
        }

        public static async Task<string> ExecuteScriptAsync(WebView2 webBrowser, string javaScript)
        {
            try
            {
                string jsonResult = await webBrowser.CoreWebView2.ExecuteScriptAsync(javaScript);
                // WebView2 returns the result serialized as JSON; an undefined or null result
                // arrives as the text 'null', and both map to null here instead of going to the
                // deserializer.
                if (string.IsNullOrWhiteSpace(jsonResult) || jsonResult == "null")
                {
                    return null;
                }

                // Deserializing removes the JSON quoting and escapes, e.g. the text "\"abc\""
                // becomes abc.
                var resultWithoutMarkup = JsonConvert.DeserializeObject<string>(jsonResult);
                return resultWithoutMarkup;
            }
            catch (Exception ex)
            {
                Trace.TraceWarning($"Error executing {javaScript} in {webBrowser.Source}: {ex.Message}");
                throw;
            }
        }

        public static string GetSamlTokenAttributeValue(
            string attributeName,
            Dictionary<string, List<string>> samlTokenAttributes)
        {
            List<string> values = null;
            if (samlTokenAttributes?.TryGetValue(attributeName, out values) == true)
            {
                // Only the first value counts: a blank first value yields null even when later
                // values in the list are non-blank.
                var value = values?.FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(value))
                {
                    return value;
                }
            }

            return null;
        }

        // `lfsEndpoints`'s FirstOrDefault is sorted to the selected repository ID
        //  and the remaining repositories are sorted by DisplayName
        public static bool SortRepositoriesSelectedRepositoryIdFirst(List<ServiceEndpoint> lfsEndpoints, string selectedRepositoryId)
        {
            // string.Compare uses the current culture and orders a null DisplayName before any
            // non-null one; List.Sort is unstable, so ties may end in any order.
            lfsEndpoints.Sort((first, second) =>
            {
                return first.RepositoryId == selectedRepositoryId
                    ? (second.RepositoryId == selectedRepositoryId ? 0 : -1)
                    : second.RepositoryId == selectedRepositoryId
                    ? 1
                    : string.Compare(first.DisplayName, second.DisplayName);
            });

            // With an empty list this is false, except when selectedRepositoryId is null, because
            // the missing first element's ID is also null.
            return lfsEndpoints.FirstOrDefault()?.RepositoryId == selectedRepositoryId;
        }

        internal static Dictionary<string, List<string>> ParseSamlTokenAttributes(string samlToken)
        {
            if (string.IsNullOrWhiteSpace(samlToken))
            {
                return null;
            }

            var result = new Dictionary<string, List<string>>();
            string attributeName = null;
            List<string> attributeValues = null;

            using (var reader = XmlReader.Create(new StringReader(samlToken)))
            {
                try
                {
                    // Matching below uses LocalName, so namespace prefixes such as saml: on the
                    // element names make no difference.
                    while (reader.Read())
                    {
                        switch (reader.LocalName)
                        {
                            case "Attribute":
                                if (reader.NodeType == XmlNodeType.Element)
                                {
                                    attributeName = GetAttributeName(reader);
                                    // When the name is already present, TryGetValue reloads its
                                    // existing list, so repeated Attribute elements merge, e.g.
                                    // two elements named role give one key with both values.
                                    if (attributeName == null || result.TryGetValue(attributeName, out attributeValues))
                                    {
                                        break;
                                    }
                                    attributeValues = new List<string>();
                                    result.Add(attributeName, attributeValues);
                                    break;
                                }
                                if (reader.NodeType == XmlNodeType.EndElement)
                                {
                                    attributeName = null;
                                    attributeValues = null;
                                }
                                break;

                            case "AttributeValue":
                                if (reader.NodeType == XmlNodeType.Element && attributeValues != null)
                                {
                                    // ReadString collects the element's text content; an empty
                                    // AttributeValue element yields an empty string, and that
                                    // string is still added.
                                    var value = reader.ReadString();
                                    attributeValues.Add(value);
                                }
                                break;
                        }
                    }
                }
                catch (XmlException xe)
                {
                    // Malformed XML is logged and rethrown, so the caller gets the exception
                    // instead of a partial map.
                    Trace.TraceError("ParseSamlTokenAttributes XmlException: " + xe.Message);
                    throw;
                }
            }

            return result;
        }

        private static string GetAttributeName(XmlReader reader)
        {
            // The first attribute whose local name is Name decides the result; if its value is
            // blank, null is returned and the element's values are dropped.
            while (reader.MoveToNextAttribute())
            {
                if (reader.NodeType == XmlNodeType.Attribute && reader.LocalName == "Name")
                {
                    if (!string.IsNullOrWhiteSpace(reader.Value))
                    {
                        return reader.Value;
                    }
                    return null;
                }
            }
            return null;
        }

        internal static async Task<WebView2> CreateWebViewComponentAsync(ContainerControl containerControl, EventHandler<CoreWebView2NavigationCompletedEventArgs> navigationCompleted)
        {
            WebView2 webView2Control = new WebView2();
            // The browser data folder sits under the user's local application data, so browser
            // state such as cookies is kept per Windows user between runs.
            string userProfileFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string browserFolder = Path.Combine(userProfileFolder, @"Obnevio/LoginWinFormsUserControl/WebView2");

            var options = new CoreWebView2EnvironmentOptions();
            var browserLanguage = GetBrowserLanguauge();
            options.Language = browserLanguage;
            options.AllowSingleSignOnUsingOSPrimaryAccount = true;
            var webView2Environment = await CoreWebView2Environment.CreateAsync(null, browserFolder, options);

            webView2Control.Location = new System.Drawing.Point(0, 0);
            webView2Control.Dock = DockStyle.Fill;
            webView2Control.Name = "webView2Control";
            containerControl.Controls.Add(webView2Control);
            // Awaiting this makes CoreWebView2 available, and ExecuteScriptAsync relies on that
            // when it dereferences CoreWebView2.
            await webView2Control.EnsureCoreWebView2Async(webView2Environment);

            if (navigationCompleted != null)
            {
                webView2Control.NavigationCompleted += (sender, e) =>
                  {
                      // The 'OSUILanguage' is specified by the currently logged in user in their Windows setting under
                      // View all language setings>Language>Windows display language
                      try
                      {
                          // Resetting to the language captured at creation keeps later resource
                          // lookups on this thread in that language; an unknown culture name is
                          // ignored.
                          Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(browserLanguage);
                      }
                      catch { /* ignore */ }

                      navigationCompleted(sender, e);
                  };
            }

            return webView2Control;
        }

        private static string GetBrowserLanguauge()
        {
            var browserLanguage = "en-US";
            try
            {
                // Gets the language code used by the current thread's user interface culture.
                browserLanguage = CultureInfo.CurrentUICulture.Name;
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error getting browser language: " + ex.Message);
                /* ignore */
            }
            return browserLanguage;
        }
    }
}
