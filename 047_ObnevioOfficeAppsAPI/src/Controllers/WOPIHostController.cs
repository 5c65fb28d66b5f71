/*
 * Turns form posts into a page that opens a document in an Office Online action, and serves a JSON
 * list of supported extensions. Browse and Preview follow the same path: read and validate form
 * fields, ask WopiDiscovery for the action's base URL, point a WOPISrc at this host's /wopi/files
 * route, add the session context through CreateActionUrl, generate an access token and render the
 * OpenOffice view. Each action times itself and logs the request and the response. Any exception
 * is logged and returned through ReturnServerError with its message.
 */
using Obnevio.MelriZa;
using Obnevio.OfficeAppsAPI.Models; 
using Obnevio.OfficeAppsAPI.Utils;
using Obnevio.RepositoryAccess;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace Obnevio.OfficeAppsAPI.Controllers
{
  public class WOPIHostController : CommonController
  {
    /// <summary>
    /// View name rendered by both Browse and Preview with an OfficeActionListModel.
    /// </summary>
    private const string OPENOFFICE = "OpenOffice";

    /// <summary>
    /// Generates the Form for Office document editing/viewing.
    /// </summary>
    /// <returns>
    /// A html form which will be submitted to OfficeOnline server by the client-side Javascript.
    /// </returns>
    [HttpPost]
    public async Task<ActionResult> Browse(CancellationToken cancellationToken)
    {
      Stopwatch stopWatch = new Stopwatch();
      stopWatch.Start();

      Exception exceptionToLog = null;
      var context = System.Web.HttpContext.Current;
      ControllerLogger logger = new ControllerLogger(this);

      OfficeActionListModel model = null;

      int entryId = 0;
      int version = 0;

      // Before any parsing, the request log drops the access_token and password form keys,
      // compared case-insensitively, so those values are not written out.
      try
      {
        // Log Request
        logger.LogInfoRequest(
          this.Request.HttpMethod,
          this.Request.Url,
          "{WopiAction} {@Form}",
          Request.Form[PARAM_MODE],
          this.Request.Form.AllKeys
            .Where(k => !string.Equals(k, PARAM_ACCESS_TOKEN, StringComparison.OrdinalIgnoreCase) && !string.Equals(k, PARAM_PASSWORD, StringComparison.OrdinalIgnoreCase))
            .ToDictionary(k => k, k => this.Request.Form[k]));

        // Get file repository id, entry id, and version.
        if (!FileInfoUtils.TryExtractFileId(this.Request.Form[PARAM_FILE_ID], out entryId, out version))
        {
          // An absent or unparsable file_id ends here, and the catch below returns this message as
          // a server error.
          throw new Exception(EXCEPTION_FILE_ID_MISSING);
        }

        string server = this.Request.Form[PARAM_SERVER];
        if (string.IsNullOrEmpty(server))
        {
          throw new Exception(EXCEPTION_UNKNOWN_SERVER);
        }

        // Port stays 0 when the field is absent, and a non-numeric value makes int.Parse throw
        // into the catch.
        int port = 0;
        string port_str = this.Request.Form[PARAM_PORT];
        if (!string.IsNullOrEmpty(port_str))
        {
          port = int.Parse(port_str);
        }

        string useSSL_str = this.Request.Form[PARAM_SSL];
        bool useSSL = false;
        if (!string.IsNullOrEmpty(useSSL_str))
        {
          // bool.Parse accepts only "true" or "false", in any case; other text throws.
          useSSL = bool.Parse(useSSL_str);
        }

        string repository = this.Request.Form[PARAM_REPOSITORY];
        if (string.IsNullOrEmpty(repository))
        {
          throw new Exception(EXCEPTION_UNKNOWN_REPOSITORY);
        }

        string repositoryDisplayName = this.Request.Form[PARAM_REPOSITORY_DISPLAY_NAME];
        if (string.IsNullOrEmpty(repositoryDisplayName))
        {
          // The display name falls back to the repository name, so the token always carries a
          // non-empty display name.
          repositoryDisplayName = repository;
        }

        string lfAccessToken = this.Request.Form[PARAM_ACCESS_TOKEN];

        string host = this.Request.Form[PARAM_HOST];
        // With no mode, the action is the enum's zero value. Enum.Parse ignores case but throws on
        // a name that is not defined.
        WopiActionName lfAction = default(WopiActionName);
        string modeStr = CleanString(this.Request.Form[PARAM_MODE]);
        if (!string.IsNullOrEmpty(modeStr))
        {
          lfAction = (WopiActionName)Enum.Parse(typeof(WopiActionName), modeStr, true);
        }

        var sessionCtx = new MelriZa.WopiSessionContext();
        string readOnly_str = this.Request.Form[PARAM_READONLY];
        if (!string.IsNullOrEmpty(readOnly_str))
        {
          // Convert.ToBoolean on a string accepts "true" or "false" in any case. Without the
          // field, the session context's default is kept.
          sessionCtx.ReadOnly = Convert.ToBoolean(readOnly_str);
        }

        string capability_str = this.Request.Form[PARAM_CAPABILITY];
        if (string.IsNullOrEmpty(capability_str))
        {
          // An absent capability field becomes int.MaxValue rather than 0, while a given value
          // must parse as a decimal integer.
          sessionCtx.HostCapabilities = int.MaxValue;
        }
        else
        {
          sessionCtx.HostCapabilities = int.Parse(capability_str);
        }

        long accessTokenTTL = 0;
        string accessTokenTTL_str = this.Request.Form[PARAM_ACCESS_TOKEN_TTL];
        if (!string.IsNullOrEmpty(accessTokenTTL_str))
        {
          // The TTL is not checked; it is passed through to the model as given, or as 0 when
          // absent.
          accessTokenTTL = long.Parse(accessTokenTTL_str);
        }

        // A null or empty URL covers both an extension/action pair that discovery does not list
        // and an unreachable discovery source, and both give the same administrator message.
        string baseUrl = await WopiDiscovery.GetActionUrlAsync(this.Request.Form[PARAM_EXTENSION], lfAction, null, this.Request.Form, cancellationToken);
        if (string.IsNullOrEmpty(baseUrl))
        {
          throw new Exception(EXCEPTION_WOPI_ACTION_NOT_SUPPORTED);
        }

        string requestServerUrl = await GetRequestServerUrlAsync(this.Request);
        // Url.Content("~") is the app's virtual root. For an app at /lf it is "/lf/", trimmed to
        // "lf", giving "S/lf" for server URL S. At the site root it is "/", trimmed to "", so "S/"
        // is cut back to "S" by TrimEnd.
        string requestServerUri = string.Format("{0}/{1}", requestServerUrl, Url.Content("~").Trim('/')).TrimEnd('/');
        string fileKey = FileInfoUtils.CreateUrlEncodedWopiUniqueFileId(repository, entryId, version);
        // The file key is already URL-encoded from repository, entry and version. CreateActionUrl
        // escapes the whole WOPISrc again when placing it in the query.
        string wopiSrc = String.Format("{0}/wopi/files/{1}", requestServerUri, fileKey);
        string actionUrl = CreateActionUrl(sessionCtx, baseUrl, wopiSrc);

        // The token bundles the caller's token with the server, port, SSL flag, repository, host
        // and display name.
        string accessToken = WOPIAccessTokenUtils.GenerateAccessToken(lfAccessToken, server, port, useSSL, repository, host, repositoryDisplayName);

        // Set model and send the confirmation
        model = new OfficeActionListModel();
        model.AccessToken = accessToken;
        model.AccessTokenTTL = accessTokenTTL;
        model.ActionUrl = actionUrl;
        ViewBag.mode = modeStr;
        // Scheme, host and port of the referring page, or "*" when the request has no Referer
        // header.
        ViewBag.parentOrigin = this.Request.UrlReferrer?.GetLeftPart(UriPartial.Authority) ?? "*";

        return View(OPENOFFICE, model);
      }
      catch (Exception ex)
      {
        exceptionToLog = ex;
        return ReturnServerError(this.Response, ex.Message);
      }
      finally
      {
        int duration = (int)stopWatch.Elapsed.TotalMilliseconds;
        if (exceptionToLog != null)
        {
          logger.LogError(exceptionToLog);
        }
        // The model is still null here if the request failed before it was built.
        logger.LogInfoResponse(duration, this.Response.StatusCode, "{@OfficeActionListModel}", model);
      }
    }

    /// <summary>
    /// Generates the urlsrc for all extensions that are supported by office online
    /// </summary>
    /// <returns>
    /// actions - a List of OfficeActionModels.
    /// </returns>
    [HttpGet]
    public async Task<ActionResult> Discovery(CancellationToken cancellationToken)
    {
      Stopwatch stopWatch = new Stopwatch();
      stopWatch.Start();

      Exception exceptionToLog = null;
      var context = System.Web.HttpContext.Current;
      ControllerLogger logger = new ControllerLogger(this);

      List<OfficeActionModel> actions = null;

      try
      {
        // Log Request
        logger.LogInfoRequest(this.Request.HttpMethod, this.Request.Url, "");

        // Created inside the try, so a failure in discovery leaves an empty list, or a null one if
        // creation never ran, for the response log.
        actions = new List<OfficeActionModel>();

        var wopiDiscoveryResult = await WopiDiscovery.GetWopiDiscoveryResultAsync(cancellationToken);

        foreach (var supportedActionsForFileExt in wopiDiscoveryResult.ExtToSupportedActionMap)
        {
          var supportedActions = supportedActionsForFileExt.Value;
          var fileExtension = supportedActionsForFileExt.Key;
          // Extensions whose discovery entry or action map is null are left out of the list.
          if (supportedActions != null && supportedActions.ActionNameToUrlSrc != null)
          {
            actions.Add(new OfficeActionModel()
            {
              Actions = supportedActions.ActionNameToUrlSrc.Keys.Select(r => r.ToString()).ToArray(),
              AppName = supportedActions.AppName,
              Extension = fileExtension
            });
          }
        }

        // MVC's Json result refuses GET requests by default, so AllowGet is needed for this
        // GET-only action.
        return Json(actions, JsonRequestBehavior.AllowGet);
      }
      catch (Exception ex)
      {
        exceptionToLog = ex;
        return ReturnServerError(this.Response, ex.Message);
      }
      finally
      {
        int duration = (int)stopWatch.Elapsed.TotalMilliseconds;
        if (exceptionToLog != null)
        {
          logger.LogError(exceptionToLog);
        }
        logger.LogInfoResponse(duration, this.Response.StatusCode, "{@DiscoveryActions}", actions);
      }
    }

    /// <summary>
    /// Generates the Form for Office Document URL preview.
    /// </summary>
    /// <returns>
    /// A html form which will be submitted to OfficeOnline server by the client-side Javascript.
    /// </returns>
    [HttpPost]
    public async Task<ActionResult> Preview(CancellationToken cancellationToken)
    {
      Stopwatch stopWatch = new Stopwatch();
      stopWatch.Start();

      Exception exceptionToLog = null;
      var context = System.Web.HttpContext.Current;
      ControllerLogger logger = new ControllerLogger(this);

      OfficeActionListModel model = null;
      string mode = null;
      string actionUrl = null;
      string wopiSrc = null;

      try
      {
        // Log Request
        logger.LogInfoRequest(this.Request.HttpMethod, this.Request.Url, "{WopiAction} {@Form}", Request.Form[PARAM_MODE], this.Request.Form.AllKeys.ToDictionary(k => k, k => this.Request.Form[k]));

        // Get FileName, FileUrl, FileSize and UserName

        string fileName = this.Request.Form[PARAM_FILE_NAME];

        long fileSize = 0;
        string fileSize_str = this.Request.Form[PARAM_FILE_SIZE];
        if (!string.IsNullOrEmpty(fileSize_str))
        {
          // A non-numeric file size throws into the catch, and an absent one stays 0.
          fileSize = long.Parse(fileSize_str);
        }

        string fileUrl = this.Request.Form[PARAM_FILE_URL];
        string userName = this.Request.Form[PARAM_USER_NAME];

        WopiActionName lfAction = default(WopiActionName);
        // Unlike Browse, the mode value is parsed as posted, without CleanString.
        mode = this.Request.Form[PARAM_MODE];
        if (!string.IsNullOrEmpty(mode))
        {
          lfAction = (WopiActionName)Enum.Parse(typeof(WopiActionName), mode, true);
        }

        var sessionCtx = new MelriZa.WopiSessionContext();
        // Preview is always read-only, and no readonly field is read from the form.
        sessionCtx.ReadOnly = true;
        string capability_str = this.Request.Form[PARAM_CAPABILITY];
        if (string.IsNullOrEmpty(capability_str))
        {
          sessionCtx.HostCapabilities = int.MaxValue;
        }
        else
        {
          sessionCtx.HostCapabilities = int.Parse(capability_str);
        }

        long accessTokenTTL = 0;
        string accessTokenTTL_str = this.Request.Form[PARAM_ACCESS_TOKEN_TTL];
        if (!string.IsNullOrEmpty(accessTokenTTL_str))
        {
          accessTokenTTL = long.Parse(accessTokenTTL_str);
        }

        // Get UrlSrc from Office and send back as Post Response Html which should contain URLSrc in action:
        // Sample urlsrc is:  http://onenote.officeapps.live.com/we/OneNoteFrame.aspx?&ui=en-US
        var extension = FileInfoUtils.GetFileExtension(fileName);
        // The extension comes from the posted file name rather than from an extension field.
        var baseUrl = await WopiDiscovery.GetActionUrlAsync(extension, lfAction, null, this.Request.Form, cancellationToken);
        if (string.IsNullOrEmpty(baseUrl))
        {
          throw new Exception(EXCEPTION_WOPI_ACTION_NOT_SUPPORTED);
        }

        string requestServerUrl = await GetRequestServerUrlAsync(this.Request);
        string requestServerUri = string.Format("{0}/{1}", requestServerUrl, Url.Content("~").Trim('/')).TrimEnd('/');
        // No repository entry backs this file, so the id is "orphan" followed by the current UTC
        // tick count, which is only letters and digits and needs no encoding.
        wopiSrc = String.Format("{0}/wopi/files/orphan{1}", requestServerUri, DateTime.UtcNow.Ticks);
        actionUrl = CreateActionUrl(sessionCtx, baseUrl, wopiSrc);

        // Get accessToken and set model and send the confirmation
        string accessToken = WOPIAccessTokenUtils.GenerateAccessToken(fileName, fileSize, fileUrl, userName, extension);
        model = new OfficeActionListModel();
        model.AccessToken = accessToken;
        model.AccessTokenTTL = accessTokenTTL;
        model.ActionUrl = actionUrl;

        // Unlike Browse, no mode or parentOrigin is put in the ViewBag here.
        return View(OPENOFFICE, model);
      }
      catch (Exception ex)
      {
        exceptionToLog = ex;
        return ReturnServerError(this.Response, ex.Message);
      }
      finally
      {
        int duration = (int)stopWatch.Elapsed.TotalMilliseconds;
        if (exceptionToLog != null)
        {
          logger.LogError(exceptionToLog);
        }
        logger.LogInfoResponse(duration, this.Response.StatusCode, "{@OfficeActionListModel}", model);
      }
    }

    #region Private Methods
    /// <summary>
    /// Appends the WOPISrc and the serialized session context to the action url.
    /// </summary>
    private static string CreateActionUrl(MelriZa.WopiSessionContext sessionCtx, string baseUrl, string wopiSrc)
    {
      // The base URL may already carry a query. For "X?ui=en-US" the result is
      // "X?ui=en-US&WOPISrc=…&sc=…", and for a plain "X" it is "X?WOPISrc=…&sc=…".
      string actionUrl;
      if (baseUrl.Contains("?"))
      {
        // Only WOPISrc is escaped here. The sc value is inserted exactly as
        // WopiSessionContext.Serialize returns it.
        actionUrl = String.Format("{0}&WOPISrc={1}&sc={2}", baseUrl, Uri.EscapeDataString(wopiSrc), MelriZa.WopiSessionContext.Serialize(sessionCtx));
      }
      else
      {
        actionUrl = String.Format("{0}?WOPISrc={1}&sc={2}", baseUrl, Uri.EscapeDataString(wopiSrc), MelriZa.WopiSessionContext.Serialize(sessionCtx));
      }
      return actionUrl;
    }
    #endregion

    #region Constants
    /// <summary>
    /// Form field names read by Browse and Preview. PARAM_PASSWORD is referenced only by Browse's
    /// log filter.
    /// </summary>
    private const string PARAM_FILE_ID = "file_id";
    private const string PARAM_SERVER = "server";
    private const string PARAM_PORT = "port";
    private const string PARAM_SSL = "ssl";
    private const string PARAM_REPOSITORY = "repository";
    private const string PARAM_USERNAME = "username";
    private const string PARAM_USER_NAME = "user_name";
    private const string PARAM_PASSWORD = "password";
    private const string PARAM_ACCESS_TOKEN = "access_token";
    private const string PARAM_HOST = "host";
    private const string PARAM_MODE = "mode";
    private const string PARAM_READONLY = "readonly";
    private const string PARAM_CAPABILITY = "capability";
    private const string PARAM_ACCESS_TOKEN_TTL = "access_token_ttl";
    private const string PARAM_EXTENSION = "extension";
    private const string PARAM_FILE_NAME = "file_name";
    private const string PARAM_FILE_SIZE = "file_size";
    private const string PARAM_FILE_URL = "file_url";
    private const string PARAM_REPOSITORY_DISPLAY_NAME = "repository_display_name";

    /// <summary>
    /// These texts become the body of the server-error response through the shared catch blocks.
    /// </summary>
    private const string EXCEPTION_FILE_ID_MISSING = "Parameter 'file_id' is missing or invalid.";
    private const string EXCEPTION_UNKNOWN_SERVER = "Unknown server.";
    private const string EXCEPTION_UNKNOWN_REPOSITORY = "Unknown repository.";
    private const string EXCEPTION_WOPI_ACTION_NOT_SUPPORTED = "Your Office Online Server is not configured or cannot be reached. Please contact your Obnevio administrator for assistance in enabling preview for Microsoft Office documents.";
    #endregion
  }
}
