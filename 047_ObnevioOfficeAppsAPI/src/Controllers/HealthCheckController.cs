/*
 * Serves a health check that reports, as JSON with the assembly file version, whether a WOPI
 * client URL is configured and whether the Office server's discovery data offers any usable
 * action. Index runs the Office server check first and then the configuration check. Each check
 * returns null when it finds no problem, and Success is true only when both are null. Two static
 * fields are shared across requests: WopiClientUrl is written by the configuration check and
 * echoed in every response, and nextRefreshDiscovery lets the server probe be skipped for a day
 * after a successful one. The finally block logs the elapsed time and the result.
 */
namespace Obnevio.OfficeAppsAPI.Controllers
{
    using Obnevio.MelriZa;
    using Obnevio.OfficeAppsAPI.Models;
    using Obnevio.OfficeAppsAPI.Utils;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web;
    using System.Web.Mvc;
    using WopiLogger;

    public class HealthCheckController : CommonController
    {
        static readonly string Error_OfficeServer_NotSet = "WopiClientUrl is not set.";
        static readonly string Error_OfficeServer_NoActionAvailable = "Office server does not support any action.";
        /// <summary>
        /// Read once, when the type is initialized, from the file version of the assembly that
        /// contains this controller.
        /// </summary>
        static readonly string Office365IntegrationsVersion = GetOffice365IntegrationsVersion();
        /// <summary>
        /// Shared by all requests and written only inside CheckWopiConfigAsync, so a response built
        /// before that call finishes shows the value from an earlier request, or null on the first.
        /// </summary>
        static string WopiClientUrl = null;
        /// <summary>
        /// UTC tick count after which discovery is probed again; starting at zero means the first
        /// health check always probes.
        /// </summary>
        static long nextRefreshDiscovery = 0;

        /// <summary> The /HealthCheck endpoint. </summary>
        /// <param name="cancellationToken"></param>
        /// <returns> Returns the health check result as JSON;
        /// Success is false if unhealthy. </returns>
        public async Task<ActionResult> Index(CancellationToken cancellationToken)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            Exception exceptionToLog = null;
            HealthCheckResult healthCheckResult = null;
            ControllerLogger logger = new ControllerLogger(this);
            List<string> wopiConfigErrors = null;
            List<string> officeServerErrors = null;
            List<string> unexpectedErrors = null;
            try
            {
                logger.LogInfoRequest(Request.HttpMethod, Request.Url);

                // The server check runs before the configuration check; if it throws,
                // wopiConfigErrors is still null in the catch.
                officeServerErrors = await CheckOfficeOnlineServerAsync(cancellationToken);
                wopiConfigErrors = await CheckWopiConfigAsync();

                // Both checks return null rather than an empty list when clean, so null here means
                // no errors.
                if (wopiConfigErrors == null && officeServerErrors == null)
                {
                    healthCheckResult = new HealthCheckResult
                    {
                        Success = true,
                        Version = Office365IntegrationsVersion,
                        WopiClientUrl = WopiClientUrl
                    };
                    return Json(healthCheckResult, JsonRequestBehavior.AllowGet);
                }

                healthCheckResult = new HealthCheckResult
                {
                    Success = false,
                    Version = Office365IntegrationsVersion,
                    WopiClientUrl = WopiClientUrl,
                    WopiConfigErrors = wopiConfigErrors,
                    OfficeServerErrors = officeServerErrors
                };
                return Json(healthCheckResult, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Kept so the finally block logs it as an error rather than as an unhealthy
                // result.
                exceptionToLog = ex;

                unexpectedErrors = new List<string>();
                unexpectedErrors.Add(ex.Message);

                healthCheckResult = new HealthCheckResult
                {
                    Success = false,
                    Version = Office365IntegrationsVersion,
                    WopiClientUrl = WopiClientUrl,
                    WopiConfigErrors = wopiConfigErrors,
                    OfficeServerErrors = officeServerErrors,
                    UnknownErrors = unexpectedErrors,
                };

                return Json(healthCheckResult, JsonRequestBehavior.AllowGet);
            }
            finally
            {
                int milliSeconds = (int)(stopwatch.Elapsed).TotalMilliseconds;
                if (exceptionToLog != null)
                {
                    logger.LogError(exceptionToLog);
                }
                else if (healthCheckResult?.WopiConfigErrors != null ||
                         healthCheckResult?.OfficeServerErrors != null ||
                         healthCheckResult?.UnknownErrors !=null ||
                         healthCheckResult?.Success != true)
                {
                    // Only substitutes a failure placeholder when no result was built, so the
                    // response log always gets an object; an existing result is left unchanged.
                    healthCheckResult = healthCheckResult != null ? 
                        healthCheckResult : 
                        new HealthCheckResult() { Success = false, UnknownErrors = new List<string>() { "HealthCheckResult is null." } };
                }
                logger.LogInfoResponse(milliSeconds, Response.StatusCode, "{@HealthCheckResult}", healthCheckResult);
            }
        }

