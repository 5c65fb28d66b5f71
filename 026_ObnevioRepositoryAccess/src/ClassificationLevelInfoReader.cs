#region 

using System;
using System.Xml;
using Obnevio.HttpClient;

#endregion

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Enumerates information about Obnevio classification levels on the Obnevio server.
    /// </summary>
    /// <remarks>
    /// Call the <see cref="Session.GetClassificationLevelInfoReader"/> method to create and open a ClassificationLevelInfoReader object.
    /// When you are done with the <see cref="ClassificationLevelInfoReader"/> object, close it using the <see cref="Close"/> method.
    /// </remarks>
    public sealed class ClassificationLevelInfoReader : ObnevioObjectReader<ClassificationLevelInfo>
    {
        /// <summary>
        /// A null session is the closed state. Close sets it, and IsClosed relies on it.
        /// </summary>
        private ISession session;

        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;

        /// <summary>
        /// Returns true if the reader has been closed (either by you or automatically, such as if the session has been closed since the reader as opened).
        /// </summary>
        public override bool IsClosed
        {
            get { return session == null; }
        }

        internal ClassificationLevelInfoReader(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;

            // If creating the request or the first fetch fails, the handles opened so far are
            // released before rethrowing, because no caller gets a reader it could close.
            try
            {
                request = SessionHelper.CreateRequest(session, uri);
                Reset();
            }
            catch
            {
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
                throw;
            }
        }

        /// <summary>
        /// Closes a previously opened <see cref="ClassificationLevelInfoReader"/>.
        /// </summary>
        /// <remarks>
        /// The initial value of ClassificationLevelInfo is set to null after reader is closed.
        /// </remarks>
        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsClosed)
            {
                current = null;
                // The reader and response may be unset if a Reset failed part way through.
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                if (response != null)
                {
                    response.Close();
                    response = null;
                }
                request.Close();
                request = null;
                session = null;
            }
        }

        /// <summary>
        /// Advances the reader to the next element.
        /// </summary>
        /// <returns>True if more data is available, false if there are no more records.</returns>
        /// <exception cref="InvalidOperationException">The reader was never opened or was already closed.</exception>
        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed)
            {
                throw new InvalidOperationException(global::Obnevio.RepositoryAccess.Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }

            // Jumps to the next classlevel element. FromXml then consumes it, so repeated calls
            // walk the list once, in order.
            if (!reader.ReadToFollowing("classlevel", XmlUtil.Lf4Namespace))
            {
                return false;
            }
            // Each Read creates a fresh object, so one kept from an earlier Read is never changed
            // by later ones.
            current = new ClassificationLevelInfo(session);
            current.FromXml(reader);
            return true;
        }

        /// <summary>
        /// Sets the position of the reader to the beginning of the result set.
        /// </summary>
        /// <exception cref="InvalidOperationException">The reader was never opened or was already closed.</exception>
        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed)
            {
                throw new InvalidOperationException(global::Obnevio.RepositoryAccess.Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }

            if (reader != null)
            {
                reader.Close();
                reader = null;
            }

            if (response != null)
            {
                response.Close();
                response = null;
            }

            // Reset re-sends the same request and reads a new response, rather than seeking back
            // within the old stream.
            response = SessionHelper.SendRequest(session, request);

            // On error the response is closed before decoding. The request stays open for another
            // Reset or for Close.
            if ((int)response.StatusCode != 200)
            {
                response.Close();
                throw ProtocolUtil.DecodeError(response);
            }

            reader = XmlUtil.GetStdReader(response.GetResponseStream());
            
            // The body must contain a col element before the items. Read continues from just past
            // it.
            if (!reader.ReadToFollowing("col", XmlUtil.Lf4Namespace))
            {
                throw new MalformedDataException(global::Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
            }

            // Until the first Read there is no current item.
            current = null;
        }
    }
}
