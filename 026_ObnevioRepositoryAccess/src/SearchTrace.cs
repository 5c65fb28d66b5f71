/*
 * Turns search tracing on or off on the server through POST requests to the searchtrace endpoint.
 * Each method builds its query from an id, a trace switch ("1" starts tracing, "0" stops it) and,
 * when starting, a trace path. Each call opens its own server session with GetServerSess and
 * disposes it when finished, so the methods share no state and can be called independently. The
 * All variants send -1 in place of a session id. A reply other than 200 OK is turned into an
 * exception by ProtocolUtil.DecodeError.
 */
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    public static class SearchTrace
    {
        /// <summary>
        /// Starts tracing for one session id and sends tracePath along as the path query value.
        /// </summary>
        public static void TraceSession(int sessionId, Server server, string tracePath)
        {
            var uri = new HttpUrl("/+LF/searchtrace");
            uri.InsertQuery("id", sessionId);
            uri.InsertQuery("trace", "1");
            uri.InsertQuery("path", tracePath);

            using (var sess = server.GetServerSess())
            {
                using (var req = sess.CreateRequest(uri))
                {
                    req.Method = "POST";

                    using (var response = sess.SendRequest(req))
                    {
                        // The response is disposed by the using block whether the status check
                        // passes or throws.
                        if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(response);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends trace=0 for the given id with no path, since a path is only sent when tracing
        /// starts.
        /// </summary>
        public static void StopTraceSession(int sessionId, Server server)
        {
            var uri = new HttpUrl("/+LF/searchtrace");
            uri.InsertQuery("id", sessionId);
            uri.InsertQuery("trace", "0");

            using (var sess = server.GetServerSess())
            {
                using (var req = sess.CreateRequest(uri))
                {
                    req.Method = "POST";

                    using (var response = sess.SendRequest(req))
                    {
                        if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(response);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same request as TraceSession, but the id is fixed at -1 instead of a caller's session
        /// id.
        /// </summary>
        public static void TraceAll(Server server, string tracePath)
        {
            var uri = new HttpUrl("/+LF/searchtrace");
            uri.InsertQuery("id", -1);
            uri.InsertQuery("trace", "1");
            uri.InsertQuery("path", tracePath);

            using (var sess = server.GetServerSess())
            {
                using (var req = sess.CreateRequest(uri))
                {
                    req.Method = "POST";

                    using (var response = sess.SendRequest(req))
                    {
                        if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(response);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends trace=0 with id -1, matching the id used by TraceAll.
        /// </summary>
        public static void StopTraceAll(Server server)
        {
            var uri = new HttpUrl("/+LF/searchtrace");
            uri.InsertQuery("id", -1);
            uri.InsertQuery("trace", "0");

            using (var sess = server.GetServerSess())
            {
                using (var req = sess.CreateRequest(uri))
                {
                    req.Method = "POST";

                    using (var response = sess.SendRequest(req))
                    {
                        if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(response);
                        }
                    }
                }
            }
        }
    }
}
