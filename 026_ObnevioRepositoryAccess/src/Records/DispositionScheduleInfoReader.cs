/*
 * Streams disposition schedules from a server collection listing. The constructor builds the
 * request and calls Reset, which sends it, requires status 200 and positions an XmlReader on the
 * "col" element. Each Read then moves to the next "dispsched" element and parses it into a new
 * DispositionScheduleInfo held in current. CloseAll releases the reader, request and response and
 * nulls the session, which is what marks the reader closed.
 */
using System;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;
using System.Xml;

namespace Obnevio.RepositoryAccess.Records;

public sealed class DispositionScheduleInfoReader : ObnevioObjectReader<IDispositionScheduleInfo>, IDispositionScheduleInfoReader
{
  private const string CrNamespace = "http://obnevio.com/namespaces/cr/";

  private HttpRequest request;
  private HttpResponse response;
  private XmlReader reader;
  private ISession mysession;

  internal DispositionScheduleInfoReader (HttpUrl uri, ISession session)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    // If CreateRequest or Reset throws, ok stays false and the finally block releases whatever was
    // already opened.
    bool ok = false;

    try
    {
      mysession = session;
      request = SessionHelper.CreateRequest (session, uri);
      Reset ();
      ok = true;
    }
    finally
    {
      if (!ok) CloseAll ();
    }
  }

  public override bool IsClosed
  {
    // Read and Reset throw once CloseAll has nulled mysession.
    get { return mysession == null; }
  }

  public override void Close ()
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    CloseAll ();
  }

  public override bool Read ()
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (IsClosed)
      throw new InvalidOperationException (Resources.EIC_OPERATION_NOT_RUNNING);

    // Returns false once no further dispsched element follows in the stream.
    if (!reader.ReadToFollowing ("dispsched", CrNamespace))
    {
      return false;
    }

    current =  new DispositionScheduleInfo (mysession);
    ((DispositionScheduleInfo) current).FromXml(reader, false);

    return true;
  }

  public override void Reset ()
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (IsClosed)
      throw new InvalidOperationException (Resources.EIC_OPERATION_NOT_RUNNING);

    // A repeated Reset closes the previous response before sending the same request again,
    // restarting the enumeration.
    if (response != null)
    {
      response.Close ();
      response = null;
    }

    response = SessionHelper.SendRequest (mysession, request);

    if (response.StatusCode != 200)
      throw ProtocolUtil.DecodeError (response);

    reader = XmlUtil.GetStdReader (response.GetResponseStream ());
    if (!reader.ReadToFollowing ("col", CrNamespace))
      throw new MalformedDataException (Resources.EIC_BAD_RESPONSE);

    // Clearing current means nothing is exposed until the first successful Read.
    current = null;
  }

  private void CloseAll ()
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (reader != null)
    {
      reader.Close ();
      reader = null;
    }

    if (request != null)
    {
      request.Close ();
      request = null;
    }

    if (response != null)
    {
      response.Close ();
      response = null;
    }

    mysession = null;
  }
}
