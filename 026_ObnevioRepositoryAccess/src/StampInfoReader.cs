namespace Obnevio.RepositoryAccess;

using Obnevio.HttpClient;

#region StampInfoReader class

/// <summary>
/// The class that handles enumeration of stamps in the repository.
/// </summary>
public sealed class StampInfoReader : ObnevioObjectReader<StampInfo>, IStampInfoReader
{
  private ISession session;
  private HttpRequest request;
  private HttpResponse response;
  private System.Xml.XmlReader reader;

  /// <inheritdoc/>
  public override bool IsClosed
  {
    get
    {
      // A null session marks the reader as closed; Close sets it to null.
      return session is null;
    }
  }

  internal StampInfoReader(HttpUrl uri, ISession session)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // remember the session
    this.session = session;
    // If Reset throws during construction, the handles opened so far are closed here, since the
    // caller never receives the object.
    bool success = false;
    try
    {
      // prepare the common request for use by the iterator
      request = SessionHelper.CreateRequest(session, uri);
      // go get the listing
      Reset();
      success = true;
    }
    finally
    {
      // make sure everything is cleaned up if an error occured during startup
      if (!success)
      {
        if (reader != null)
          reader.Close();
        if (response != null)
          response.Close();
        if (request != null)
          request.Close();
      }
    }
  }

  /// <inheritdoc/>
  public override void Close()
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // Closing twice does nothing once the session has been cleared.
    if (!IsClosed)
    {
      // clear cache
      current = null;
      // clean up
      if (reader != null)
        reader.Close();
      reader = null;
      if (response != null)
        response.Close();
      response = null;
      request.Close();
      request = null;
      session = null;
    }
  }

  /// <inheritdoc/>
  public override bool Read()
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    if (IsClosed)
      throw new System.InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
    // nothing left once the end of the collection has been reached
    if (reader.EOF || (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == "col"))
      return false;
    // move reader along to look for the next entry
    while (!reader.EOF)
    {
      // if we have found an element (NOT end element which means passed an entry), we are done
      if (reader.NodeType == System.Xml.XmlNodeType.Element &&
          reader.NamespaceURI == "http://obnevio.com/namespaces/cr/" &&
          (reader.LocalName == "publicstamp" || reader.LocalName == "personalstamp"))
      {
        break;
      }
      reader.Read();
    }
    // determine if there are any more entries
    if (reader.EOF)
      return false;
    // have an entry. update our value
    //
    current = new StampInfo(session);
    // FromXml leaves the reader on the stamp's end tag, so the next Read continues from there.
    current.FromXml(reader);
    return true;
  }

  /// <inheritdoc/>
  public override void Reset()
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    if (IsClosed)
      throw new System.InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
    // close old reader if there is one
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

    // do the GET round-trip
    response = SessionHelper.SendRequest(session, request);
    // verify the response
    if (response.StatusCode != System.Net.HttpStatusCode.OK)
    {
      // The response is closed before DecodeError reads it, so the error is decoded from a closed
      // response.
      response.Close();
      throw ProtocolUtil.DecodeError(response);
    }

    // parse the <col> in the response stream
    reader = XmlUtil.GetStdReader(response.GetResponseStream());
    // A response without a col element in the repository namespace is treated as malformed.
    if (!reader.ReadToFollowing("col", "http://obnevio.com/namespaces/cr/"))
      throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
    // Moves past the col start tag so Read begins with its children.
    reader.Read();
    current = null;
  }
}
#endregion StampInfoReader class
