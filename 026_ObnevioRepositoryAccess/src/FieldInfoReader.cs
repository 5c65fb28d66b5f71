/*
 * Streams field definitions from one HTTP response as a forward-only reader. The constructor
 * builds a request from the URL and session, then calls Reset, which sends it, requires HTTP 200,
 * and positions an XmlReader on the first LF:col element. If any of that throws, whatever was
 * already opened is closed before the exception leaves. Each Read moves to the next LF:prop
 * element and parses it into a new FieldInfo, which becomes current. The session field doubles as
 * the open flag: Close releases everything and nulls it, and after that Read and Reset throw.
 */
using System;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Retrieves a list of <see cref="IFieldInfo"/>.
    /// </summary>
    /// <seealso cref="ObnevioObjectReader{T}" />
    /// <seealso cref="IFieldInfoReader" />
    public sealed class FieldInfoReader : ObnevioObjectReader<IFieldInfo>, IFieldInfoReader
    {
        /// <summary>
        /// A value indicating whether this instance is closed.
        /// </summary>
        /// <value><c>true</c> if this instance is closed; otherwise, <c>false</c>.</value>
        public override bool IsClosed
        {
            get
            {
                return (session == null);
            }
        }

        ISession session;
        Obnevio.HttpClient.HttpRequest request;
        Obnevio.HttpClient.HttpResponse response;
        XmlReader reader;

        internal FieldInfoReader(HttpUrl url, FieldCollectionType type, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;
            // success becomes true only after both request creation and the first Reset finish.
            // Otherwise the finally block releases the partly opened resources.
            bool success = false;
            try
            {
                request = SessionHelper.CreateRequest(session, url);
                Reset();
                success = true;
            }
            finally
            {
                if (!success)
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
                }
            }
        }

        /// <inheritdoc />
        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsClosed)
            {
                // Clearing current means a closed reader no longer exposes the last parsed field.
                current = null;
                if (reader != null)
                {
                    reader.Close();
                }
                reader = null;
                if (response != null)
                {
                    response.Close();
                }
                response = null;
                // request needs no null check because it is set in the constructor and cleared
                // only here. The IsClosed guard makes a second Close do nothing.
                request.Close();
                request = null;
                session = null;
            }
        }

        /// <inheritdoc />
        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed)
            {
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // ReadToFollowing searches forward from the current position, so each call moves past
            // the previous prop. Returning false at the end leaves current holding the last field
            // read.
            if (!reader.ReadToFollowing("prop", XmlConstants.LfNameSpace))
            {
                return false;
            }
            // A new FieldInfo is created for each row, so objects handed out earlier are not
            // overwritten by later reads.
            current = new FieldInfo(session);
            ((FieldInfo)current).FromXml(reader);
            return true;
        }

        /// <inheritdoc />
        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed)
            {
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // Reset sends the same request again. The old reader and response are closed first,
            // and enumeration restarts from the beginning of a new response.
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
            response = SessionHelper.SendRequest(session, request);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // On any non-200 status, the response is closed and the decoded server error is
                // thrown. The reader stays null in that case.
                response.Close();
                throw ProtocolUtil.DecodeError(response);
            }
            reader = XmlUtil.GetStdReader(response.GetResponseStream());
            // A response without an LF:col element is rejected as malformed. Otherwise Read
            // continues searching from this point.
            if (!reader.ReadToFollowing("col", XmlConstants.LfNameSpace))
            {
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
            }
            // Nothing is current until the first Read after a Reset.
            current = null;
        }
    }
}
