/*
 * Manages a server-side registry of external queue paths and a per-queue allow list of account
 * identifiers, over HTTP against a single endpoint path. Each method checks its arguments, opens a
 * session from the given Server, and builds a URL on that endpoint whose query parameters choose
 * the operation. It then sends the request and throws the decoded error for any status other than
 * 200 OK. Registering returns a numeric queue id parsed from the response XML, and that id is the
 * key for unregistering and for adding, removing and listing allow-list accounts. Sessions,
 * requests and responses are disposed by nested using blocks, so no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.HttpClient;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    public static class ExternalQueueSecurity
    {
        /// <summary>
        /// Every element read or written here must carry this namespace, and names are matched by
        /// exact string comparison against it.
        /// </summary>
        private const string CrNamespace = "http://obnevio.com/namespaces/cr/";

        /// <summary>
        /// Register an external queue path. Queue path must be unique.
        /// </summary>
        /// <param name="queuePath"></param>
        /// <param name="server"></param>
        public static int RegisterExternalQueuePath( string queuePath, Server server )
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // -1 marks that no id has been parsed yet. A response whose queueid element literally
            // contains -1 is therefore treated as malformed too.
            int queueId = -1;

            // The server is checked before queuePath, so a call with both arguments invalid
            // reports the server.
            if( server == null )
            {
                throw new ArgumentNullException( "server" );
            }

            // An empty path is rejected as well as null, and both cases raise
            // ArgumentNullException.
            if ( string.IsNullOrEmpty(queuePath) )
            {
                throw new ArgumentNullException( "queuePath" );
            }

            using( ServerSession serverSess = server.GetServerSess() )
            {
                HttpUrl url = new HttpUrl( "/+LF/externalqueuesecurity" );
                // The path travels only in the query string. No request body is written, despite
                // the XML content type set below.
                url.InsertQuery( "queuepath", queuePath );

                using( HttpRequest httpReq = serverSess.CreateRequest(url) )
                {
                    // A POST carrying queuepath, with no queueid and no delete flag, is the
                    // registration form of the request. The other POSTs here differ only in their
                    // query parameters or body.
                    httpReq.Method = "POST";
                    httpReq.ContentType = "application/xml; charset=\"utf-8\"";

                    using( HttpResponse httpResp = serverSess.SendRequest(httpReq) )
                    {
                        // Any other status, including other 2xx codes, goes to
                        // ProtocolUtil.DecodeError, and the exception it returns is thrown here.
                        if (httpResp.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(httpResp);
                        }

                        // The reader scans forward for the first queueid element in the namespace.
                        // Any other content in the response is ignored.
                        System.Xml.XmlReader reader = XmlUtil.GetStdReader(httpResp.GetResponseStream());

                        // read till the next queueid element
                        if (reader.ReadToFollowing("queueid", CrNamespace))
                            queueId = reader.ReadElementContentAsInt();

                        // The reader is closed before the id check, so the malformed-data path
                        // does not leave it open.
                        reader.Close();

                        // check if we found a queue id
                        if (queueId == -1)
                        {
                            // Reached when the response has no queueid element in the namespace.
                            // For example, an empty document leaves queueId at -1. Non-numeric
                            // content instead fails inside ReadElementContentAsInt with the
                            // reader's own exception.
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                        }
                    }
                }
            }

            return queueId;
        }

        /// <summary>
        /// Unregisters an external queue path
        /// </summary>
        /// <param name="queueId"></param>
        /// <param name="server"></param>
        public static void UnRegisterExternalQueue( int queueId, Server server )
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Ids of zero or below are rejected before the server is checked, which is the reverse
            // of the argument order used in RegisterExternalQueuePath.
            if (queueId <= 0)
            {
                throw new System.ArgumentException("queueId");
            }

            if( server == null )
            {
                throw new ArgumentNullException( "server" );
            }

            using( ServerSession serverSess = server.GetServerSess() )
            {
                HttpUrl url = new HttpUrl( "/+LF/externalqueuesecurity" );
                url.InsertQuery( "queueid", queueId );
                // This T flag turns the same POST to the endpoint into a removal. The response
                // body is not read, and only the status matters.
                url.InsertQuery( "deleteQueueSecurity", "T" );

                using (HttpRequest httpReq = serverSess.CreateRequest(url))
                {
                    httpReq.Method = "POST";
                    httpReq.ContentType = "application/xml; charset=\"utf-8\"";

                    using (HttpResponse httpResp = serverSess.SendRequest(httpReq))
                    {
                        if (httpResp.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(httpResp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a list of registered external queue paths
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        public static List<Tuple<int, string>> ListRegisteredExternalQueuePaths(Server server)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Created before validation. It is returned empty when the response contains no
            // externalqueue elements.
            List<Tuple<int, string>> queuePaths = new List<Tuple<int, string>>();

            if (server == null)
            {
                throw new ArgumentNullException("server");
            }

            using (ServerSession serverSess = server.GetServerSess())
            {
                HttpUrl url = new HttpUrl( "/+LF/externalqueuesecurity" );
                // This T flag asks the server to include each queue's path alongside its id.
                url.InsertQuery("includequeuepath", "T");

                using (HttpRequest httpReq = serverSess.CreateRequest(url))
                {
                    httpReq.Method = "GET";
                    httpReq.ContentType = "application/xml; charset=\"utf-8\"";

                    using (HttpResponse httpResp = serverSess.SendRequest(httpReq))
                    {
                        if (httpResp.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(httpResp);
                        }

                        System.Xml.XmlReader reader = XmlUtil.GetStdReader(httpResp.GetResponseStream());

                        // The outer loop visits every node. On an externalqueue start tag in the
                        // namespace, the inner loop collects queueid and queuepath until the
                        // matching end tag.
                        while (!reader.EOF)
                        {
                            if (reader.LocalName == "externalqueue" && reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == CrNamespace)
                            {
                                int queueID = -1;
                                string queuePath = null;

                                while (!reader.EOF)
                                {
                                    if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == CrNamespace)
                                    {
                                        if (reader.LocalName == "queueid")
                                        {
                                            // ReadElementContentAsInt already moves the reader
                                            // past the element, so continue skips the Read below.
                                            // Without it, the following node would be skipped.
                                            queueID = reader.ReadElementContentAsInt();
                                            continue;
                                        }
                                        else if (reader.LocalName == "queuepath")
                                        {
                                            queuePath = reader.ReadElementContentAsString();
                                            continue;
                                        }
                                    }
                                    else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == CrNamespace && reader.LocalName == "externalqueue")
                                    {
                                        // Leaves the reader on the end tag. The outer Read then
                                        // moves past it to look for the next entry.
                                        break;
                                    }
                                    reader.Read();
                                }

                                // Entries missing either field are dropped. For example, an
                                // externalqueue holding only queueid 5 adds nothing. If a field
                                // repeats within one entry, its last value wins.
                                if (queueID != -1 && queuePath != null)
                                    queuePaths.Add(new Tuple<int, string>(queueID, queuePath));
                            }
                            reader.Read();
                        }

                        reader.Close();
                    }
                }
            }

            return queuePaths;
        }

        /// <summary>
        /// Adds an account to the whitelist of the specified external queue path
        /// </summary>
        /// <param name="queueId"></param>
        /// <param name="accountSid"></param>
        /// <param name="server"></param>
        public static void AddAccountToAllowList(int queueId, LFSecurityIdentifier accountSid, Server server)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Validation matches RemoveAccountFromAllowList: id first, then server, then account.
            if (queueId <= 0)
            {
                throw new ArgumentException("queueId");
            }

            if (server == null)
            {
                throw new ArgumentNullException("server");
            }

            if (accountSid == null)
            {
                throw new ArgumentNullException("accountSid");
            }

            using (ServerSession serverSess = server.GetServerSess())
            {
                HttpUrl url = new HttpUrl( "/+LF/externalqueuesecurity" );
                url.InsertQuery("queueid", queueId);

                using (HttpRequest httpReq = serverSess.CreateRequest(url))
                {
                    httpReq.Method = "POST";
                    httpReq.ContentType = "application/xml; charset=\"utf-8\"";

                    // The XML body is written to the request stream before SendRequest. Closing
                    // the writer flushes it, which must happen before the request is sent.
                    XmlWriter twriter = XmlWriter.Create(httpReq.GetRequestStream(ContentStreamOptions.None));

                    twriter.WriteStartElement("LF", "externalqueue", CrNamespace);
                    // Produces an externalqueue element in the namespace under the LF prefix,
                    // holding one addallowlist child with the account's ToString text. The queue
                    // itself is named by the queueid query parameter.
                    twriter.WriteElementString("LF", "addallowlist", CrNamespace, accountSid.ToString());
                    twriter.WriteEndElement();

                    twriter.Close();

                    // The response body is not read; success is judged only by the 200 status.
                    using (HttpResponse httpResp = serverSess.SendRequest(httpReq))
                    {
                        if (httpResp.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(httpResp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Remove an account from the whitelist of the specified external queue path
        /// </summary>
        /// <param name="queueId"></param>
        /// <param name="accountSid"></param>
        /// <param name="server"></param>
        public static void RemoveAccountFromAllowList(int queueId, LFSecurityIdentifier accountSid, Server server)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (queueId <= 0)
            {
                throw new ArgumentException("queueId");
            }

            if (server == null)
            {
                throw new ArgumentNullException("server");
            }

            if (accountSid == null)
            {
                throw new ArgumentNullException("accountSid");
            }

            using (ServerSession serverSess = server.GetServerSess())
            {
                HttpUrl url = new HttpUrl( "/+LF/externalqueuesecurity" );
                url.InsertQuery("queueid", queueId);

                using (HttpRequest httpReq = serverSess.CreateRequest(url))
                {
                    httpReq.Method = "POST";
                    httpReq.ContentType = "application/xml; charset=\"utf-8\"";

                    // The request is built exactly as in AddAccountToAllowList. Only the child
                    // element name below differs.
                    XmlWriter twriter = XmlWriter.Create(httpReq.GetRequestStream(ContentStreamOptions.None));

                    twriter.WriteStartElement("LF", "externalqueue", CrNamespace);
                    // delallowlist, instead of addallowlist, tells the server to remove the
                    // account from the queue's list.
                    twriter.WriteElementString("LF", "delallowlist", CrNamespace, accountSid.ToString());
                    twriter.WriteEndElement();

                    twriter.Close();

                    using (HttpResponse httpResp = serverSess.SendRequest(httpReq))
                    {
                        if (httpResp.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(httpResp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves a list of user Sids in the whitelist of the specified external queue path
        /// </summary>
        /// <returns></returns>
        public static List<LFSecurityIdentifier> ListAccountsInAllowList(int queueId, Server server)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Returned empty when the allowlist element exists but contains no sid elements.
            List<LFSecurityIdentifier> users = new List<LFSecurityIdentifier>();

            if (queueId <= 0)
            {
                throw new ArgumentException("queueId");
            }

            if (server == null)
            {
                throw new ArgumentNullException("server");
            }

            using (ServerSession serverSess = server.GetServerSess())
            {
                HttpUrl url = new HttpUrl( "/+LF/externalqueuesecurity" );
                url.InsertQuery("queueid", queueId);
                // The includeallowlist parameter is given the queue id as its value, not the T
                // used by the flags elsewhere in this class.
                url.InsertQuery("includeallowlist", queueId);

                using (HttpRequest httpReq = serverSess.CreateRequest(url))
                {
                    httpReq.Method = "GET";
                    httpReq.ContentType = "application/xml; charset=\"utf-8\"";

                    using (HttpResponse httpResp = serverSess.SendRequest(httpReq))
                    {
                        if (httpResp.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(httpResp);
                        }

                        System.Xml.XmlReader reader = XmlUtil.GetStdReader(httpResp.GetResponseStream());

                        // A response without an allowlist element in the namespace is rejected as
                        // malformed instead of being read as an empty list.
                        if (!reader.ReadToFollowing("allowlist", CrNamespace))
                        {
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                        }

                        // Scans from the allowlist element to the end of the document. Every sid
                        // element in the namespace is collected, including any after allowlist
                        // closes.
                        while (!reader.EOF)
                        {
                            if (reader.LocalName == "sid" && reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == CrNamespace)
                            {
                                // ReadElementContentAsString advances past the element, so
                                // continue skips the Read below to avoid missing an adjacent sid.
                                string sidStr = reader.ReadElementContentAsString();
                                users.Add(new LFSecurityIdentifier(sidStr));
                                continue;
                            }
                            reader.Read();
                        }

                        reader.Close();
                    }
                }
            }

            return users;
        }
    }
}
