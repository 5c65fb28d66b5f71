namespace Obnevio.RepositoryAccess;

using System.Globalization;
using Obnevio.HttpClient;

/// <summary>
/// This class serves to create, delete, get and save <see cref="StampInfo"/>s.
/// </summary>
public static class Stamp
{
  #region Public static repository stamp methods

  /// <summary>
  /// Create a new stamp on the server.
  /// </summary>
  ///
  /// <param name="info">stamp with attributes (except id) to be used for the created stamp.</param>
  /// <param name="autoRename">If a stamp already exists with the same name, then append a number to it.</param>
  /// <param name="session">An established Obnevio session.</param>
  /// <returns>New <see cref="StampInfo"/> object containing the stamp id.</returns>
  ///
  /// <exception cref="System.ArgumentNullException"><paramref name="info"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.InvalidOperationException"><paramref name="info"/> contains unsaved modifications.</exception>
  /// <exception cref="System.InvalidOperationException"><paramref name="info"/> is already associated with a
  ///                                                     session object.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentException"><paramref name="info"/> is not pending deletion, but has an empty name.</exception>
  /// <exception cref="DuplicateObjectException">A stamp with that name already exists on the server.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static StampInfo Create(StampInfo info, bool autoRename, ISession session)
  {
    // The caller's object is never sent; a copy bound to the given session is saved and returned.
    MethodTracer.GetMethodTracer().TraceMethod();
    if (info is null)
      throw new System.ArgumentNullException(nameof(info));
    // A stamp that already belongs to a session is refused, so a bound object cannot be recreated
    // through this method.
    if (info.Session is not null)
      throw new System.InvalidOperationException("Object must not have a session assigned.");
    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    // make a copy of the specified stamp and remove pending deletion status
    StampInfo info2 = new(info);
    // The copy constructor does not carry the pending-deletion flag, id or owner, so only the
    // name, image, visibility and custom data reach the server.
    info2.mySession = session;

    if (autoRename)
    {
      bool retry = true;
      int count = 0;
      // This retries until a save succeeds; a failure other than DuplicateObjectException ends the
      // loop by propagating.
      while (retry)
      {
        try
        {
          SaveToServer(info2, info2.IsPublic ? GetUriPublic(info2.Name) : GetUriPersonal(info2.Name), true, session);
          retry = false;
        }
        catch (DuplicateObjectException)
        {
          // Candidates are built from the original name and an increasing counter, capped at 63
          // characters, so each retry derives from the base name and not from the last candidate.
          info2.Name = LFUtil.GetCandidateName(info.Name, ++count, 63);
        }
      }
    }
    else
    {
      SaveToServer(info2, info2.IsPublic ? GetUriPublic(info2.Name) : GetUriPersonal(info2.Name), true, session);
    }

    // 9.x does NOT support setting custom data at creation. So work around.
    if (!string.IsNullOrEmpty(info.CustomData) && session.ServerVersionNumber < 1000)
    {
      // Re-reading by id gives a server-bound object, so its update URI uses the new id.
      info2 = GetInfo(info2.Id, session);
      info2.CustomData = info.CustomData;
      SaveToServer(info2, GetUri(info2.Id), /*create*/false, session);
    }

    // done
    return info2;
  }

  /// <summary>
  /// Update an existing stamp on the server.
  /// </summary>
  ///
  /// <param name="stampId">The stamp to update.</param>
  /// <param name="info">The new stamp attributes to use for the update.</param>
  /// <param name="session">An established Obnevio session.</param>
  ///
  /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="stampId"/> is less than 1.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="info"/> is <see langword="null"/>.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="DuplicateObjectException">A stamp with that name already exists on the server.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static void Update(int stampId, StampInfo info, ISession session)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // check params
    if (stampId < 1)
      throw new System.ArgumentOutOfRangeException(nameof(stampId));

