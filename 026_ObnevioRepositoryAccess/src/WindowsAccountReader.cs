/*
 * Reads Windows accounts from the repository as TrusteeInfo objects. The constructor creates one
 * HTTP request and calls Reset, which sends it, rejects any status other than OK and positions an
 * XML reader on the "col" element. Each Read moves forward to the next "winacct" element and fills
 * current with a TrusteeInfo from it. Reset can be called again to send the request once more and
 * restart the list. Close releases the reader, response and request and clears session, and after
 * that Read and Reset throw InvalidOperationException.
 */
using System;

using System.Xml;
using System.Diagnostics;
using Obnevio.RepositoryAccess.Properties;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A <see cref="ObnevioReader{TrusteeInfo}"/> for reading trustees.
    /// </summary>
    /// <seealso cref="Session.GetWindowsAccounts()"/>
    public sealed class WindowsAccountReader : ObnevioObjectReader<TrusteeInfo>
    {
        #region Fields (3)

        /// <summary>
        /// A null session is what IsClosed checks. The same session is passed to every TrusteeInfo
        /// that is built.
        /// </summary>
        private ISession session;
        /// <summary>
        /// Created once and sent again on each Reset, so a restart returns a fresh response.
        /// </summary>
        private HttpRequest request;
        private HttpResponse response;
        /// <summary>
        /// Points into the current response's stream and is replaced on every Reset.
        /// </summary>
        private XmlReader reader;

        #endregion Fields

        #region Public Properties (1)

        /// <inheritdoc/>
        public override bool IsClosed
        {
            [DebuggerStepThrough]
            get
            {
                return session == null;
            }
        }

        #endregion Public Properties

        #region Public Methods (3)

        /// <inheritdoc/>
        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsClosed)
            {
                // Cleared so no item remains readable once the reader is closed.
                current = null;
                if (reader != null)
                    reader.Close();
                reader = null;
                if (response != null)
                    response.Close();
                response = null;
                // The request is known to be set here because construction only succeeds after it
                // has been created.
                request.Close();
                request = null;
                // Cleared last, which switches IsClosed to true.
                session = null;
            }
        }

        /// <inheritdoc/>
        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed)
            {
                throw new InvalidOperationException(Obnevio.RepositoryAccess.Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // Moves forward from the position after the last item. When no further "winacct"
            // element exists it returns false and leaves current unchanged.
            if (reader.ReadToFollowing("winacct", "http://obnevio.com/namespaces/cr/"))
            {
                current = new TrusteeInfo(session);
                current.FromXml(reader);
                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed)
            {
                throw new InvalidOperationException(Obnevio.RepositoryAccess.Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // if the reader is open, close it
            if (reader != null)
            {
                // Releases the previous reader and response before sending the request again.
                reader.Close();
                reader = null;
            }
            if (response != null)
            {
                // close the existing response
                response.Close();
                response = null;
            }

            // recreate it
            response = SessionHelper.SendRequest(session, request);

            // check for an error
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                response.Close();
                throw ProtocolUtil.DecodeError(response);
            }
            // advance to the collection element
            reader = XmlUtil.GetStdReader(response.GetResponseStream());
            if (!reader.ReadToFollowing("col", "http://obnevio.com/namespaces/cr/"))
            {
                throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
            }
            // Cleared so a fresh pass has no current item until Read succeeds.
            current = null;
        }

        #endregion Public Methods

        #region Internal Constructors (1)

        internal WindowsAccountReader(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;

            // avoid leaking resources if an exception occurs
            bool success = false;
            // If CreateRequest or Reset throws, success stays false and the finally block cleans
            // up.
            try
            {
                // create the request (but don't send it yet)
                request = SessionHelper.CreateRequest(session, uri);
                Reset();
                success = true;
            }
            finally
            {
                // Each resource is checked for null because the failure may have happened before
                // it was created.
                if (!success)
                {
                    // close any open resources on failure
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }
                    if (request != null)
                    {
                        request.Close();
                    }
                }
            }
        }

        #endregion Internal Constructors
    }
}
