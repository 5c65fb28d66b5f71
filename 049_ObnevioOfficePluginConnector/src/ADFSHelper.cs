/*
 * Obtains a session key by walking an ADFS sign-on flow over HTTP and posting the resulting SAML
 * form to its target. DoWork drives GetSessionKey, which GETs URLs by following Location headers,
 * then scrapes SAMLResponse, RelayState and the form action from the last page, POSTs them, and
 * reads SessionKey from a JSON reply. The worker mutates m_statusObj, and UpdateStatus copies it
 * into m_progressObj, which GetStatus returns under the same lock so another thread can poll
 * progress. Cancel sets a flag that is checked before and after each GET.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace Obnevio.OfficePlugin.Connector
{
    /// <summary>
    /// Helper class for performing ADFS server Single sign-on
    /// </summary>
    public class ADFSHelper
    {
        /// <summary>
        /// Must hold the ADFSUrl and ClientVersion keys; DoWork clears it at the end, and because
        /// only the reference is stored, the caller's own dictionary is emptied too.
        /// </summary>
        protected Dictionary<string, string> m_options;
        /// <summary>
        /// When set, GetSessionKey returns an empty string, so DoWork then reports State Done with
        /// an empty CloudToken.
        /// </summary>
        protected bool m_cancel;
        /// <summary>
        /// Working dictionary, mutated in place during the run; keys such as CurrentAction,
        /// ResponseBody and ResponseCode accumulate and are never removed.
        /// </summary>
        private Dictionary<string, string> m_statusObj = new Dictionary<string, string>();
        /// <summary>
        /// Snapshot handed to readers; UpdateStatus replaces it wholesale instead of sharing the
        /// working dictionary.
        /// </summary>
        private Dictionary<string, string> m_progressObj = new Dictionary<string, string>();

        public ADFSHelper(Dictionary<string, string> options)
        {
            m_options = options;
        }

        public void DoWork()
        {
            try
            {
                m_statusObj["MessageType"] = "State";
                m_statusObj["State"] = "Running";
                UpdateStatus(m_statusObj);

                // A missing option key throws KeyNotFoundException here, which lands in the catch
                // below like any network failure.
                m_statusObj["CloudToken"] = GetSessionKey(m_options["ADFSUrl"], m_options["ClientVersion"]);
                m_statusObj["MessageType"] = "State";
                m_statusObj["State"] = "Done";
                UpdateStatus(m_statusObj);
            }
            catch (Exception ex)
            {
                // The error is added to the last snapshot, so State keeps whatever it last held
                // (normally Running) alongside ErrorMessage.
                SetError(ex);
            }
            m_options.Clear();
        }

        private string GetSessionKey(string origUrl, string clientVersion)
        {
            // One cookie jar is shared by every GET and the final POST, so cookies set during the
            // redirect chase are sent with the form post.
            CookieContainer jar = new CookieContainer();
            // Holds the URL for the next GET; it is emptied when a response has no Location
            // header, which ends the chase.
            StringBuilder nextUrl = new StringBuilder(origUrl);
            do
            {
                if (m_cancel)
                {
                    return "";
                }

                m_statusObj["CurrentAction"] = "GET " + nextUrl.ToString();
                UpdateStatus(m_statusObj);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(nextUrl.ToString());
                request.CookieContainer = jar;
                request.Accept = "*/*";
                // HttpWebRequest follows 3xx responses itself, so the manual Location handling
                // below only sees Location headers on the final response.
                request.AllowAutoRedirect = true;
                // Sends the current Windows identity, letting the server use integrated
                // authentication.
                request.UseDefaultCredentials = true;
                request.UserAgent = string.Format("Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.2; WOW64; Trident/6.0) ({0})", clientVersion);
                request.Timeout = 60 * 1000;
                request.Method = "GET";
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                string responseBody = ReadResponseBody(response);
                m_statusObj["ResponseBody"] = responseBody;
                UpdateStatus(m_statusObj);

                // GetResponse already throws WebException for error statuses; this additionally
                // rejects other non-200 codes such as 204.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new Exception(string.Format("HTTP {0} {1}", (int)response.StatusCode, response.StatusCode.ToString()));
                }

                string[] locations = response.Headers.GetValues("Location");
                if (locations != null && locations.Length > 0)
                {
                    // Each pass clears nextUrl, so with several Location values only the last one
                    // is used.
                    foreach (string location in locations)
                    {
                        // relative url
                        if (location.StartsWith("/"))
                        {
                            string domain = nextUrl.ToString().Substring(0, nextUrl.ToString().IndexOf("/adfs/ls"));
                            nextUrl.Clear();
                            nextUrl.Append(domain);
                            nextUrl.Append(location);
                        }// absolute url
                        else
                        {
                            nextUrl.Clear();
                            nextUrl.Append(location);
                        }
                    }
                }
                else
                {
                    nextUrl.Clear();
                }

                if (m_cancel)
                {
                    return "";
                }
                // If no redirect occured, continue
                if (nextUrl.Length == 0)
                {
                    // The last page is expected to be an HTML form; each extractor throws if its
                    // field is missing.
                    string samlResponse = ExtractSamlResponseXml(responseBody);
                    string relayState = ExtractRelayState(responseBody);
                    string destinationUrl = ExtractDestinationUrl(responseBody);

                    HttpWebRequest postRequest = (HttpWebRequest)WebRequest.Create(destinationUrl.ToString());
                    postRequest.CookieContainer = jar;
                    postRequest.Accept = "text/plain;application/json";
                    postRequest.AllowAutoRedirect = true;
                    postRequest.UseDefaultCredentials = true;
                    postRequest.UserAgent = string.Format("Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.2; WOW64; Trident/6.0) ({0})", clientVersion);
                    postRequest.Timeout = 60 * 1000;
                    postRequest.Method = "POST";
                    postRequest.ContentType = "application/x-www-form-urlencoded";

                    StringBuilder postBody = new StringBuilder();
                    // Escaping keeps characters such as '+', '/' and '=' intact through form
                    // decoding, and the escaped text is pure ASCII.
                    postBody.AppendFormat("SAMLResponse={0}&RelayState={1}",
                        Uri.EscapeDataString(samlResponse), Uri.EscapeDataString(relayState));
                    byte[] rawPostBody = Encoding.ASCII.GetBytes(postBody.ToString());
                    postRequest.ContentLength = rawPostBody.Length;
                    using (Stream stream = postRequest.GetRequestStream())
                    {
                        stream.Write(rawPostBody, 0, rawPostBody.Length);
                    }

                    m_statusObj["CurrentAction"] = "GET " + destinationUrl.ToString();
                    UpdateStatus(m_statusObj);

                    HttpWebResponse postResponse = null;
                    // For HTTP error statuses the exception carries the response, so its body and
                    // code are still reported below.
                    try
                    {
                        postResponse = (HttpWebResponse)postRequest.GetResponse();
                    }
                    catch (WebException ex)
                    {
                        postResponse = (HttpWebResponse)ex.Response;
                    }

                    string postResponseBody = ReadResponseBody(postResponse);
                    m_statusObj["ResponseBody"] = postResponseBody;
                    m_statusObj["ResponseCode"] = string.Format("HTTP {0} {1}", (int)postResponse.StatusCode, postResponse.StatusCode.ToString());

                    UpdateStatus(m_statusObj);
                    // A non-empty text/plain body is treated as the server's error message and
                    // thrown before the status check, so its text becomes ErrorMessage.
                    if (postResponse.ContentType.Contains("text/plain") && !string.IsNullOrEmpty(postResponseBody))
                    {
                        throw new Exception(postResponseBody);
                    }
                    if (postResponse.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception(string.Format("HTTP {0} {1}", (int)postResponse.StatusCode, postResponse.StatusCode.ToString()));
                    }
                    // Only a JSON reply yields the key; any other content type is an error even
                    // with HTTP 200.
                    if (postResponse.ContentType.Contains("application/json"))
                    {
                        return ExtractSessionKey(postResponseBody);
                    }
                    else
                    {
                        throw new Exception(string.Format("Invalid server response (expected json, got {0})", postResponse.ContentType));
                    }
                }
            } while (nextUrl.Length > 0);
            throw new InvalidOperationException("Unable to get a SAMLP response from ADFS");
        }

        private string ExtractSamlResponseXml(string responseBody)
        {
            // Matches SAMLResponse, then any run of non-word characters, then value="..."; for
            // name="SAMLResponse" value="abc" it yields abc, and only the first match is used.
            Regex regex = new Regex("SAMLResponse\\W+value\\=\\\"([^\\\"]+)\\\"");
            foreach (Match r in regex.Matches(responseBody))
            {
                return r.Groups[1].Value;
            }
            throw new Exception("Error parsing response (SAMLResponse)");
        }

        private string ExtractRelayState(string responseBody)
        {
            // Same pattern as the SAMLResponse extractor, applied to the RelayState field.
            Regex regex = new Regex("RelayState\\W+value\\=\\\"([^\\\"]+)\\\"");
            foreach (Match r in regex.Matches(responseBody))
            {
                return r.Groups[1].Value;
            }
            throw new Exception("Error parsing response (RelayState)");
        }

        private string ExtractDestinationUrl(string responseBody)
        {
            // Takes the first action="..." on the page, so if the page has several forms, the
            // first one wins.
            Regex regex = new Regex("action=\\\"([^\\\"]+)\\\"");
            foreach (Match r in regex.Matches(responseBody))
            {
                return r.Groups[1].Value;
            }
            throw new Exception("Error parsing response (action url)");
        }

        private string ExtractSessionKey(string responseBody)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // The body must be a flat JSON object with string values; a missing SessionKey throws
            // KeyNotFoundException.
            Dictionary<string, string> responseProfile = serializer.Deserialize<Dictionary<string, string>>(responseBody);
            return responseProfile["SessionKey"];
        }

        /// <summary>
        /// Any failure, including a null response, yields an empty string instead of an exception,
        /// and the body is always decoded as UTF-8 whatever charset the server declares.
        /// </summary>
        private string ReadResponseBody(HttpWebResponse response)
        {
            try
            {
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Copies the input so that later edits to the worker's dictionary do not change what
        /// readers already hold; lock(this) pairs with GetStatus, SetError and SetErrorMessage.
        /// </summary>
        public void UpdateStatus(Dictionary<string, string> progressObj)
        {
            lock (this)
            {
                m_progressObj = new Dictionary<string, string>(progressObj);
            }
        }

        public void SetErrorMessage(string errMsg)
        {
            lock (this)
            {
                if (m_progressObj == null)
                {
                    m_progressObj = new Dictionary<string, string>();
                }
                m_progressObj["ErrorMessage"] = errMsg;
            }
        }

        /// <summary>
        /// ErrorMessage gets only the outer message, while ExtendedErrorInfo walks the
        /// InnerException chain, e.g. an exception with one inner exception produces two Message
        /// and Stack trace pairs.
        /// </summary>
        public void SetError(Exception ex)
        {
            lock (this)
            {
                if (m_progressObj == null)
                {
                    m_progressObj = new Dictionary<string, string>();
                }
                m_progressObj["ErrorMessage"] = ex.Message;
                StringBuilder sb = new StringBuilder();
                try
                {
                    Exception inner = ex;
                    while (inner != null)
                    {
                        sb.AppendLine(string.Format("  Message: {0}", inner.Message));
                        sb.AppendLine(string.Format("  Stack trace: {0}", inner.StackTrace));
                        inner = inner.InnerException;
                    }
                }
                catch (Exception) { }
                m_progressObj["ExtendedErrorInfo"] = sb.ToString();
            }
        }

        /// <summary>
        /// Returns the current snapshot itself; a later UpdateStatus swaps in a new dictionary, but
        /// SetError and SetErrorMessage write into the one already returned.
        /// </summary>
        public Dictionary<string, string> GetStatus()
        {
            lock (this)
            {
                return m_progressObj;
            }
        }

        /// <summary>
        /// Takes effect only at the checkpoints in GetSessionKey; a request already in flight runs
        /// until it completes or hits its 60-second timeout, and the POST phase is not interrupted.
        /// </summary>
        public void Cancel()
        {
            m_cancel = true;
        }
    }
}
