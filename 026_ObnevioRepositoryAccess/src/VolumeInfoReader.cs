/*
 * Reads a list of volumes from the repository over HTTP, one at a time. The constructor builds a
 * request and calls Reset, which sends it, requires an OK status and moves an XML reader to the
 * "col" collection element. Each Read then moves forward to the next "volume" element in the same
 * namespace and fills a new VolumeInfo, which becomes current. Calling Reset again sends the same
 * request and restarts the list from the beginning. Close releases the reader, response and
 * request and clears session, so Read and Reset then throw InvalidOperationException.
 */
using System;

using System.Xml;
using System.Diagnostics;
using Obnevio.RepositoryAccess.Properties;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A <see cref="ObnevioReader{VolumeInfo}"/> for reading volumes.
    /// </summary>
    /// <seealso cref="Session.GetVolumes()"/>
    public sealed class VolumeInfoReader : ObnevioObjectReader<VolumeInfo>
    {
        #region Fields (3)

        /// <summary>
        /// Also acts as the open flag: a null session means closed, and it is handed to each
        /// VolumeInfo that is built.
        /// </summary>
        private ISession session;
        /// <summary>
        /// Built once in the constructor and sent again on every Reset.
        /// </summary>
        private HttpRequest request;
        private HttpResponse response;
        /// <summary>
        /// Stays null until Reset has found the "col" element.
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
                // Cleared so the last item cannot be read after closing.
                current = null;
                if (reader != null)
                    reader.Close();
                reader = null;
                if (response != null)
                    response.Close();
                response = null;
                // No null check is needed because the constructor only finishes after it has
                // created the request.
                request.Close();
                request = null;
                // Cleared last; from here on IsClosed reports true.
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
            // Searches forward in document order from where the last item ended. On false, current
            // keeps its previous value.
            if (reader.ReadToFollowing("volume", "http://obnevio.com/namespaces/cr/"))
            {
                current = new VolumeInfo(session);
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
                // The old reader and response are closed before sending again, so only one
                // response is open at a time.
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
            // No item is current until the first Read.
            current = null;
        }

        #endregion Public Methods

        #region Internal Constructors (1)

        internal VolumeInfoReader(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;

            // avoid leaking resources if an exception occurs
            bool success = false;
            // The success flag is set only after Reset returns, so any exception from creating or
            // sending the request leaves it false.
            try
            {
                // create the request (but don't send it yet)
                request = SessionHelper.CreateRequest(session, uri);
                Reset();
                success = true;
            }
            finally
            {
                // Only resources that were actually created are closed, which is why each one is
                // checked for null.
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
