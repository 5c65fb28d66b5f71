/*
 * Renders a status page showing a health-check body, when it was fetched and a build number. The
 * body is fetched over HTTP from this same server and cached in static fields shared by every
 * request in the process, so it is refetched at most once per ten-second interval.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Obnevio.MelriZa;
using Obnevio.OfficeAppsAPI.Utils;

namespace Obnevio.OfficeAppsAPI.Controllers
{
  public class ObnevioIntegrationController : CommonController
  {
    private static readonly TimeSpan s_RefreshInterval = TimeSpan.FromSeconds(10);
    private static string s_HealthCheckLastValue;
    private static DateTime s_LastTimeOfHealthCheck;

    public async Task<ActionResult> Home(CancellationToken cancellationToken)
    {
      Stopwatch stopWatch = new Stopwatch();
      stopWatch.Start();

      Exception exceptionToLog = null;
      var context = System.Web.HttpContext.Current;
      var logger = new ControllerLogger(this);

      try
      {
        // Log Request
        logger.LogInfoRequest(this.Request.HttpMethod, this.Request.Url, "");

        ViewBag.HealthCheck = await GetHealthCheckAsync(context, cancellationToken);
        // The cached time is stored in UTC, so it is converted to the server's local time for
        // display.
        ViewBag.LastHealthCheckTime = s_LastTimeOfHealthCheck.ToLocalTime().ToString();
        ViewBag.BuildNumber = HealthCheckController.GetOffice365IntegrationsVersion();

        return View();
      }
      catch (Exception ex)
      {
        exceptionToLog = ex;
        // The exception is kept so that finally can log it, and finally also records the duration
        // and status code on every path.
        return ReturnServerError(this.Response, ex.Message);
      }
      finally
      {
        int duration = (int)stopWatch.Elapsed.TotalMilliseconds;
        if (exceptionToLog != null)
        {
          logger.LogError(exceptionToLog);
        }
        logger.LogInfoResponse(duration, this.Response.StatusCode, "");
      }
    }

    private async Task<string> GetHealthCheckAsync(HttpContext httpContext, CancellationToken cancellationToken)
    {
      if (s_HealthCheckLastValue == null || DateTime.UtcNow - s_LastTimeOfHealthCheck > s_RefreshInterval)
      {
        // Stamping the time before the await means that, once a body is cached, requests arriving
        // during the fetch pass the age test and reuse the previous body.
        s_LastTimeOfHealthCheck = DateTime.UtcNow;
        System.Net.Http.HttpClient client = WopiFileUtil.GetHttpClientSingletonNoCertValidation();
        HttpRequest request = httpContext.Request;
        // Keeps the incoming URL's scheme and path and swaps only the host and port for the
        // server's local address and port, so the call goes straight to this server.
        Uri localUri = new UriBuilder(request.Url)
        {
          Host = request.ServerVariables["LOCAL_ADDR"],
          Port = int.Parse(request.ServerVariables["SERVER_PORT"])
        }.Uri;
        // Joins with exactly one slash: an AbsoluteUri ending in '/' gets 'healthcheck/index', and
        // any other gets '/healthcheck/index'.
        string url = (localUri.AbsoluteUri ?? "").EndsWith("/")
          ? localUri.AbsoluteUri + "healthcheck/index"
          : localUri.AbsoluteUri + "/healthcheck/index";

        using (HttpResponseMessage healthCheckResponse = await client.GetAsync(url, cancellationToken))
        {
          s_HealthCheckLastValue = (await healthCheckResponse.Content.ReadAsStringAsync());
        }
        s_LastTimeOfHealthCheck = DateTime.UtcNow;
      }

      return s_HealthCheckLastValue;
    }
  }
}
