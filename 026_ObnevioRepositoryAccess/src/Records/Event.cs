using System;
using System.Collections.Generic;
using System.Xml;

using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess.Records;

/// <summary>
/// Provides a set of static methods for managing events.
/// </summary>
public static class Event
{
  private const string CrNamespace = "http://obnevio.com/namespaces/cr/";

  /// <summary>
  /// Creates an Event on the repository server.
  /// </summary>
  /// <param name="info">The event configuration.</param>
  /// <param name="autoRename">If <c>true</c>, the server will adjust the name if necessary until a unique name is reached.</param>
  /// <param name="session">A session that is used to connect to the repository server.</param>
  /// <returns>An EventInfo object that represents the newly created event.</returns>
  /// <exception cref="T:NoConnectionException">%Obnevio Server is not accessible.</exception>
  /// <exception cref="T:ObnevioRepositoryException">Generic error occurred on %Obnevio Server when executing the operation.</exception>
  public static EventInfo Create (EventInfo info, bool autoRename, ISession session)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (info == null)
      throw new ArgumentNullException ("info");
    if (info.Session != null)
      throw new InvalidOperationException ("Object must not have a session assigned.");
    if (session == null)
      throw new ArgumentNullException ("session");

    // A copy is saved, so the caller's info stays free of a session and can be reused.
    EventInfo created = new EventInfo (info);
    created.mySession = session;

    if (autoRename)
    {
      bool doRename = true;
      int loopCount = 0;
      while (doRename)
      {
        try
        {
          created.Save();
          doRename = false;
        }
        catch (ObnevioRepositoryException e)
        { 
          // Server is too smart - access denied is thrown if the renaming can't find an available name
          if (e.ErrorCode == 9204)    // ACCESS_DENIED_ERROR
          {
            // The name is built from the original info.Name, not the last candidate, so the
            // suffixes do not pile up. The 255 limit is passed to GetCandidateName.
            created.Name = LFUtil.GetCandidateName (info.Name, ++loopCount, 255);
          }
          else
            throw;
        }
      }
    }
    else
    {
      created.Save ();
    }

