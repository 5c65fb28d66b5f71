/*
 * Represents a named alternate electronic document attached to an entry version, with changes held
 * locally until Save. Its identity is EntryId, Version and Name, which GetUri turns into the entry
 * URL with an altedoc query. Edits are tracked as flags in setProps and as the base class's
 * pending state. Save either deletes the document, or creates it if new and then PROPPATCHes the
 * modified properties, and finally clears the pending state. Refresh reloads through a scratch
 * instance filled by Document.GetAlternateEdocFromServer. LockToken is looked up lazily from the
 * session and cached until Refresh.
 */
using System;
using System.IO;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess;

[Serializable]
public sealed class AlternateEdoc : ObnevioObject
{
    private string mimeType = "";

    /// <summary>
    /// Bit flags that can be combined (All is 15); of these, only MimeType is tested by ToXml,
    /// FromXml and Refresh.
    /// </summary>
    [Flags]
    private enum AltEdocProperties
    {
        MimeType = 1,
        FilePath = 2,
        Name = 4,
        FileSize = 8,
        All = 1 | 2 | 4 | 8
    }

    private string lockToken;

    /// <summary>
    /// Not serialized, so after deserialization the object reads as unmodified and new until
    /// Refresh.
    /// </summary>
    [NonSerialized]
    private AltEdocProperties setProps;

    [NonSerialized]
    private bool exist;

    public int EntryId { get; private set; }

    public int Version { get; private set; }

    public bool IsEmpty
    {
        get
        {
            // A size of zero counts as empty, as on a freshly built instance before Refresh or
            // FromXml.
            return FileSize == 0L;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            // Version 0 means the current entry version; any other version is reported as
            // read-only.
            return Version != 0;
        }
    }

    public string MimeType
    {
        get
        {
            return mimeType;
        }
    }

    public string Name { get; internal set; }

    public string FilePath { get; private set; }

    public long FileSize { get; private set; }

    public override bool IsModified
    {
        get
        {
            return setProps != 0;
        }
    }

    public override bool IsNew
    {
        get
        {
            return !exist;
        }
    }

    internal AlternateEdoc(int entryId, string name, int version, ISession session)
        : base(session)
    {
        EntryId = entryId;
        Name = name;
        Version = version;
    }

