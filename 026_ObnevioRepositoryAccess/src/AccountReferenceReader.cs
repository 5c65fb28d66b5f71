/*
 * Streams account references out of one server XML response, one element at a time. The
 * constructor builds a request from the URL and session and then calls Reset. Reset sends the
 * request, requires status 200 and moves an XML reader onto the root element named by
 * rootLocalName. Read then advances to each following trustee element and wraps it in a new
 * AccountReference held as current. Close releases the reader, response and request and drops the
 * session. The reader counts as closed exactly when session is null, so Read and Reset throw after
 * Close.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Reader over the trustee elements of one response; only the session, request, response and XML
/// reader fields hold its state between calls.
/// </summary>
public class AccountReferenceReader : ObnevioObjectReader<IAccountReference>, IAccountReferenceReader
{
    protected ISession session;
    protected HttpRequest request;
    protected HttpResponse response;
    protected XmlReader reader;
    /// <summary>
    /// Local name of the element Reset must find before any Read can run; if it is absent, Reset
    /// throws MalformedDataException.
    /// </summary>
    private string rootLocalName;

    public override bool IsClosed
    {
        get
        {
            // Closed state comes only from the session field, which Close nulls; a null session
            // passed to the constructor makes Reset throw at once.
            return session == null;
        }
    }

    /// <summary>
    /// Leaves every field null, so an instance built this way reports IsClosed until a derived
    /// class assigns session.
    /// </summary>
    protected AccountReferenceReader()
    {
    }
                
    [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Object is disposed in case an exception is thrown.")]
    internal AccountReferenceReader(string rootLocalName, HttpUrl uri, ISession session)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        this.session = session;
        this.rootLocalName = rootLocalName;

        // Set only after Reset returns; if CreateRequest or Reset throws, the finally block closes
        // whatever was opened before the exception propagates.
        bool success = false;
        try
        {
            //[1] create the request
            request = SessionHelper.CreateRequest(session, uri);
            //[2] reset data, send request and get initial data
            Reset();
            success = true;
        }
        finally
        {
            // Close the reader in case an exception is thrown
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

    public override void Close()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (!IsClosed)
        {
            // current must be cleared first so that property calls will not
            // be operating on a disposed session
            current = null;
            // Any of the three may be null here if a Reset failed part way.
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
            if (request != null)
            {
                request.Close();
            }
            request = null;
            session = null;
        }
    }

    public override bool Read()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (IsClosed)
        {
            throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
        }
        // ReadToFollowing scans forward through the rest of the document, matching local name and
        // namespace; at the end it returns false and current keeps the last item read.
        if (!reader.ReadToFollowing("trustee", "http://obnevio.com/namespaces/cr/"))
        {
            return false;
        }
        // The AccountReference constructor reads its data from the reader while it sits on the
        // trustee element.
        current = new AccountReference(reader);
        return true;
    }

    public override void Reset()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (IsClosed)
        {
            throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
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
        // Each Reset resends the same request object and gets a fresh response, so reading
        // restarts from the top of a new document.
        response = SessionHelper.SendRequest(session, request);
        // Any status other than 200 is a failure, including other 2xx codes; reader stays null in
        // that case.
        if (response.StatusCode != 200)
        {
            response.Close();
            throw ProtocolUtil.DecodeError(response);
        }
        reader = XmlUtil.GetStdReader(response.GetResponseStream());
        if (!reader.ReadToFollowing(rootLocalName, "http://obnevio.com/namespaces/cr/"))
        {
            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
        }
        current = null; // not yet positioned on an AccountReference
    }
}
