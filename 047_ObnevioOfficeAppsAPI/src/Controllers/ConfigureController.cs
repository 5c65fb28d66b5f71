/*
 * Serves an admin page and a form post that set the base URL of the document-editing server and
 * whether its internal net zone is used. Both actions accept only local requests and do nothing in
 * cloud mode. Each then calls ValidateOfficeInternalAsync, which fetches the server's discovery
 * XML and reports which net zones it lists, and ValidateUseInternalOption, which checks the chosen
 * option against those zones. Index only shows the stored settings and any error through ViewBag,
 * while Configure copies the loaded ConfigurationData, changes two fields, saves it and then
 * applies it to WopiHandlerConfig. Each action times itself and, in its finally block, logs the
 * request, any exception and the response.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Obnevio.MelriZa;
using Obnevio.OfficeAppsAPI.Models;
using Obnevio.OfficeAppsAPI.Strings;
using Obnevio.OfficeAppsAPI.Utils;
using WopiLogger;

namespace Obnevio.OfficeAppsAPI.Controllers
{
    public class ConfigureController : CommonController
    {
        /// <summary>
        /// Configure sends this back as its JSON body. Error stays null on success, and Configure's
        /// finally block counts a null Error with Success true as a saved configuration.
        /// </summary>
        public class ConfigResult
        {
            public bool Success { get; set; }
            public string Error { get; set; }
        }

        /// <summary>
        /// Success is true only when the discovery XML names at least one recognised zone. On
        /// failure both availability flags are false.
        /// </summary>
        public class ValidateResult
        {
            public bool Success { get; set; }
            public string Error { get; set; }
            public bool InternalAvailable { get; set; }
            public bool ExternalAvailable { get; set; }
        }

        [Authorization.AdminMvcAuthorize]
        public async Task<ActionResult> Index(CancellationToken cancellationToken)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            Exception exceptionToLog = null;

            var logger = new ControllerLogger(this);
            try
            {
                logger.LogInfoRequest(Request.HttpMethod, Request.Url);

                ViewBag.Title = WopiLocalizedStrings.ConfigUI_Window_Title;
                // OpenFromLocal is set before the check, but a non-local request throws right
                // after it. The catch turns that exception into a server error that carries the
                // localized message, so the view is never rendered for such a request.
                ViewBag.OpenFromLocal = Request.IsLocal;
                if (!Request.IsLocal)
                {
                    throw new Exception(WopiLocalizedStrings.ConfigUI_Error_LocalOnly);
                }
                ViewBag.BuildNumber = HealthCheckController.GetOffice365IntegrationsVersion();

                ConfigurationData configData = await ConfigUtil.GetConfigurationAsync();
                // In cloud mode the view gets only the title, the local flag, the build number and
                // CloudMode. No URL or validation fields are set.
                if (configData.CloudMode)
                {
                    ViewBag.CloudMode = true;
                    return View();
                }
                ViewBag.CloudMode = false;

                ViewBag.WopiClientUrl = configData.WopiClientUrl;
                ViewBag.WopiClientInternal = configData.WopiClientInternal;

                // The stored URL is checked again on every page load. ValidateOfficeInternalAsync
                // reports failures in its result instead of throwing, so an unreachable server
                // shows up as an error on the page rather than a failed request.
                ValidateResult validateResult =
                    await ValidateOfficeInternalAsync(configData.WopiClientUrl, cancellationToken);

                ViewBag.IsValidUrl = validateResult.Success;
                ViewBag.InternalAvailable = validateResult.InternalAvailable;
                ViewBag.ExternalAvailable = validateResult.ExternalAvailable;
                ViewBag.Error = validateResult.Error;
                ViewBag.HelpLink =
                    @"https://docs.example/administration/office-online-server-deployment.htm";
                ViewBag.UrlPlaceHolder = WopiLocalizedStrings.ConfigUI_Label_OfficeUrlPlaceholder;

                // The option is checked only after discovery succeeds, so a discovery error
                // already in ViewBag.Error is kept. Example: the stored internal flag is false and
                // the XML lists only internal-http, so ExternalAvailable is false and the error is
                // replaced.
                if (validateResult.Success &&
                    !ValidateUseInternalOption(configData.WopiClientInternal,
                        validateResult.InternalAvailable,
                        validateResult.ExternalAvailable))
                {
                    ViewBag.Error = WopiLocalizedStrings.ConfigUI_Error_InvalidInternalOptionsConfigured;
                }

                return View();
            }
            catch (Exception e)
            {
                exceptionToLog = e;
                return ReturnServerError(Response, e.Message);
            }
            finally
            {
                // Measuring here covers every exit path, including the early cloud-mode return and
                // the catch. The cast drops any fractional milliseconds.
                int elapsedTimeMs = (int)stopwatch.Elapsed.TotalMilliseconds;

                if (exceptionToLog != null)
                {
                    logger.LogError(exceptionToLog);
                }

                logger.LogInfoResponse(elapsedTimeMs, Response.StatusCode);
            }
        }

        /// <summary>
        /// Reads the form fields WopiClientUrl and UseInternalOption. It answers with a
        /// ConfigResult as JSON on every path, including exceptions, so the caller must read
        /// Success rather than the HTTP status.
        /// </summary>
        [HttpPost]
        [Authorization.AdminMvcAuthorize]
        public async Task<ActionResult> Configure(CancellationToken cancellationToken)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            ConfigurationData newConfigData = null;

            Exception exceptionToLog = null;

            ConfigResult configResult = null;
            var logger = new ControllerLogger(this);
            try
            {
                // The raw form values are logged before they are trimmed or parsed.
                logger.LogInfoRequest(Request.HttpMethod, Request.Url, "{WopiClientUrl} {InternalOnly}",
                    Request.Form["WopiClientUrl"], Request.Form["UseInternalOption"]);

                // Unlike Index, which throws, a non-local request here gets a JSON failure.
                if (!Request.IsLocal)
                {
                    configResult = new ConfigResult
                    {
                        Success = false,
                        Error = WopiLocalizedStrings.ConfigUI_Error_LocalOnly
                    };
                    return Json(configResult);
                }

                ConfigurationData configData = await ConfigUtil.GetConfigurationAsync();
                if (configData.CloudMode)
                {
                    configResult = new ConfigResult
                    {
                        Success = false,
                        Error = WopiLocalizedStrings.Config_Error_NotAllowed
                    };
                    return Json(configResult);
                }

                string wopiClientUrl = Request.Form["WopiClientUrl"];
                string useInternalOption = Request.Form["UseInternalOption"];

                // If the WopiClientUrl field is absent, the value is null and Trim throws. The
                // catch then returns that exception's message as Error.
                wopiClientUrl = wopiClientUrl.Trim();
                bool useInternal = false;
                // An absent or empty value, or any text that bool.TryParse rejects, leaves
                // useInternal false. Example: "True" gives true, and "on" gives false.
                if (!string.IsNullOrEmpty(useInternalOption))
                {
                    if (!bool.TryParse(useInternalOption, out useInternal))
                    {
                        useInternal = false;
                    }
                }

                // The trimmed URL is validated before anything is saved, and a discovery failure
                // is passed back with its own Error.
                ValidateResult validateResult = await ValidateOfficeInternalAsync(wopiClientUrl, cancellationToken);

                if (!validateResult.Success)
                {
                    configResult = new ConfigResult
                    {
                        Success = false,
                        Error = validateResult.Error,
                    };
                    return Json(configResult);
                }

                // Example: useInternal is true but the XML lists only external-https, so
                // InternalAvailable is false and the request is rejected without saving.
                if (!ValidateUseInternalOption(useInternal,
                    validateResult.InternalAvailable,
                    validateResult.ExternalAvailable))
                {
                    configResult = new ConfigResult
                    {
                        Success = false,
                        Error = WopiLocalizedStrings.ConfigUI_Error_InvalidInternalOptionsConfigured,
                    };
                    return Json(configResult);
                }

                // Starts from the configuration loaded above and overwrites only the URL and the
                // internal flag.
                newConfigData = new ConfigurationData(configData);
                newConfigData.WopiClientUrl = wopiClientUrl;
                newConfigData.WopiClientInternal = useInternal;

                // The configuration is saved before the discovery settings are updated. If the
                // update throws, the catch reports a failure even though the save has already
                // happened.
                ConfigUtil.SaveServiceConfiguration(newConfigData);
                WopiHandlerConfig.UpdateWopiDiscoverySettings(newConfigData);

                configResult = new ConfigResult
                {
                    Success = true,
                };
                return Json(configResult);
            }
            catch (Exception e)
            {
                exceptionToLog = e;
                configResult = new ConfigResult
                {
                    Success = false,
                    Error = e.Message,
                };
                return Json(configResult);
            }
            finally
            {
                int elapsedTimeMs = (int)stopwatch.Elapsed.TotalMilliseconds;

                if (exceptionToLog != null)
                {
                    logger.LogError(exceptionToLog);
                }
                else if (configResult?.Error == null && (configResult?.Success ?? false) && newConfigData != null)
                {
                    logger.LogInfo("Saved NewConfigData: {@NewConfigData}", newConfigData);
                }
                else
                {
                    // Falls back to a placeholder result so the warning and the response log
                    // always have something to print.
                    configResult = configResult ?? new ConfigResult
                    {
                        Success = false,
                        Error = "ConfigResult is null.",
                    };
                    logger.LogWarn("{@ConfigResult}", configResult);
                }

                logger.LogInfoResponse(elapsedTimeMs, Response.StatusCode, "{@ConfigResult}", configResult);
            }
        }
        
        private async Task<ValidateResult> ValidateOfficeInternalAsync(string url, CancellationToken cancellationToken)
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    return new ValidateResult
                    {
                        Success = false,
                        Error = WopiLocalizedStrings.ConfigUI_Error_NoWopiClientUrlConfigured,
                        InternalAvailable = false,
                        ExternalAvailable = false,
                    };
                }
                using (HttpResponseMessage response = await WopiFileUtil
                           .GetHttpClientSingletonNoCertValidation()
                           .GetAsync(url.TrimEnd('/') + @"/hosting/Discovery.ashx", cancellationToken))
                {
                    var xmlDoc = new System.Xml.XmlDocument();
                    // With no resolver, loading the document resolves no external entities or
                    // DTDs.
                    xmlDoc.XmlResolver = null;
                    var xmlString = await response.Content.ReadAsStringAsync();
                    xmlDoc.LoadXml(xmlString);
                    // The XPath is relative to the root element, so it selects only direct
                    // children named net-zone that have a name attribute.
                    var netZoneList = xmlDoc.DocumentElement.SelectNodes("net-zone[@name]");

                    bool externalAvailable = false;
                    bool internalAvailable = false;

                    foreach (var node in netZoneList)
                    {
                        var netZoneName = ((System.Xml.XmlNode)node).Attributes["name"].Value;

                        // Either internal-http or internal-https marks internal as available. The
                        // comparisons ignore case, and any other zone name is ignored.
                        if (string.Equals(netZoneName, "internal-http", StringComparison.OrdinalIgnoreCase)
                            || string.Equals(netZoneName, "internal-https", StringComparison.OrdinalIgnoreCase))
                        {
                            internalAvailable = true;
                        }

                        // Only external-https counts as external, so a server that lists only
                        // external-http gives ExternalAvailable false.
                        if (string.Equals(netZoneName, "external-https", StringComparison.OrdinalIgnoreCase))
                        {
                            externalAvailable = true;
                        }
                    }

                    // A document that parses but lists none of the three recognised zones is a
                    // failure, not an empty success.
                    if (!externalAvailable && !internalAvailable)
                    {
                        return new ValidateResult
                        {
                            Success = false,
                            Error = WopiLocalizedStrings.Config_Error_NoValidNetZone,
                            ExternalAvailable = externalAvailable,
                            InternalAvailable = internalAvailable,
                        };
                    }

                    return new ValidateResult
                    {
                        Success = true,
                        ExternalAvailable = externalAvailable,
                        InternalAvailable = internalAvailable,
                    };
                }
            }
            catch (Exception e)
            {
                string error = e.Message;

                // Only one level of inner exception is added, in the form "outer message (inner
                // message)".
                if (e.InnerException != null)
                {
                    error = string.Format("{0} ({1})", error, e.InnerException.Message);
                }

                return new ValidateResult
                {
                    Success = false,
                    Error = error,
                    InternalAvailable = false,
                    ExternalAvailable = false,
                };
            }
        }
        
        /// <summary>
        /// Returns true when the zone the option selects is available: an unset option needs the
        /// external zone and a set option needs the internal zone. Example: optionSet is false,
        /// internalAvailable is true and externalAvailable is false, so the result is false.
        /// </summary>
        private bool ValidateUseInternalOption(bool optionSet, bool internalAvailable, bool externalAvailable)
        {
            if (!optionSet)
            {
                return externalAvailable;
            }
            else
            {
                return internalAvailable;
            }
        }
    }

}