    return (created);
  }

  /// <summary>
  /// Updates an Event.
  /// </summary>
  /// <param name="eventId">The event id.</param>
  /// <param name="info">Specifies changes to make to the event.</param>
  /// <param name="session">A session that is used to connect to the repository server.</param>
  /// <exception cref="T:NoConnectionException">%Obnevio Server is not accessible.</exception>
  public static void Update (int eventId, EventInfo info, ISession session)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (eventId < 1)
      throw new ArgumentOutOfRangeException ("eventId");
    if (info == null)
      throw new ArgumentNullException ("info");
    if (session == null)
      throw new ArgumentNullException ("session");

    SaveToServer (info, GetUri (eventId), false, session);
  }

  /// <summary>
  /// Updates an Event.
  /// </summary>
  /// <param name="eventName">The name of the event.</param>
  /// <param name="info">Specifies changes to make to the event.</param>
  /// <param name="session">A session that is used to connect to the repository server.</param>
  /// <exception cref="T:NoConnectionException">%Obnevio Server is not accessible.</exception>
  public static void Update (string eventName, EventInfo info, ISession session)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (string.IsNullOrEmpty (eventName))
      throw new ArgumentException (Resources.EIC_INVALID_NAME, "eventName");
    if (info == null)
      throw new ArgumentNullException ("info");
    if (session == null)
      throw new ArgumentNullException ("session");

    SaveToServer (info, GetUri (eventName), false, session);
  }

  /// <summary>
  /// Deletes an Event from the repository server.
  /// </summary>
  /// <param name="eventId">The event id.</param>
  /// <param name="session">A session that is used to connect to the repository server.</param>
  /// <exception cref="T:NoConnectionException">%Obnevio Server is not accessible.</exception>
  /// <exception cref="T:ObnevioRepositoryException">Access denied (error 9204) if the event is in use.
  /// Or, generic error occurred on %Obnevio Server when executing the operation.</exception>
  public static void Delete (int eventId, ISession session)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (eventId < 1)
      throw new ArgumentOutOfRangeException ("eventId");
    if (session == null)
      throw new ArgumentNullException ("session");

    DeleteFromServer (GetUri (eventId), session);
  }

  /// <summary>
  /// Deletes an Event from the repository server.
  /// </summary>
  /// <param name="eventName">The name of the event.</param>
  /// <param name="session">A session that is used to connect to the repository server.</param>
  /// <exception cref="T:NoConnectionException">%Obnevio Server is not accessible.</exception>
  /// <exception cref="T:ObnevioRepositoryException">Access denied (error 9204) if the event is in use.
  /// Or, generic error occurred on %Obnevio Server when executing the operation.</exception>
  public static void Delete (string eventName, ISession session)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (string.IsNullOrEmpty (eventName))
      throw new ArgumentException (Resources.EIC_INVALID_NAME, "eventName");
    if (session == null)
      throw new ArgumentNullException ("session");

    DeleteFromServer (GetUri (eventName), session);
  }

  /// <summary>
  /// Gets information on the specified Event.
  /// </summary>
  /// <param name="eventId">The event id.</param>
  /// <param name="session">A session that is used to connect to the repository server.</param>
  /// <returns>An EventInfo instance that represents the specified Event.</returns>
  /// <exception cref="T:NoConnectionException">%Obnevio Server is not accessible.</exception>
  /// <exception cref="T:MalformedDataException">The event might not exist.</exception>
  public static EventInfo GetInfo (int eventId, ISession session)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (eventId < 1)
      throw new ArgumentOutOfRangeException ("eventId");
    if (session == null)
      throw new ArgumentNullException ("session");

    EventInfo info = new EventInfo (eventId, session);
    info.Refresh (false);
    return info;
  }

  /// <summary>
  /// Gets information on the specified Event.
  /// </summary>
  /// <param name="eventName">The name of the event.</param>
  /// <param name="session">A session that is used to connect to the repository server.</param>
  /// <returns>An EventInfo instance that represents the specified Event.</returns>
  /// <exception cref="T:NoConnectionException">%Obnevio Server is not accessible.</exception>
  /// <exception cref="T:ObnevioRepositoryException">Generic error occurred on %Obnevio Server when executing the operation.
  /// <list type="bullet">
  /// <item><b>Error code 9204</b> (Access Denied) occurs when the logged in user does not have permission to get event info.</item>
  /// </list></exception>
  public static EventInfo GetInfo (string eventName, ISession session)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (string.IsNullOrEmpty (eventName))
      throw new ArgumentException (Resources.EIC_INVALID_NAME, "eventName");
    if (session == null)
      throw new ArgumentNullException ("session");

    EventInfo info = new EventInfo (eventName, session);
    info.Refresh (false);
    return info;
  }

  /// <summary>
  /// Gets information about all Events on the repository server.
  /// </summary>
  /// <param name="session">A session that is used to connect to the repository server.</param>
  /// <returns>An EventInfoReader instance that can be used to iterate through Events.</returns>
  /// <exception cref="T:NoConnectionException">%Obnevio Server is not accessible.</exception>
  /// <exception cref="T:ObnevioRepositoryException">Generic error occurred on %Obnevio Server when executing the operation.
  /// <list type="bullet">
  /// <item><b>Error code 9204</b> (Access Denied) occurs when the logged in user does not have permission to access the event or its dispositions schedules.</item>
  /// </list></exception>
  public static EventInfoReader EnumAll (ISession session)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    if (session == null)
      throw new ArgumentNullException ("session");

    return new EventInfoReader (GetUri (), session);
  }

  /// <summary>
  /// Gets the Event property names and values.
  /// </summary>
  /// <param name="eventId">The event id.</param>
  /// <param name="session">A session that is used to connect to the repository server.</param>
  /// <returns>A Dictionary&lt;string, string&gt; that contains the property names and values.</returns>
  /// <exception cref="T:NoConnectionException">%Obnevio Server is not accessible.</exception>
  public static Dictionary<string, string> GetProperties (int eventId, ISession session)
  {
    if (eventId < 1)
      throw new ArgumentOutOfRangeException ("eventId");
    if (session == null)
      throw new ArgumentNullException ("session");

    return RepositoryObjectProperty.SendD0PropfindRequest (GetUri (eventId), null, session);
  }

  /// <summary>
  /// Gets the Event property names and values.
  /// </summary>
  /// <param name="eventId">The event id.</param>
  /// <param name="propertyNames">The names of the standard properties that are to be retrieved.</param>
  /// <param name="session">A session that is used to connect to the repository server.</param>
  /// <returns>A Dictionary&lt;string, string&gt; that contains the property names and values.</returns>
  /// <exception cref="T:NoConnectionException">%Obnevio Server is not accessible.</exception>
  public static Dictionary<string, string> GetProperties (int eventId, IList<string> propertyNames, ISession session)
  {
    if (eventId < 1)
      throw new ArgumentOutOfRangeException ("eventId");
    if (propertyNames == null)
      throw new ArgumentNullException ("propertyNames");
    if (propertyNames.Count == 0)
      throw new ArgumentException ("The list of property names cannot be empty.", "propertyNames");
    if (session == null)
      throw new ArgumentNullException ("session");

    return RepositoryObjectProperty.SendD0PropfindRequest (GetUri (eventId), propertyNames, session);
  }

  /// <summary>
  /// Sets the Event property values.
  /// </summary>
  /// <param name="eventId">The event id.</param>
  /// <param name="toSet">A Dictionary&lt;string, string&gt; that specifies the properties to set.</param>
  /// <param name="toRemove">A list of property names to remove from the event.</param>
  /// <param name="session">A session that is used to connect to the repository server.</param>
  /// <exception cref="T:NoConnectionException">%Obnevio Server is not accessible.</exception>
  /// <remarks>This method can be used to set atomically multiple properties both standard and extended.</remarks>
  public static void SetProperties (int eventId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
  {
    if (eventId < 1)
      throw new ArgumentOutOfRangeException ("eventId");
    if (session == null)
      throw new ArgumentNullException ("session");
    // When there is nothing to set or remove, no request is sent.
    if ((toSet == null || toSet.Count == 0)
        && (toRemove == null || toRemove.Count == 0))
      return;

    RepositoryObjectProperty.SendProppatchRequest (GetUri (eventId), toSet, toRemove, session);
  }

  /// <summary>
  /// Returns the extended properties of the event collection.
  /// </summary>
  /// <param name="session">A session that is used to connect to the repository server.</param>
  /// <returns>A list of PropResponse objects that represents the event collection.</returns>
  /// <exception cref="T:NoConnectionException">%Obnevio Server is not accessible.</exception>
  public static List<PropResponse> GetExtendedProperties (ISession session)
  {
    if (session == null)
      throw new ArgumentNullException ("session");

    return RepositoryObjectProperty.SendPropfindRequest (GetUri (), null, session);
  }

  /// <summary>
  /// Gets extended properties on the event collection.
  /// </summary>
  /// <param name="propertyNames">A list of PropValue objects that represents the properties.</param>
  /// <param name="session">A session that is used to connect to the repository server.</param>
  /// <returns>A list of PropResponse objects that represents the event collection. If a PropValue structure
  /// in propertyNames contains a valid namespace and name, then the PropResponse object will include the information
  /// about that property. If a PropValue property structure contains an invalid value upon input,
  /// the corresponding PropResponse object will be marked with an error status code.</returns>
  /// <exception cref="T:NoConnectionException">%Obnevio Server is not accessible.</exception>
  public static List<PropResponse> GetExtendedProperties (IList<PropValue> propertyNames, ISession session)
  {
    if (session == null)
      throw new ArgumentNullException ("session");
    if (propertyNames == null)
      throw new ArgumentNullException ("propertyNames");
    if (propertyNames.Count == 0)
      throw new ArgumentException ("The list of property names cannot be empty.", "propertyNames");

    return RepositoryObjectProperty.SendPropfindRequest (GetUri (), propertyNames, session);
  }

  // gets the entry from the server
  internal static void GetFromServer (EventInfo info, HttpUrl uri, ISession session)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    using (HttpRequest request = SessionHelper.CreateRequest (session, uri))
    {
      request.Method = "GET";
      request.ContentType = "application/xml; charset=\"utf-8\"";

      using (HttpResponse response = SessionHelper.SendRequest (session, request))
      {
        if (response.StatusCode != 200)
          throw ProtocolUtil.DecodeError (response);

        XmlReader reader = XmlUtil.GetStdReader (response.GetResponseStream ());
        if (!reader.ReadToFollowing ("eventtype", CrNamespace))
          throw new MalformedDataException (Resources.EIC_BAD_RESPONSE);

        info.FromXml (reader);
        reader.Close ();
      }
    }
  }

  // updates the entry on the server
  internal static void SaveToServer (EventInfo info, HttpUrl uri, bool isCreate, ISession session)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    using (HttpRequest request = SessionHelper.CreateRequest (session, uri))
    {
      // POST to the collection creates the event; PUT to the event URI replaces it. A create may
      // be answered with 201.
      request.Method = isCreate ? "POST" : "PUT";
      request.ContentType = "application/xml; charset=\"utf-8\"";

      XmlWriter writer = XmlWriter.Create (request.GetRequestStream ());
      info.ToXml (writer);
      writer.Close ();

      using (HttpResponse response = SessionHelper.SendRequest (session, request))
      {
        if (response.StatusCode != 200 && response.StatusCode != 201)
          throw ProtocolUtil.DecodeError (response);

        if (isCreate)
        {
          XmlReader reader = XmlUtil.GetStdReader (response.GetResponseStream ());
          // The body of a create response is parsed only if it contains an eventtype element. That
          // element carries the values the server assigned.
          if (reader.ReadToFollowing ("eventtype", CrNamespace))
            info.FromXml (reader);
        }
      }
    }
  }

  // deletes the entry from the server
  internal static void DeleteFromServer (HttpUrl uri, ISession session)
  {
    MethodTracer.GetMethodTracer ().TraceMethod ();

    using (HttpRequest request = SessionHelper.CreateRequest (session, uri))
    {
      request.Method = "DELETE";
      using (HttpResponse response = SessionHelper.SendRequest (session, request))
      {
        if (response.StatusCode != 200)
        {
          throw ProtocolUtil.DecodeError (response);
        }
      }
    }
  }

  internal static HttpUrl GetUri ()
  {
    HttpUrl uri = new HttpUrl (@"/+LF/event");
    return (uri);
  }

  internal static HttpUrl GetUri (int eventId)
  {
    HttpUrl uri = new HttpUrl (@"/+LF/event");
    // The id is passed as a query argument. The name-based form appends the name as a path
    // component instead.
    uri.InsertQuery ("id", eventId);
    return (uri);
  }

  internal static HttpUrl GetUri (string eventName)
  {
    HttpUrl uri = new HttpUrl (@"/+LF/event");
    uri.AddPathComponent (eventName);
    return (uri);
  }
}
