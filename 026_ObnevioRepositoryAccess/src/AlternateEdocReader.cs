/*
 * Lists the alternate edocs of one entry version from a single server response. The constructor
 * sends PROPFIND for a positive version, and XREPORT with a protocol header for the current
 * version. It then calls Reset, which sends the request, accepts status 200 or 207 and wraps the
 * body in an XML reader, passing it through ReportReader for the report form. Read moves to each
 * following altedoc element and builds an AlternateEdoc from its attributes. Close releases all
 * three resources and nulls the session, which is what IsClosed checks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess;

public class AlternateEdocReader : ObnevioObjectReader<AlternateEdoc>
{
    private ISession session_;
    private HttpRequest request;
    private HttpResponse response;
    private XmlReader reader;
    private int entryId_;
    private int version_;

    public override bool IsClosed
    {
        get
        {
            return session_ == null;
        }
    }

    [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Object is disposed in case an exception is thrown.")]
    internal AlternateEdocReader(int entryId, int version, ISession session)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        bool success = false;
        session_ = session;
        entryId_ = entryId;
        version_ = version;

        try
        {
            //[1] create the request
            HttpUrl uri = Entry.GetUri(entryId, version);
            uri.InsertQuery("altedoc");
            request = SessionHelper.CreateRequest(session_, uri);
            // Any version of zero or below takes the report path for the current version.
            if (version_ > 0)
            { //versioned alt edocs are somewhat trivial
                request.Method = "PROPFIND";
            }
            else
            { //current version alt edocs act like a folder, requires a custom report
                request.Method = "XREPORT";
                // Header value is sent unchanged with every Reset, since the request object is
                // reused.
                request.Headers.Add("X-LF-Protocol", "report=3,2,1;lst=6,5,4,3,2,1");
            }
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
            reader.Close();
            reader = null;
            response.Close();
            response = null;
            request.Close();
            request = null;
            session_ = null;
        }
    }

    public override bool Read()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // Returns false once the document is used up, for example on a second Read after the last
        // item.
        if (reader.EOF)
        { //cannot call Read if EOF
            return false;
        }
        if (reader.ReadToFollowing("altedoc", "http://obnevio.com/namespaces/cr/"))
        {
            // The empty name is a placeholder that FromXml replaces from the altedocname
            // attribute; if that attribute is missing, the name stays empty and GetUri throws.
            current = new AlternateEdoc(entryId_, "", version_, session_);
            current.FromXml(reader);
            return true;
        }
        return false;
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
        }
        if (response != null)
        {
            response.Close();
        }
        response = SessionHelper.SendRequest(session_, request);
        // 207 multi-status is accepted alongside 200, since both request forms can return it.
        if (response.StatusCode != 200 && response.StatusCode != 207)
        {
            response.Close();
            throw ProtocolUtil.DecodeError(response);
        }
        if (version_ > 0)
        {
            reader = XmlUtil.GetStdReader(response.GetResponseStream());
        }
        else
        {
            // The report body passes through ReportReader before the XML reader sees it.
            reader = XmlUtil.GetStdReader(new ReportReader(response.GetResponseStream()));
        }
        reader.Read(); // read the xml start tag
        // Cleared after each Reset, so no item is exposed until the first successful Read.
        current = null; // not yet positioned on an AlternateEdoc
    }
}
