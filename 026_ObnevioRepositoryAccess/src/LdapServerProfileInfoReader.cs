/*
 * Streams LDAP server profiles from one HTTP response, one profile per Read. The constructor
 * builds the request and calls Reset, which sends it, requires status 200 and positions an
 * XmlReader at the "col" element. Read then jumps to each following ldapserverprofile element and
 * fills a new LdapServerProfileInfo through FromXml. Reset can be called again to resend the same
 * request and start over, and Close releases the reader, response and request; a null session
 * marks the instance as closed.
 */
using System;
using System.Xml;
using System.Net;

using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Reads a collection of LDAP Server Profiles from the repository.
    /// </summary>
    public sealed class LdapServerProfileInfoReader : ObnevioObjectReader<LdapServerProfileInfo>
    {
        /// <summary>
        /// Also serves as the closed marker: IsClosed is true once this is null.
        /// </summary>
        private ISession session;
        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;

        internal LdapServerProfileInfoReader(HttpUrl uri,ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;
            // The success flag lets an exception from CreateRequest or Reset propagate while the
            // finally block closes whatever was opened; on success everything stays open for Read.
            bool success = false;
            try
            {
                this.request = SessionHelper.CreateRequest(session, uri);
                Reset();
                success = true;
            }
            finally
            {
                if (!success)
                {
                    if (this.reader != null)
                    {
                        this.reader.Close();
                    }
                    if (this.response != null)
                    {
                        this.response.Close();
                    }
                    if (this.request != null)
                    {
                        this.request.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Closes the reader object and frees all resources used by
        /// this instance.
        /// </summary>
        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsClosed)
            {
                // Guarded by IsClosed, so a second Close does nothing.
                current = null;
                reader.Close();
                reader = null;
                response.Close();
                response = null;
                request.Close();
                request = null;
                session = null;
            }
        }

        /// <summary>
        /// Gets whether this reader is closed.
        /// </summary>
        public override bool IsClosed
        {
            get { return session == null; }
        }

        /// <summary>
        /// Advances the reader to the next Ldap server profile. Returns False
        /// if there are no more LDAP server profiles.
        /// </summary>
        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // Skips to the next profile element anywhere later in the stream; since FromXml stops
            // on that profile's end tag, the next call continues after it.
            if (reader.ReadToFollowing("ldapserverprofile", "http://vendor.example/namespaces/cr/"))
            {
                // A new object for each record, bound to this reader's session, so earlier results
                // are not overwritten.
                current = new LdapServerProfileInfo(session);
                ((LdapServerProfileInfo)current).FromXml(reader);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets the LdapServerProfileInfoReader object back to the state before Read is called.
        /// </summary>
        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // The earlier stream is closed before resending, so Reset restarts from the first
            // profile.
            if (reader != null)
            {
                reader.Close();
            }
            if (response != null)
            {
                response.Close();
            }
            response = SessionHelper.SendRequest(session, request);
            // Any status other than 200 closes the response and throws the decoded server error.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                response.Close();
                throw ProtocolUtil.DecodeError(response);
            }
            reader = XmlUtil.GetStdReader(response.GetResponseStream());
            // The response must contain a "col" element in the repository namespace; otherwise it
            // is treated as malformed.
            if (!reader.ReadToFollowing("col", "http://vendor.example/namespaces/cr/"))
            {
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            // There is no current item until Read succeeds.
            current = null;
        }
    }
}
