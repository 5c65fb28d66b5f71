/*
 * Runs the shared request pipeline for WOPI handlers. Each request is logged and parsed, then its
 * proof signature is checked unless WopiDiscovery.ByPassRequestVerification is set. Next, the
 * subclass's ValidateAccess decides access, and the operation from the subclass's CreateOperation
 * is executed. Typed WOPI exceptions become specific HTTP status codes, with their headers copied
 * to the response. Any other failure becomes 500 with an X-WOPI-ServerError header. The finally
 * block logs timing, status, operation and request data on every path, including early returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Obnevio.MelriZa.Operations;
using WopiLogger;

namespace Obnevio.MelriZa
{
    public abstract class WopiHandlerBase : HttpTaskAsyncHandler
    {
        private const string Error_Invalid_Proof_Key = "Invalid proof key, actual: {0}";

        /// <summary>
        /// Returning false makes ASP.NET create a fresh handler for each request instead of reusing
        /// one.
        /// </summary>
        public override bool IsReusable
        {
            get { return false; }
        }

        public override async Task ProcessRequestAsync(HttpContext context)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Failures are stored here so the finally block logs each exception once, after the
            // response status is set.
            Exception exceptionToLog = null;
            HttpLogger logger = new HttpLogger("OperationHandler");
            // requestData and op stay null if parsing or creation fails, which is why the finally
            // block reads them through null-conditional access.
            WopiRequest requestData = null;
            OperationBase op = null;
            try
            {
                logger.LogInfoRequest(context.Request.HttpMethod, context.Request.Url, "");
                requestData = await WopiRequestFactory.ParseRequestAsync(context);
                if (!WopiDiscovery.ByPassRequestVerification)
                {
                    // CancellationToken.None means proof validation runs to completion even if the
                    // client disconnects.
                    ProofKeysHelper.ValidationResult proofResult = await ValidateWopiProofKeyAsync(requestData, CancellationToken.None);
                    if (!proofResult.IsValid)
                    {
                        logger.LogError("{Message}", "Invalid Proof Key");
                        ReturnServerError(context.Response, String.Format(Error_Invalid_Proof_Key, Convert.ToBase64String(proofResult.ExpectedProofArray)));
                        return;
                    }
                }

                // The write-access argument is always false at this point, so subclasses get no
                // write requirement from this pipeline.
                if (!ValidateAccess(requestData, false))
                {
                    logger.LogError("{Message}", "Invalid Token");
                    ReturnInvalidToken(context.Response);
                    return;
                }

                op = CreateOperation(context, requestData);
                if (op == null)
                {
                    ReturnUnsupported(context.Response);
                    return;
                }

                try
                {
                    // Catch clauses are tried top to bottom, so WopiException receives only cases
                    // not matched above, and the final Exception clause takes the rest.
                    await op.ExecuteAsync();
                }
                catch (WopiNotImplementedException e)
                {
                    // Each typed case copies the exception's headers, then sets only the status
                    // code, leaving StatusDescription unchanged.
                    exceptionToLog = SetResponseHeadersFromException(context, e);
                    ReturnStatus(context.Response, 501);
                    return;
                }
                catch (WopiUnautherizedException e)
                {
                    exceptionToLog = SetResponseHeadersFromException(context, e);
                    ReturnStatus(context.Response, 401);
                    return;
                }
                catch (WopiNotFoundException e)
                {
                    exceptionToLog = SetResponseHeadersFromException(context, e);
                    ReturnStatus(context.Response, 404);
                    return;
                }
                catch (WopiPreconditionFailedException e)
                {
                    exceptionToLog = SetResponseHeadersFromException(context, e);
                    ReturnStatus(context.Response, 412);
                    return;
                }
                catch (WopiBadRequestException e)
                {
                    exceptionToLog = SetResponseHeadersFromException(context, e);
                    ReturnStatus(context.Response, 400);
                    return;
                }
                catch (WopiConflictException e)
                {
                    exceptionToLog = SetResponseHeadersFromException(context, e);
                    ReturnStatus(context.Response, 409);
                    return;
                }
                catch (WopiRequestEntiryTooLargeException e)
                {
                    exceptionToLog = SetResponseHeadersFromException(context, e);
                    ReturnStatus(context.Response, 413);
                    return;
                }
                catch (WopiException e)
                {
                    exceptionToLog = SetResponseHeadersFromException(context, e);
                    ReturnStatus(context.Response, 500);
                    return;
                }
                catch (Exception e)
                {
                    // Non-WOPI exceptions from the operation put their message in the
                    // X-WOPI-ServerError header and return 500.
                    exceptionToLog = e;
                    ReturnServerError(context.Response, e.Message);
                    return;
                }
            }
            catch (Exception ex)
            {
                exceptionToLog = ex;
                ReturnServerError(context.Response, ex.Message);
                return;
            }
            finally
            {
                // The cast truncates, so 12.9 ms is logged as 12.
                int elapsedMs = (int)sw.Elapsed.TotalMilliseconds;
                string opName = op?.GetType().Name;
                // This runs even when the operation threw, so GetExecuteCompleteLogMessage must
                // cope with a partly executed operation.
                object opMessage = op?.GetExecuteCompleteLogMessage();

                if (exceptionToLog != null)
                {
                    logger.LogError(exceptionToLog);
                }
                logger.LogInfoResponse(elapsedMs, context.Response.StatusCode, "{event_name} {@EventLogMessage} {@WopiRequest}",
                    opName, opMessage, requestData);
            }
        }

        /// <summary>
        /// Copies every header from the exception to the response; a header that fails is skipped
        /// and the rest are still tried. Failure messages are joined and stored under
        /// "ExtraInfoException" in the exception's Data. For example, two failing headers A=x and
        /// B=y give "m1 Key=A, Value=x. m2 Key=B, Value=y." after Trim removes the trailing space.
        /// </summary>
        private static TException SetResponseHeadersFromException<TException>(HttpContext context, TException wopiException)
            where TException : Exception, IWopiException
        {
            string exceptionMessage = null;
            foreach (KeyValuePair<string, string> pair in wopiException.Headers)
            {
                try
                {
                    PutHeader(context.Response, pair.Key, pair.Value);
                }
                catch (Exception e)
                {
                    // Appending to a null string in C# treats the null as empty, so the first
                    // failure needs no separate start.
                    exceptionMessage += e.Message
                        + " Key=" + pair.Key + ", Value=" + pair.Value + ". ";
                }
            }
            if (exceptionMessage != null)
            {
                wopiException.Data.Add("ExtraInfoException", exceptionMessage.Trim());
            }
            return wopiException;
        }

        private static async Task<ProofKeysHelper.ValidationResult> ValidateWopiProofKeyAsync(WopiRequest request, CancellationToken cancellationToken)
        {
            // Passes the discovery lookup and refresh methods as delegates, so ProofKeysHelper
            // decides when to fetch or refresh discovery data.
            ProofKeysHelper.ValidationResult validationResult = await ProofKeysHelper.ValidateAsync(new ProofKeyValidationInput(request), WopiDiscovery.GetWopiDiscoveryResultAsync, WopiDiscovery.RefreshAsync, true, cancellationToken);
            return validationResult;
        }

        private protected abstract OperationBase CreateOperation(HttpContext context, WopiRequest requestData);
        private protected abstract bool ValidateAccess(WopiRequest requestData, bool writeAccessRequired);

        private static void ReturnSuccess(HttpResponse response)
        {
            ReturnStatus(response, 200, "Success");
        }

        private static void ReturnInvalidToken(HttpResponse response)
        {
            ReturnStatus(response, 401, "Invalid Token");
        }

        /// <summary>
        /// The header is set before the status, so the error text travels with the 500 response.
        /// </summary>
        private static void ReturnServerError(HttpResponse response, string error)
        {
            PutHeader(response, "X-WOPI-ServerError", error);
            ReturnStatus(response, 500, "Server Error");
        }

        private static void ReturnUnsupported(HttpResponse response)
        {
            ReturnStatus(response, 501, "Unsupported");
        }

        private static void ReturnStatus(
            HttpResponse response,
            int code,
            string description)
        {
            response.StatusCode = code;
            response.StatusDescription = description;
        }

        private static void ReturnStatus(
            HttpResponse response,
            int code)
        {
            response.StatusCode = code;
        }

        private static void PutHeader(HttpResponse response, string key, string value)
        {
            // The indexer replaces any existing value for the same header name rather than adding
            // a second one.
            response.Headers[key] = value;
        }
    }
}