    if (info is null)
      throw new System.ArgumentNullException(nameof(info));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    // With create false only modified properties are written, so an info object with no pending
    // changes sends an empty element.
    SaveToServer(info, GetUri(stampId), false, session);
  }

  /// <summary>
  /// Delete a stamp on the server.
  /// </summary>
  ///
  /// <param name="stampId">The stamp to delete.</param>
  /// <param name="session">An established Obnevio session.</param>
  ///
  /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="stampId"/> is less than 1.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static void Delete(int stampId, ISession session)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // check params
    if (stampId < 1)
      throw new System.ArgumentOutOfRangeException(nameof(stampId));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    // Deleting by id, public name and personal name all go through DeleteFromServer, which accepts
    // 200 or 204.
    DeleteFromServer(GetUri(stampId), session);
  }

  /// <summary>
  /// Delete a public stamp on the server.
  /// </summary>
  ///
  /// <param name="stampName">Name of the public stamp to delete.</param>
  /// <param name="session">An established Obnevio session.</param>
  ///
  /// <exception cref="System.ArgumentException"><paramref name="stampName"/> is <see langword="null"/> or empty.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static void DeletePublic(string stampName, ISession session)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // check params
    if (string.IsNullOrEmpty(stampName))
      throw new System.ArgumentException("Stamp name cannot be null or empty.", nameof(stampName));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    DeleteFromServer(GetUriPublic(stampName), session);
  }

  /// <summary>
  /// Delete a personal stamp on the server.
  /// </summary>
  ///
  /// <param name="stampName">Name of the personal stamp to delete.</param>
  /// <param name="session">An established Obnevio session.</param>
  ///
  /// <exception cref="System.ArgumentException"><paramref name="stampName"/> is <see langword="null"/> or empty.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static void DeletePersonal(string stampName, ISession session)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // check params
    if (string.IsNullOrEmpty(stampName))
      throw new System.ArgumentException("Stamp name cannot be null or empty.", nameof(stampName));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    DeleteFromServer(GetUriPersonal(stampName), session);
  }

  /// <summary>
  /// Get information about a stamp.
  /// </summary>
  ///
  /// <param name="stampId">The stamp to retrieve.</param>
  /// <param name="session">An established Obnevio session.</param>
  /// <returns>New <see cref="StampInfo"/> object containing all attributes of the stamp.</returns>
  ///
  /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="stampId"/> is less than 1.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static StampInfo GetInfo(int stampId, ISession session)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // check params
    if (stampId < 1)
      throw new System.ArgumentOutOfRangeException(nameof(stampId));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    StampInfo info = new(session);
    GetFromServer(info, GetUri(stampId), session);
    return info;
  }

  /// <summary>
  /// Get information about a public stamp.
  /// </summary>
  ///
  /// <param name="stampName">The public stamp to retrieve.</param>
  /// <param name="session">An established Obnevio session.</param>
  /// <returns>New <see cref="StampInfo"/> object containing all attributes of the stamp.</returns>
  ///
  /// <exception cref="System.ArgumentException"><paramref name="stampName"/> is <see langword="null"/> or empty.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static StampInfo GetInfoPublic(string stampName, ISession session)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // check params
    if (string.IsNullOrEmpty(stampName))
      throw new System.ArgumentException("Stamp name cannot be null or empty.", nameof(stampName));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    StampInfo info = new(session);
    GetFromServer(info, GetUriPublic(stampName), session);
    return info;
  }

  /// <summary>
  /// Get information about a personal stamp.
  /// </summary>
  ///
  /// <param name="stampName">The name of the personal stamp to retrieve.</param>
  /// <param name="session">An established Obnevio session.</param>
  /// <returns>New <see cref="StampInfo"/> object containing all attributes of the stamp.</returns>
  ///
  /// <exception cref="System.ArgumentException"><paramref name="stampName"/> is <see langword="null"/> or empty.</exception>
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static StampInfo GetInfoPersonal(string stampName, ISession session)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // check params
    if (string.IsNullOrEmpty(stampName))
      throw new System.ArgumentException("Stamp name cannot be null or empty.", nameof(stampName));

    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    StampInfo info = new(session);
    GetFromServer(info, GetUriPersonal(stampName), session);
    return info;
  }

  /// <summary>
  /// Enumerate public stamps on the server.
  /// </summary>
  ///
  /// <param name="session">An established Obnevio session.</param>
  /// <returns>A read-only <see cref="StampInfoReader"/> object to enumerate the stamps.</returns>
  ///
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static StampInfoReader EnumPublicStamps(ISession session)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // check params
    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    return new StampInfoReader(GetUriPublic(), session);
  }

  /// <summary>
  /// Enumerate personal stamps on the server.
  /// </summary>
  ///
  /// <param name="session">An established Obnevio session.</param>
  /// <returns>A read-only <see cref="StampInfoReader"/> object to enumerate the stamps.</returns>
  ///
  /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is <see langword="null"/>.</exception>
  /// <exception cref="ObnevioException"><c>Exception</c> thrown by <see cref="ISession.SendRequest"/>
  ///                                        if the HTTP server returns a non-OK status code.</exception>
  ///
  public static StampInfoReader EnumPersonalStamps(ISession session)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // check params
    if (session is null)
      throw new System.ArgumentNullException(nameof(session));

    return new StampInfoReader(GetUriPersonal(), session);
  }

  #endregion Public static repository stamp methods

  #region Helper methods

  internal static void GetFromServer(StampInfo info, HttpUrl uri, ISession session)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // prepare the request
    using HttpRequest request = SessionHelper.CreateRequest(session, uri);
    // do the GET round-trip
    using HttpResponse response = SessionHelper.SendRequest(session, request);
    // verify the response
    if (response.StatusCode != System.Net.HttpStatusCode.OK)
      throw ProtocolUtil.DecodeError(response);

    // locate the stamp element in the response stream
    System.Xml.XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
    // Skips ahead to the first public or personal stamp element; FromXml expects to start on that
    // element.
    while (!reader.EOF)
    {
      if (reader.NodeType == System.Xml.XmlNodeType.Element &&
          reader.NamespaceURI == "http://obnevio.com/namespaces/cr/" &&
          (reader.LocalName == "publicstamp" || reader.LocalName == "personalstamp"))
      {
        break;
      }
      reader.Read();
    }
    // fromxml
    info.FromXml(reader);
    reader.Close();
  }

  internal static void SaveToServer(StampInfo info, HttpUrl uri, bool create, ISession session)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // prepare the request
    using HttpRequest request = SessionHelper.CreateRequest(session, uri);
    // Creation and update both use PUT; the Overwrite header tells the server which one is meant.
    request.Method = "PUT";
    request.ContentType = "application/xml; charset=\"utf-8\"";
    // "F" makes creation fail instead of replacing an existing stamp of the same name; "T" allows
    // the update.
    request.Headers.Add("Overwrite", create ? "F" : "T");

    // write the body
    System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(request.GetRequestStream());
    // The body must be complete and the writer closed before the request is sent, or the body is
    // cut short.
    info.ToXml(writer, create);
    writer.Close();

    // do the PUT round-trip
    using HttpResponse response = SessionHelper.SendRequest(session, request);
    // verify the response
    if (response.StatusCode != (create ? System.Net.HttpStatusCode.Created : System.Net.HttpStatusCode.OK))
      throw ProtocolUtil.DecodeError(response);

    // Only creation reads back a body, which carries the new stamp's id.
    if (create)
    {
      // locate the stamp element in the response stream
      System.Xml.XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
      while (!reader.EOF)
      {
        if (reader.NodeType == System.Xml.XmlNodeType.Element &&
            reader.NamespaceURI == "http://obnevio.com/namespaces/cr/" &&
            (reader.LocalName == "publicstamp" || reader.LocalName == "personalstamp"))
        {
          break;
        }
        reader.Read();
      }
      // fromxml
      info.FromXml(reader);
      reader.Close();
    }
  }

  internal static void DeleteFromServer(HttpUrl uri, ISession session)
  {
    MethodTracer.GetMethodTracer().TraceMethod();

    // prepare the request
    using HttpRequest request = SessionHelper.CreateRequest(session, uri);
    request.Method = "DELETE";

    // do the DELETE round-trip
    using HttpResponse response = SessionHelper.SendRequest(session, request);
    // verify the response
    if ((response.StatusCode != System.Net.HttpStatusCode.OK) &&
        (response.StatusCode != System.Net.HttpStatusCode.NoContent))
    {
      throw ProtocolUtil.DecodeError(response);
    }
  }

  internal static HttpUrl GetUriPublic()
  {
    // Collection URIs have no level query, unlike the single-stamp URIs below.
    return new HttpUrl("/+LF/stamp/public");
  }

  internal static HttpUrl GetUriPersonal()
  {
    return new HttpUrl("/+LF/stamp/personal");
  }

  internal static HttpUrl GetUri(int stampId)
  {
    HttpUrl uri = new HttpUrl("/+LF/stamp");
    // Invariant culture keeps the id free of locale-specific digit grouping.
    uri.InsertQuery("id", stampId.ToString(CultureInfo.InvariantCulture));
    uri.InsertQuery("l", "1"); // one-level
    return uri;
  }

  internal static HttpUrl GetUriPublic(string stampName)
  {
    HttpUrl uri = new HttpUrl("/+LF/stamp/public");
    // The name is added as a path component, so each of these URIs names one stamp.
    uri.AddPathComponent(stampName);
    uri.InsertQuery("l", "1"); // one-level
    return uri;
  }

  internal static HttpUrl GetUriPersonal(string stampName)
  {
    HttpUrl uri = new HttpUrl("/+LF/stamp/personal");
    uri.AddPathComponent(stampName);
    uri.InsertQuery("l", "1"); // one-level
    return uri;
  }

  #endregion Helper methods
}
