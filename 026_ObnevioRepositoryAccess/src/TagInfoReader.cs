using System;
using System.Net;
using System.Xml;
using Obnevio.RepositoryAccess.Properties;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.DataMovement;
using Obnevio.RepositoryAccess.Protocol;
using Obnevio.RepositoryAccess.Interfaces;

namespace Obnevio.RepositoryAccess
{
  /// <summary>Represents an object that supports the retrieval of tag information
  /// from a SearchResults collection.</summary>
  /// <remarks>
  /// <para>To return the tags associated with a specified document,
  /// use the <see cref="DocumentInfo.GetAllTagsAsReader"/> method.</para>
  /// <para>To return all tags that exist within a repository,
  /// use the <see cref="Session.GetTagsAsReader"/> method.</para>
  /// </remarks>
  public sealed class TagInfoReader: ObnevioObjectReader<ITagInfo>, ITagInfoReader
  {
    private const string CrNamespace = "http://obnevio.com/namespaces/cr/";

    private ISession session;
    private HttpRequest request;
    private HttpResponse response;
    private XmlReader reader;

    /// <summary>
    /// True if the data stream is closed,
    /// false if the data stream is valid and can be read from.
    /// </summary>
    /// <seealso cref="Close"/>
    public override bool IsClosed { get { return session == null; } }

    internal TagInfoReader(HttpUrl uri, ISession session)
    {
      MethodTracer trace = MethodTracer.GetMethodTracer();
      trace.TraceMethod();

      // The session is assigned first because IsClosed depends on it, and Reset throws if the
      // reader is closed.
      this.session = session;

      bool success = false;
      try
      {
        request = SessionHelper.CreateRequest(session, uri);

        Reset();
        success = true;
      }
      finally
      {
        // If the request or the first response fails, the partly opened objects are closed here,
        // because the caller never receives an instance to call Close on.
        if (!success)
        {
          if (this.reader != null)
            this.reader.Close();
          if (this.response != null)
            this.response.Close();
          if (this.request != null)
            this.request.Close();
        }
      }
    }

    /// <summary>
    /// Releases the resources allocated to the reader.
    /// </summary>
    public override void Close()
    {
      MethodTracer trace = MethodTracer.GetMethodTracer();
      trace.TraceMethod();

      if (!IsClosed)
      {
        // Close clears session last, so IsClosed stays false until every resource is released. A
        // second Close call does nothing.
        current = null;
        if (reader != null)
          reader.Close();
        reader = null;
        if (response != null)
          response.Close();
        response = null;
        request.Close();
        request = null;
        this.session = null;
      }
    }

    /// <summary>
    /// Retrieves the next row of information from the repository, returning
    /// true if there is more to return or false if there are no more rows to retrieve.
    /// </summary>
    /// <returns>True if a row was successfully returned and can be retrieved using the Current
    /// property, false if the end of the stream was reached.</returns>
    public override bool Read()
    {
      MethodTracer trace = MethodTracer.GetMethodTracer();
      trace.TraceMethod();

      if (IsClosed)
        throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);

      // Read looks for the next cr "tag" element anywhere ahead. FromXml stops at that tag's end
      // element, so nested content is never mistaken for the next row.
      if (!reader.ReadToFollowing("tag", CrNamespace))
        return false;

      // Each row becomes a fresh TagInfo on this reader's session. Its fields are set directly
      // from the XML, so it carries no pending modifications.
      current = new TagInfo(this.session);
      ((TagInfo) current).FromXml(reader);
      return true;
    }

    /// <summary>
    /// Restarts the process of requesting information from the server.  Throws an exception
    /// if the reader is closed.
    /// </summary>
    public override void Reset()
    {
      MethodTracer trace = MethodTracer.GetMethodTracer();
      trace.TraceMethod();

      if (IsClosed)
        throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);

      // Reset reuses the same request object but discards the previous reader and response before
      // sending it again. Rows read earlier are not kept.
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

      // issues request
      this.response = SessionHelper.SendRequest(session, this.request, "C:\\agent01\\_work\\235\\s\\src\\Obnevio.RepositoryAccess\\TagInfoReader.cs", "Reset");

      if (response.StatusCode != System.Net.HttpStatusCode.OK)
      {
        // The response is closed before DecodeError is thrown. The reader stays open, with reader
        // null, until Close is called.
        response.Close();
        // If an error was returned, the server may have sent XML, we need to decode that
        throw ProtocolUtil.DecodeError(response);
      }
      else
      {
        reader = XmlUtil.GetStdReader(response.GetResponseStream());
        // A successful response must contain a cr "col" element before any tags. Without one, the
        // stream is rejected as malformed.
        if (!reader.ReadToFollowing("col", CrNamespace))
          throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
        current = null;
      }
    }
  }
}
