using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Provides methods to control the FileAccessDataController
    /// </summary>
    public static class FileAccessDataController
    {
        /// <summary>
        /// Activates a server-side component that listens for events from Obnevio
        /// client applications regarding files being added to the Windows clipboard,
        /// removed from the Windows clipboard, or opened via Open Electronic Document
        /// or Open Electronic Document With action. When this data collection is activated,
        /// files are considered Risky when they are added to the clipboard, and
        /// considered Safe when the file has been opened. This can be used in conjunction
        /// with export policies to control where a file is exported to after it has
        /// been copied or opened.
        /// </summary>
        public static void StartCollecting(Server server)
        {
            // Both methods post to the same endpoint and differ only in the enable query value,
            // which is "1" here and "0" in StopCollecting.
            HttpUrl url = new HttpUrl("/+LF/internal/fileaccessdatacontrol");
            url.InsertQuery("enable", "1");
            // The session, the request and the response are each disposed by nested using blocks,
            // so nothing is left open even when an error is thrown.
            using (ServerSession ssn = server.GetServerSess())
            {
                using (HttpRequest indexreq = ssn.CreateRequest(url))
                {
                    indexreq.Method = "POST";
                    using (HttpResponse indexresp = ssn.SendRequest(indexreq))
                    {
                        // Only 200 OK counts as success here; any other status, including other
                        // 2xx codes, is decoded into an exception.
                        if (indexresp.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(indexresp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deactivates a server-side component that listens for events from Obnevio
        /// client applications regarding files being added to the Windows clipboard,
        /// removed from the Windows clipboard, or opened via Open Electronic Document
        /// or Open Electronic Document With action. When this data collection is
        /// deactivated, files are considered Unclassified for 'added/removed from clipboard'
        /// events and Safe for 'opened with' events.
        /// </summary>
        public static void StopCollecting(Server server)
        {
            // This uses the same endpoint as StartCollecting with enable set to "0", so both calls
            // have to stay in step if the URL changes.
            HttpUrl url = new HttpUrl("/+LF/internal/fileaccessdatacontrol");
            url.InsertQuery("enable", "0");
            using (ServerSession ssn = server.GetServerSess())
            {
                using (HttpRequest indexreq = ssn.CreateRequest(url))
                {
                    indexreq.Method = "POST";
                    using (HttpResponse indexresp = ssn.SendRequest(indexreq))
                    {
                        // As with StartCollecting, any status other than 200 OK becomes an
                        // exception built from the response.
                        if (indexresp.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(indexresp);
                        }
                    }
                }
            }
        }
    }
}