    public override void Refresh(bool keepChanges)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (!IsConnected)
        {
            throw new NoConnectionException();
        }
        // A scratch instance receives the server data, and fields are copied over selectively so
        // that a locally changed MIME type can survive.
        AlternateEdoc newData = new AlternateEdoc(EntryId, Name, Version, Session);
        Document.GetAlternateEdocFromServer(GetUri(), newData, Session);
        exist = true;
        // Clearing the cached token makes the next LockToken read query the session again.
        lockToken = null;
        if (!keepChanges)
        {
            WillDelete = false;
            setProps = 0;
        }
        // When keepChanges is false, setProps was just cleared, so the server's MIME type is
        // always taken.
        if (!IsPropertyModified(AltEdocProperties.MimeType))
        {
            mimeType = newData.mimeType;
        }
        Name = newData.Name;
        FileSize = newData.FileSize;
        FilePath = newData.FilePath;
        // Pending state is cleared only when no delete mark or modified property remains after the
        // refresh.
        if (!WillDelete && setProps == 0)
        {
            ClearPending();
        }
    }

    public void Delete()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // Only marks the document; nothing is sent to the server until Save.
        if (IsNew)
        {
            throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
        }
        WillDelete = true;
    }

    public override void Save()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (!IsConnected)
        {
            throw new NoConnectionException();
        }
        if (WillDelete)
        {
            Document.DeleteAltEdocFromServer(GetUri(), LockToken, Session);
            exist = false;
        }
        else
        {
            // A new document is created first so that the following PROPPATCH has a target.
            if (IsNew)
            {
                Document.CreateAlternateEdocToServer(this, Session);
                exist = true;
            }
            if (IsModified)
            {
                SaveToServer();
            }
            setProps = 0;
        }
        ClearPending();
    }

    public Stream ReadContent()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (!IsConnected)
        {
            throw new NoConnectionException();
        }
        return new ObnevioReadStream(GetUri(), Session, ResponseStreamMode.StreamResponse);
    }

    public Stream WriteContent(string mimeType, long size)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (!IsConnected)
        {
            throw new NoConnectionException();
        }
        if (mimeType == null)
        {
            throw new ArgumentNullException("mimeType");
        }
        if (size < 0)
        {
            throw new ArgumentOutOfRangeException("size");
        }
        this.mimeType = mimeType;
        // Content is PUT to the altedoc URL with the lock token; the size must be known up front,
        // and zero is allowed.
        return new ObnevioWriteStream(GetUri(), mimeType, size, LockToken, Session, "PUT");
    }

    internal void SaveToServer()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        using HttpRequest httpRequest = SessionHelper.CreateRequest(Session, GetUri());
        httpRequest.Method = "PROPPATCH";
        // An empty token means no lock is held, so no If header is sent.
        if (!string.IsNullOrEmpty(LockToken))
        {
            httpRequest.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
        }
        httpRequest.ContentType = "application/xml; charset=\"utf-8\"";
        XmlWriter xmlWriter = XmlWriter.Create(httpRequest.GetRequestStream());
        // ToXml writes only modified properties, so with none set the body is an empty altedoc
        // element.
        ToXml(xmlWriter);
        xmlWriter.Close();
        using HttpResponse httpResponse = SessionHelper.SendRequest(Session, httpRequest);
        if (httpResponse.StatusCode != 200)
        {
            throw ProtocolUtil.DecodeError(httpResponse);
        }
    }

    internal void ToXml(XmlWriter writer)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        writer.WriteStartElement("altedoc", "http://obnevio.com/namespaces/cr/");
        if (IsPropertyModified(AltEdocProperties.MimeType))
        {
            writer.WriteAttributeString("altedocmime", mimeType);
        }
        writer.WriteEndElement();
    }

    internal void FromXml(XmlReader reader)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // File path and size reset first, so attributes the server omits fall back to empty and
        // zero; an altedocmime attribute still overwrites mimeType whether or not it was changed
        // locally.
        FilePath = "";
        FileSize = 0L;
        if (!IsPropertyModified(AltEdocProperties.MimeType))
        {
            mimeType = "";
        }
        if (!reader.MoveToFirstAttribute())
        {
            return;
        }
        do
        {
            if (reader.LocalName == "filepath")
            {
                FilePath = reader.Value;
            }
            else if (reader.LocalName == "altedocname")
            {
                Name = reader.Value;
            }
            else if (reader.LocalName == "altedocmime")
            {
                mimeType = reader.Value;
            }
            else if (reader.LocalName == "altedocsize")
            {
                // XmlConvert.ToInt64 throws if the size attribute is not a whole number.
                FileSize = XmlConvert.ToInt64(reader.Value);
            }
        }
        while (reader.MoveToNextAttribute());
    }

    internal HttpUrl GetUri()
    {
        // Requires a positive entry id and a non-empty name; readers create instances with an
        // empty name and rely on FromXml to fill it before this is called.
        if ((EntryId > 0) && !string.IsNullOrEmpty(Name))
        {
            HttpUrl uri = Entry.GetUri(EntryId, Version);
            uri.InsertQuery("altedoc", Name);
            return uri;
        }
        throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
    }

    private void NoteModification(AltEdocProperties prop)
    {
        setProps |= prop;
        SetPending();
    }

    private bool IsPropertyModified(AltEdocProperties prop)
    {
        return (prop & setProps) != 0;
    }

    internal string LockToken
    {
        get
        {
            // Looks first for an entry lock held by the session, then for a persistent lock token;
            // if neither exists, an empty string is cached, so a lock taken later is not seen
            // until Refresh.
            if (lockToken == null)
            {
                EntryLock entryLock = SessionHelper.GetLockForId(Session, EntryId);
                if (entryLock != null)
                {
                    lockToken = entryLock.LockToken;
                }
                else
                {
                    lockToken = SessionHelper.GetPLockTokenForId(Session, EntryId);
                }
                if (lockToken == null)
                {
                    lockToken = "";
                }
            }
            return lockToken;
        }
    }
}