        public static string GetOffice365IntegrationsVersion()
        {
            var versionInfo = FileVersionInfo.GetVersionInfo(typeof(HealthCheckController).Assembly.Location);
            return versionInfo.FileVersion;
        }

        async Task<List<string>> CheckWopiConfigAsync()
        {
            List<string> errors = new List<string>();
            // Outside the try, so a failure to load configuration propagates to Index and is
            // reported under UnknownErrors.
            ConfigurationData config = await ConfigUtil.GetConfigurationAsync();
            try
            {
                // Stored even when empty, so the response shows what was actually configured.
                WopiClientUrl = config.WopiClientUrl;
                if (string.IsNullOrEmpty(config.WopiClientUrl))
                {
                    errors.Add(Error_OfficeServer_NotSet);
                }
            }
            catch (Exception ex)
            {
                errors.Add(ex.Message);
            }

            return errors.Count > 0 ? errors : null;
        }

        async Task<List<string>> CheckOfficeOnlineServerAsync(CancellationToken cancellationToken)
        {
            List<string> errors = new List<string>();
            try
            {
                // Calling WopiDiscovery.RefreshAsync every time a WOPI endpoint is called is not needed. 
                // Refreshing expired WOPI discovery data once a day is sufficient.
                if (DateTime.UtcNow.Ticks > nextRefreshDiscovery)
                {
                    // Reached only once the refresh time has passed; otherwise the method returns
                    // null without contacting the server, and the server is reported healthy until
                    // the next probe.
                    await WopiDiscovery.RefreshAsync(cancellationToken);

                    var extToSupportedActionMap = (await WopiDiscovery.GetWopiDiscoveryResultAsync(cancellationToken)).ExtToSupportedActionMap;
                    if (extToSupportedActionMap == null || extToSupportedActionMap.Count == 0)
                    {
                        errors.Add(Error_OfficeServer_NoActionAvailable);
                    }
                    else
                    {
                        bool isAnyActionAvailable = false;
                        // One entry with a non-null action map is enough; the inner map's contents
                        // are not checked.
                        foreach (var item in extToSupportedActionMap)
                        {
                            if (item.Value?.ActionNameToUrlSrc != null)
                            {
                                isAnyActionAvailable = true;
                                break;
                            }
                        }

                        if (!isAnyActionAvailable)
                        {
                            errors.Add(Error_OfficeServer_NoActionAvailable);
                        }
                    }
                    if (errors.Count == 0)
                    {
                        // Only a clean probe pushes the next one out a day, e.g. success at 10:00
                        // UTC means no probe until 10:00 UTC the next day; after a failure every
                        // request probes again.
                        nextRefreshDiscovery = DateTime.UtcNow.AddDays(1).Ticks;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including cancellation, becomes a message and leaves
                // nextRefreshDiscovery unchanged.
                errors.Add(ex.Message);
            }

            return errors.Count > 0 ? errors : null;
        }
    }

    /// <summary>
    /// Shape of the JSON response; each error list is null when that check found nothing to report.
    /// </summary>
    public class HealthCheckResult
    {
        public bool Success { get; set; }

        public string Version { get; set; }

        public string WopiClientUrl { get; set; }

        public List<string> WopiConfigErrors { get; set; }

        public List<string> OfficeServerErrors { get; set; }

        public List<string> UnknownErrors { get; set; }
    }
}
