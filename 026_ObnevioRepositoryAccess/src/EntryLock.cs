/*
 * Holds a lock on a repository entry, taken and managed with WebDAV-style LOCK and UNLOCK HTTP
 * requests. Some constructors wrap lock data that already exists. The others prepare a lock for
 * LockInternal to take, and the EntryInfo constructor takes it at once. LockInternal builds the
 * XML body through WriteLockBody and sends the request. ParseLockResponse then updates the GUID,
 * token, duration and sometimes the entry ID from the reply, and the lock is registered with the
 * session through SessionHelper. Refresh and Unlock (and Dispose) act only while IsActive is true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Management.Instrumentation;
using System.Net;
using System.Runtime.Serialization;
using System.Xml;

using Obnevio.HttpClient;
using MileVia.Security.Principal;

using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess {
  /// <summary>
  /// EntryLock represents locks held on an entry in the repository.
  /// </summary>
  [Serializable]
  public class EntryLock : IDisposable, ISerializable, IEntryLock {
    //
    // ISERIALIZABLE IMPLEMENTATION
    //
    /// <summary>
    /// Initializes a new instance of the <see cref="EntryLock"/> class
    /// </summary>
    protected EntryLock(SerializationInfo info, StreamingContext context) {
      // Reads the same keys GetObjectData writes. LockToken is not stored but rebuilt from the
      // GUID, and Extent is not stored, so it keeps its default value after deserialization.
      this.EntryId = (int)info.GetValue("EntryId", typeof(int));
      this.LockGuid = (Guid)info.GetValue("LockGuid", typeof(Guid));
      this.LockToken = this.LockGuid.ToString("D");
      this.duration = (TimeSpan)info.GetValue("Duration", typeof(TimeSpan));
      this.mySession = (Session)info.GetValue("Session", typeof(Session));
      this.Type = (LockType)info.GetValue("LockType", typeof(LockType));
      this.IsActive = (bool)info.GetValue("IsActive", typeof(bool));
      this.Path = (string)info.GetValue("Path", typeof(string));
      this.OwnedByMe = (bool)info.GetValue("OwnedByMe", typeof(bool));
      this.Comment = (string)info.GetValue("Comment", typeof(string));
    }

    /// <summary>
    /// Serializes an <see cref="EntryLock"/> instance.
    /// </summary>
    [System.Security.SecurityCritical]
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {

      info.AddValue("EntryId", this.EntryId);
      info.AddValue("LockGuid", this.LockGuid);
      info.AddValue("Duration", this.duration);
      info.AddValue("Session", this.Session);
      info.AddValue("LockType", this.Type);
      info.AddValue("IsActive", this.IsActive);
      info.AddValue("Path", this.Path);
      info.AddValue("OwnedByMe", this.OwnedByMe);
      // A null Comment is written as an empty string, so a deserialized lock never has a null
      // Comment.
      info.AddValue("Comment", this.Comment ?? "");
    }

    /// <summary>
    /// Wraps a lock record from the server. It is marked active but OwnedByMe stays false, it is
    /// not registered with the session, and Extent is left at its default.
    /// </summary>
    internal EntryLock(LFLock lockData, TimeSpan? duration, ISession session)
    {
      EntryId = lockData.EntryId;
      // A GUID in "D" format is 36 characters (32 hex digits and 4 hyphens), so it is parsed
      // directly. Any other form must be the bracketed token that ParseLockGuid accepts.
      if (lockData.LockToken.Length == 36) //New server-side names
      {
        LockGuid = Guid.ParseExact(lockData.LockToken, "D");
      }
      else
      {
        LockGuid = ParseLockGuid(lockData.LockToken);
      }
      IsActive = true;
      // Only these two read lock types map to Shared; every other value becomes Exclusive.
      if (lockData.LockType == LFLockType.LOCK_TYPE_CONSISTENT_READ || 
          lockData.LockType == LFLockType.LOCK_TYPE_READ_WITH_CHECK)
      {
        Type = LockType.Shared;
      }
      else
      {
        Type = LockType.Exclusive;
      }
      LockToken = LockGuid.ToString("D");

      mySession = session;
      Path = lockData.EntryPath;
      OwnedByMe = false;
      Comment = "";
      // A null duration falls back to DEFAULT_LOCK_DURATION, which is zero; LockInternal sends
      // zero as the largest timeout it can express.
      this.duration = duration ?? DEFAULT_LOCK_DURATION;
    }

    /// <summary>
    /// Prepares a lock that is not yet taken: IsActive stays false and LockGuid stays Guid.Empty
    /// until LockInternal succeeds. It throws NoConnectionException without an authenticated
    /// session.
    /// </summary>
    internal EntryLock(int entryId, string path, TimeSpan? duration, LockExtent extent, ISession session)
    {
      if (session == null || !session.IsAuthenticated)
      {
        throw new NoConnectionException();
      }

      EntryId = entryId;
      mySession = session;
      Path = path;
      Comment = "";
      Extent = extent;
      this.duration = duration ?? DEFAULT_LOCK_DURATION;
    }

    /// <summary>
    /// Creates the entry and locks it in one LOCK request. Because ParseLockResponse reads the
    /// X-LF-ID header, EntryId holds the new entry's ID afterwards, and that ID and this lock are
    /// copied back into info.
    /// </summary>
    internal EntryLock(EntryInfo info, TimeSpan? duration, LockExtent extent, EntryNameOption options)
      : this(info.Id, info.Path, duration, extent, info.Session)
    {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      Dictionary<string, string> oldHeaders = new Dictionary<string, string>();
      oldHeaders.Add("X-LF-Autorename", (options & EntryNameOption.AutoRename) != 0 ? "T" : "F");
      // The token header is sent only to turn substitution off; when the flag is set, no header is
      // added.
      if ((options & EntryNameOption.EnableTokenSubstitution) == 0)
      {
        oldHeaders.Add("X-LF-Substitute-Tokens", "F");
      }
      oldHeaders.Add("X-LF-CreateEntry", info.EntryType == EntryType.Folder ? "folder" : "document");
      if (!string.IsNullOrEmpty(info.VolumeName))
      {
        // The volume name goes into a header value, so it is percent-escaped first.
        oldHeaders.Add("X-LF-Volume", Uri.EscapeDataString(info.VolumeName));
      }
      Comment = "";
      // Addresses the entry by path rather than by ID, since the entry is created by this request;
      // the lock is always exclusive.
      LockInternal(Entry.GetUri(info.Path), LockType.Exclusive, extent, oldHeaders, null);
      info.Id = EntryId;
      info.entryLock = this;
    }

    /// <summary>
    /// Unlike the server-record constructor, the token always goes through ParseLockGuid, so it
    /// must be in bracketed form.
    /// </summary>
    internal EntryLock(int entryId, string path, string lockToken, LockType type, LockExtent extent, TimeSpan? duration, ISession session)
    {
      EntryId = entryId;
      LockGuid = ParseLockGuid(lockToken);
      IsActive = true;
      Type = type;
      Extent = extent;
      this.duration = duration ?? DEFAULT_LOCK_DURATION;
      LockToken = LockGuid.ToString("D");

      mySession = session;
      Path = path;
      OwnedByMe = false;
      Comment = "";
    }

    /// <summary>
    /// Parses the GUID from a lock token.
    /// </summary>
    /// <param name="lockToken">The lock token to parse</param>
    /// <returns>The parsed GUID</returns>
    private static Guid ParseLockGuid(string lockToken) {
      // only should be one colon
      int separatorIndex = lockToken.LastIndexOf(':');
      // Requires a leading '<', a trailing '>' and at least one colon. For "<a:b>" (length 5, last
      // colon at 2), Substring(3, 5 - 2 - 2 = 1) yields "b", dropping the closing bracket; the
      // Guid constructor throws if that text is not a GUID.
      if (separatorIndex == -1 || !lockToken.StartsWith("<", StringComparison.Ordinal)
        || !lockToken.EndsWith(">", StringComparison.Ordinal)) {
        throw new MalformedDataException();
      }
      return new Guid(lockToken.Substring(separatorIndex + 1, lockToken.Length - separatorIndex - 2));
    }

    //
    // INSTANCE MEMBERS
    //

    /// <summary>
    /// The duration of this lock.
    /// </summary>
    internal static readonly TimeSpan DEFAULT_LOCK_DURATION = new TimeSpan(0, 0, 0);
    /// <summary>
    /// Zero means no explicit timeout; LockInternal turns it into Int32.MaxValue seconds, and
    /// ParseLockResponse overwrites it with the server's value.
    /// </summary>
    private TimeSpan duration = DEFAULT_LOCK_DURATION;

    /// <summary>
    /// The ID of the locked entry.
    /// </summary>
    public int EntryId { get; private set; }

    /// <summary>
    /// The GUID which uniquely identifies this lock.
    /// </summary>
    public Guid LockGuid { get; private set; }

    /// <summary>
    /// The duration of this lock in seconds. Once the lock is locked, this duration is reset the number of seconds returned by the server.
    /// </summary>
    public TimeSpan Duration {
      get {
        return duration;
      }
    }

    /// <summary>
    /// Indicates whether this lock is refreshed automatically. Always true.
    /// </summary>
    public bool AutoRefresh {
      get {
        return true;
      }
    }

    /// <summary>
    /// Indicates if this lock is currently active.
    /// </summary>    
    public bool IsActive { get; private set; }

    /// <summary>
    /// Indicates the type of this lock.
    /// </summary>    
    public LockType Type { get; private set; }

    /// <summary>
    /// Indicates the lock extent of the lock
    /// </summary>
    public LockExtent Extent { get; private set; }

    /// <summary>
    /// Returns the string form of the lock token.
    /// </summary>
    public string LockToken { get; private set; }

    /// <summary>
    /// The <see cref="Obnevio.RepositoryAccess.Session"/> associated with this lock.
    /// </summary>   
    public Session Session {
      get {
        // Goes through the explicit IEntryLock.Session implementation and casts the result, so it
        // returns mySession typed as the concrete Session class.
        return (Session)Interface.Session;
      }
    }

    ISession IEntryLock.Session {
      get {
        return mySession;
      }
    }

    private ISession mySession = null;

    /// <summary>
    /// The path to the locked entry.
    /// </summary>    
    public string Path { get; internal set; }

    /// <summary>
    /// User defined comment for the lock.
    /// </summary>
    public string Comment { get; internal set; }

    /// <summary>
    /// Specifies if this client owns this lock and can automatically refresh it.
    /// </summary>
    internal bool OwnedByMe {
      // Set to true only after LockInternal succeeds; every constructor that wraps existing lock
      // data sets it to false.
      get; private set;
    }

    /// <summary>
    /// Releases the lock on the server.
    /// </summary>
    public void Unlock() {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      // Returns early once the lock is released, so repeated Unlock or Dispose calls send no
      // further requests.
      if (!IsActive) {
        return;
      }

      // unlock server-side
      if (this.Session != null && this.Session.IsAuthenticated) {
        using (HttpRequest request = SessionHelper.CreateRequest(this.Session, GetUri())) {
          request.Method = "UNLOCK";
          request.Headers.Add("Lock-Token", ProtocolUtil.GetLockTokenHeader(LockGuid));

          using (HttpResponse response = SessionHelper.SendRequest(this.Session, request, memberName: "Unlock")) {
            // ignore lock-not-found errors
            if (response.StatusCode != HttpStatusCode.NoContent && ProtocolUtil.DecodeErrorCode(response.GetResponseHeader("X-LF-ErrorCode")) != 9240u) {
              // A non-204 reply whose decoded X-LF-ErrorCode is 9240 falls through, so the lock is
              // still deregistered below.
              throw ProtocolUtil.DecodeError(response);
            }
          }
        }
      }

      // Runs even when there is no authenticated session and no request was sent, so the lock
      // always stops being tracked locally.
      SessionHelper.RemoveEntryLock(this.Session, EntryId);
      IsActive = false;
    }

    /// <summary>
    /// Re-sends LOCK with the current token in an If header. It returns false if the lock is
    /// inactive, or if the server answers 403 or 404, in which case the lock is also marked
    /// inactive. Other non-200 replies throw.
    /// </summary>
    public bool Refresh(LockExtent expandExtent = LockExtent.None) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      if (!IsActive) {
        return false;
      }

      using (HttpRequest request = SessionHelper.CreateRequest(this.Session, GetUri())) {
        request.Method = "LOCK";

        request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockGuid));
        request.ContentType = @"application/xml; charset=""utf-8""";
        request.ReadWriteTimeout = new TimeSpan(0, 0, 2);
        LockExtent requestExtent = Extent;

        XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
        writer.WriteStartElement("D", "lockinfo", "DAV:");
        // The extent element is sent only to widen the extent. Requested flags are ORed with the
        // current ones; for example, flags 1 and 2 produce 3. Otherwise the body is a bare
        // lockinfo element.
        if (expandExtent != LockExtent.None && expandExtent != Extent) {
          requestExtent = Extent | expandExtent;
          writer.WriteElementString("LF", "lockextent", "http://obnevio.com/namespaces/cr/", ((Int32)requestExtent).ToString());
        }

        writer.WriteEndElement();
        writer.Close();

        using (HttpResponse response = SessionHelper.SendRequest(this.Session, request, memberName: "Refresh")) {
          // 403 is used for accounts with no permissions to see the entry
          // 404 is used for older servers
          if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.NotFound) {
            IsActive = false;
            return false;
          }
          if (response.StatusCode != HttpStatusCode.OK) {
            throw ProtocolUtil.DecodeError(response);
          }
          ParseLockResponse(response); // Assume no ID or path fields, so ignore that part of the result
          // Extent is widened only after a 200 reply, so a failed refresh keeps the old extent.
          this.Extent = requestExtent;
        }

        // Activity is noted only after a successful refresh; the 403 and 404 paths return before
        // this line.
        SessionHelper.NoteActivity(this.Session);
      }
      return true;
    }

    /// <summary>
    /// Locks the entry corrsponding to this EntryLock object
    /// </summary>
    /// <param name="type">the lock type of the lock to require</param>
    /// <param name="extent">the extent of the lock to require</param>
    internal void Lock(LockType type, LockExtent extent) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      LockInternal(GetUri(), type, extent, new Dictionary<string, string>(), null);
    }

    /// <summary>
    /// A non-empty etag is sent as an If-Unmodified-Since header and also switches the body to a
    /// write-with-check lock type. An empty etag behaves like Lock.
    /// </summary>
    internal void LockWithCheck(LockType type, LockExtent extent, string etag) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      Dictionary<string, string> oldHeaders = new Dictionary<string, string>();
      if (!string.IsNullOrEmpty(etag)) {
        oldHeaders.Add("If-Unmodified-Since", etag);
      }
      LockInternal(GetUri(), type, extent, oldHeaders, etag);
    }

    /// <summary>
    /// Addresses the entry by ID, so it is only usable once EntryId is known.
    /// </summary>
    private HttpUrl GetUri()
    {
      return Entry.GetUri(EntryId);
    }

    private void LockInternal(HttpUrl url, LockType type, LockExtent lockExtent, Dictionary<string, string> additionalHeaders, string etag) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      // Type and Extent take the requested values before the request is sent, so they keep them
      // even if the request throws.
      this.Type = type;
      this.Extent = lockExtent;

      using (HttpRequest request = SessionHelper.CreateRequest(this.Session, url))
      {
        request.Method = "LOCK";
        request.ContentType = @"application/xml; charset=""utf-8""";
        request.Headers.Add("Depth", "0");

        // For example, a 90 second duration gives "Second-90" and a zero duration gives
        // "Second-2147483647". TotalSeconds is a double, so 1.5 seconds gives "Second-1.5".
        string timeout = "Second-" + (duration == TimeSpan.Zero ? Int32.MaxValue.ToString() : duration.TotalSeconds.ToString(CultureInfo.InvariantCulture));
        request.Headers.Add("Timeout", timeout);
        request.Headers.Add("X-LF-HeaderOnly", "T");

        foreach (KeyValuePair<string, string> header in additionalHeaders)
        {
          request.Headers.Add(header.Key, header.Value);
        }

        WriteLockBody(request.GetRequestStream(), this.Type, lockExtent, Comment, etag, this.Session);

        using (HttpResponse response = SessionHelper.SendRequest(this.Session, request, memberName: "LockInternal"))
        {
          // 201 is accepted alongside 200, since a LOCK can create the entry, as the EntryInfo
          // constructor does.
          if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.Created)
          {
            throw ProtocolUtil.DecodeError(response);
          }
          ParseLockResponse(response); // Assume there's no data, so just looking at headers
          // Only a successful reply makes the lock active, owned by this client and registered
          // with the session.
          IsActive = true;
          OwnedByMe = true;
          SessionHelper.AddEntryLock(this.Session, this);
        }
      }
    }

    /// <summary>
    /// Builds the DAV lockinfo body: scope, numeric extent, a write or write-with-check lock type
    /// chosen by the etag, an owner href under the user's trustee path, and an optional comment.
    /// The session must be non-null because its user identity is read.
    /// </summary>
    internal static void WriteLockBody(Stream requestStream,
      LockType type,
      LockExtent lockExtent,
      string comment,
      string etag,
      ISession session) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      XmlWriter outputXML = XmlWriter.Create(requestStream);
      outputXML.WriteStartElement("D", "lockinfo", "DAV:");
      outputXML.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");
      outputXML.WriteStartElement("lockscope", "DAV:");
      outputXML.WriteElementString(type == LockType.Exclusive ? "exclusive" : "shared", "DAV:", "");
      outputXML.WriteEndElement();
      // The extent goes over the wire as the enum's integer value.
      outputXML.WriteElementString("lockextent", "DAV:", ((Int32)lockExtent).ToString());

      outputXML.WriteStartElement("locktype", "DAV:");
      if (string.IsNullOrEmpty(etag)) {
        outputXML.WriteElementString("write", "DAV:", "");
      } else {
        outputXML.WriteElementString("write-with-check", "DAV:", "");
      }
      outputXML.WriteEndElement();

      outputXML.WriteStartElement("owner", "DAV:");
      outputXML.WriteElementString("href", "DAV:",
        ProtocolUtil.GetRepositoryHref(session) + "/+LF/trustee/" + session.LFUserIdentity.Value);
      outputXML.WriteEndElement();

      if (comment != null) {
        outputXML.WriteElementString("LF", "comment", "http://obnevio.com/namespaces/cr/", XmlUtil.EscapeXML(comment));
      }
      outputXML.WriteEndElement();
      outputXML.Close();
    }

    /// <summary>
    /// Works in order. A Lock-Token header replaces the GUID and token, and the GUID must be
    /// non-empty afterwards, so a new lock needs that header while a refresh can keep its GUID. A
    /// Timeout header sets duration. An X-LF-ID header sets EntryId and returns it at once,
    /// skipping the body. Otherwise any DAV timeout element in the body sets duration and 0 is
    /// returned.
    /// </summary>
    private int ParseLockResponse(HttpResponse response) {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      if (response.Headers.ContainsKey("Lock-Token")) {
        LockGuid = ParseLockGuid(response.Headers["Lock-Token"]);
        LockToken = LockGuid.ToString("D");
      }

      if (LockGuid == Guid.Empty) {
        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
      }

      if (response.Headers.ContainsKey("Timeout")) {
        string timeout = response.Headers["Timeout"];
        // The prefix match ignores case. "Second-3600" parses "3600" from index 7 into one hour.
        // Other forms leave duration unchanged, and a non-integer number throws.
        if (timeout.StartsWith("Second-", true, CultureInfo.InvariantCulture)) {
          duration = new TimeSpan(0, 0, Int32.Parse(timeout.Substring(7), CultureInfo.InvariantCulture));
        }
      }

      if (response.Headers.ContainsKey("X-LF-ID")) {
        EntryId = Int32.Parse(response.Headers["X-LF-ID"], NumberStyles.Integer, CultureInfo.InvariantCulture);
        return EntryId;
      }

      if (response.ContentLength > 0) {
        using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream())) {
          while (reader.Read()) {
            if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "DAV:" &&
                reader.LocalName == "timeout") {
              string timeout = reader.ReadString();
              if (timeout.StartsWith("Second-", true, CultureInfo.InvariantCulture)) {
                duration = new TimeSpan(0, 0, Int32.Parse(timeout.Substring(7), CultureInfo.InvariantCulture));
              }
            }
          }
        }
      }
      return 0;
    }

    #region IDisposable Members    
    /// <summary>
    /// Releases the lock on the 'Dispose()' event.
    /// </summary>
    public void Dispose() {
      MethodTracer methodTracer = MethodTracer.GetMethodTracer();
      methodTracer.TraceMethod();

      // Disposing only releases the lock, so a using block unlocks it on exit.
      Unlock();
    }
    #endregion IDisposable Members

    #region IEntryLock Members
    /// <summary>
    /// Returns this instance typed as IEntryLock, so the explicit interface members such as
    /// IEntryLock.Session can be reached.
    /// </summary>
    private IEntryLock Interface {
      get {
        return this;
      }
    }
    #endregion
  }
}
