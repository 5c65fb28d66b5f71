using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Security;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Common;
using Resources = Obnevio.RepositoryAccess.Properties.Resources;
using Obnevio.RepositoryAccess.Proto;
using Obnevio.HttpClient.Message;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Represents an attachment annotation on a page of a document edition.
/// </summary>
/// <remarks>
/// An AttachmentAnnotation displays a "paperclip" or other icon
/// to indicate that additional information is present. When clicked,
/// the icon displays a launch window that allows the user to open
/// or save the attachment. An AttachmentAnnotation is similar to an 
/// Email or HTML mail message with a MIME attachment.
/// </remarks>
[Serializable]
public class AttachmentAnnotation : AnnotationBase, ISerializable
{
  #region Constructors

  /// <summary>
  /// Constructor for a new AttachmentAnnotation.
  /// </summary>
  public AttachmentAnnotation()
  {
    // The type is fixed here, and Refresh checks that the server copy is also of type Attachment.
    AnnotationType = AnnotationType.Attachment;
  }

  /// <summary>
  /// Constructor for a pre-existing AttachmentAnnotation.
  /// </summary>
  public AttachmentAnnotation(int entryId, long pageId, ISession session)
      : base(entryId, pageId, session)
  {
    AnnotationType = AnnotationType.Attachment;
  }

  #endregion

  #region Serialization

  /// <summary>
  /// Constructor used to deserialize an AttachmentAnnotation.
  /// </summary>
  /// <remarks>
  /// This constructor should not be used directly.
  /// Instead, use a BinaryFormatter to deserialize the object.
  /// </remarks>
  protected AttachmentAnnotation(SerializationInfo info, StreamingContext context) : base(info, context)
  {
    // Only attachment-specific fields are read here. Everything else comes from the base
    // constructor, under the same keys written by GetObjectData.
    position = (LfPoint)info.GetValue("Position", typeof(LfPoint));
    filename = (string)info.GetValue("Filename", typeof(string));
    icon = (byte[])info.GetValue("Icon", typeof(byte[]));
    mimetype = (string)info.GetValue("MimeType", typeof(string));
    AttachmentLength = (long)info.GetValue("AttachmentLength", typeof(long));
  }

  [SecurityCritical]
  public override void GetObjectData(SerializationInfo info, StreamingContext context)
  {
    base.GetObjectData(info, context);
    info.AddValue("Position", position);
    info.AddValue("Filename", filename);
    info.AddValue("Icon", icon);
    info.AddValue("MimeType", mimetype);
    info.AddValue("AttachmentLength", AttachmentLength);
  }

  #endregion
  #region Methods

  /// <summary>
  /// Gets a ObnevioReadStream containing the attachment's file.
  /// </summary>
  /// <remarks>
  /// This method is useful for reading the data of the attachment.
  /// The entire response is buffered by the stream.
  /// </remarks>
  public ObnevioReadStream GetAttachmentReader()
  {
    MethodTracer.GetMethodTracer().TraceMethod();
    if (IsNew)
    {
      throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
    }

    var url = Entry.GetUri(EntryId, Version);
    url.InsertQuery("ann", ItemId);
    // l is set to 1 to address the attachment content rather than the annotation record.
    url.InsertQuery("l", 1);
    url.InsertQuery("pgid", PageId);

    var stream = new ObnevioReadStream(url, Session, ResponseStreamMode.BufferEntireResponse);
    // A response without a content type leaves MimeType as "" rather than null, so MimeType is
    // never null.
    if (stream.ContentType == null)
    {
      mimetype = "";
    }
    else
    {
      mimetype = stream.ContentType;
    }

    // The stream buffers the whole response, so its Length is the full attachment size and can be
    // cached in AttachmentLength.
    AttachmentLength = stream.Length;
    return stream;
  }

  /// <summary>
  /// Gets a ObnevioReadStream containing part of the attachment's file.
  /// </summary>
  /// <param name="byteRange">A <see cref="StreamRange"/> object that specifies the start and end bytes for the download range. The download range will be truncated if it goes beyond the end of the stream.</param>
  /// <remarks>
  /// This method is useful for reading part of the data of the attachment.
  /// The entire response is buffered by the stream.
  /// </remarks>
  public ObnevioReadStream GetAttachmentReader(StreamRange byteRange)
  {
    MethodTracer.GetMethodTracer().TraceMethod();
    if (IsNew)
    {
      throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
    }

    HttpUrl url = Entry.GetUri(EntryId, Version);
    url.InsertQuery("ann", ItemId);
    url.InsertQuery("l", 1);
    url.InsertQuery("pgid", PageId);
    ObnevioReadStream stream = new ObnevioReadStream(url, byteRange, Session, ResponseStreamMode.BufferEntireResponse);
    // AttachmentLength is not updated here because a ranged read covers only part of the file.
    mimetype = stream.ContentType ?? "";
    return stream;
  }

  /// <summary>
  /// Gets a writable stream for attachment.
  /// </summary>
  /// <param name="mimeType">The MIME type of the attachment.</param>
  /// <param name="size">The length of the attachment.</param>
  /// <remarks>
  /// This method is intended for cases where a caller wants
  /// the behavior of an object holding the entire attachment
  /// data in memory, when using a database data class.
  /// Otherwise, suggest using the AttachmentLength, MimeType
  /// and Icon properties.
  /// </remarks>
  public Stream GetAttachmentWriter(string mimeType, long size)
  {
    MethodTracer.GetMethodTracer().TraceMethod();
    if (mimeType == null)
    {
      throw new ArgumentNullException("mimeType");
    }

    if (IsReadOnly)
    {
      throw new InvalidOperationException("ReadOnly Objects don't support this operation.");
    }

    if (size < 0)
    {
      throw new ArgumentOutOfRangeException("size");
    }

    // The length is recorded before the upload completes. If the upload fails, AttachmentLength
    // already holds the new size.
    AttachmentLength = size;
    mimetype = mimeType;
    HttpUrl url = GetUri();
    url.InsertQuery("ann", ItemId);
    url.InsertQuery("l", 1);
    url.InsertQuery("pgid", PageId);
    return new AttachmentWriteStream(this, url, size);
  }

  /// <summary>
  /// Refreshes the annotation.
  /// </summary>
  /// <param name="keepChanges">
  /// If true, changes made to the annotation are kept.
  /// If false, the annotation is refreshed from the server.</param>
  public override void Refresh(bool keepChanges)
  {
    MethodTracer.GetMethodTracer().TraceMethod();
    if (IsNew)
    {
      throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
    }

    if (!IsConnected)
    {
      throw new NoConnectionException();
    }

    // The base reset must run first, because it clears the cached page and lock token. PageId is
    // then resolved again before the server lookup.
    base.Refresh(keepChanges);
    AnnotationBase fsa = Annotation.GetInfo(EntryId, PageId, ItemId,
                        Session);
    // A server record with a different type under the same ids is treated as a bad response rather
    // than being copied.
    if (fsa.AnnotationType != AnnotationType.Attachment)
    {
      throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
    }

    if (!keepChanges)
    {
      // When changes are not kept, the flags are cleared before CopyFrom so that CopyFrom
      // overwrites every editable field.
      isModified = WillDelete = false;
    }

    CopyFrom(fsa);

    // The pending state is cleared only when nothing remains to save, so kept local edits or a
    // kept delete still reach the server on Save.
    if (!WillDelete && !IsModified)
    {
      ClearPending();
    }
  }

  protected internal override void CopyFrom(AnnotationBase src)
  {
    MethodTracer.GetMethodTracer().TraceMethod();
    // Attachment fields are copied only from another attachment. The base fields are always copied
    // at the end.
    if (src is AttachmentAnnotation source)
    {
      AttachmentLength = source.AttachmentLength;
      if (!IsModified)
      {
        filename = source.filename;
        mimetype = source.mimetype;
        position = source.position;
        if (source.icon != null)
        {
          // The icon array is cloned so that later changes to the source's array are not shared
          // with this object.
          icon = new byte[source.icon.Length];
          Array.Copy(source.icon, icon, icon.Length);
        }
        else
        {
          icon = source.icon;
        }
      }
    }
    base.CopyFrom(src);
  }

  #endregion

  #region XML

  internal override void FromXml(XmlReader reader)
  {
    MethodTracer.GetMethodTracer().TraceMethod();
    if (!reader.MoveToFirstAttribute())
    {
      return;
    }
    do
    {
      // The shared attributes are handled first. Attachment attribute names do not overlap with
      // the base names, so both checks can run on every attribute.
      FromAttribute(reader);
      if (reader.LocalName == "filename")
      {
        filename = reader.Value;
      }
      else if (reader.LocalName == "mime")
      {
        mimetype = reader.Value;
      }
      else if (reader.LocalName == "x")
      {
        position.X = XmlConvert.ToInt32(reader.Value);
      }
      else if (reader.LocalName == "y")
      {
        position.Y = XmlConvert.ToInt32(reader.Value);
      }
      else if (reader.LocalName == "size")
      {
        // This server-reported size sets AttachmentLength without marking the object modified.
        AttachmentLength = XmlConvert.ToInt64(reader.Value);
      }
      else if (reader.LocalName == "bitmap")
      {
        icon = Convert.FromBase64String(reader.Value);
      }
    }
    while (reader.MoveToNextAttribute());
  }

  internal override void WriteAttributes(XmlWriter writer, LFVersion lfVer)
  {
    base.WriteAttributes(writer, lfVer);
    writer.WriteAttributeString("mime", MimeType);
    writer.WriteAttributeString("x", position.X.ToString(CultureInfo.InvariantCulture));// should not exceed 32 bit int, so convention is fine
    writer.WriteAttributeString("y", position.Y.ToString(CultureInfo.InvariantCulture));
    writer.WriteAttributeString("filename", filename);
    // An empty icon omits the bitmap attribute altogether. The icon is never null after a setter
    // call, because the setter rejects null.
    if (icon.Length != 0)
    {
      writer.WriteAttributeString("bitmap", Convert.ToBase64String(icon));
    }
  }

  #endregion

  #region Inner Classes

  /// <summary>
  /// Uploads the attachment body with PUT, using the owning annotation's MIME type and lock token.
  /// On success the server may report a new annotation id.
  /// </summary>
  private class AttachmentWriteStream : ObnevioWriteStream
  {
    private AttachmentAnnotation annotation;

    internal AttachmentWriteStream(AttachmentAnnotation ann, HttpUrl url, long size) : base(url, ann.MimeType, size, ann.LockToken, ann.Session, "PUT")
    {
      this.annotation = ann;
    }

    protected override void FinishWrite()
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      Flush();

      using HttpResponse response = SessionHelper.SendRequest(session, request);
      int statusCode = (int)response.StatusCode;
      // Both 200 and 201 count as success. Any other status is decoded into the server's error.
      if (statusCode != 200 && statusCode != 201)
      {
        throw ProtocolUtil.DecodeError(response);
      }

      // When X-LF-ID is present it carries the server-assigned id, so a new annotation stops being
      // IsNew.
      if (response.Headers.ContainsKey("X-LF-ID"))
      {
        this.annotation.ItemId = XmlConvert.ToInt32(response.Headers["X-LF-ID"]);
      }
    }
  }

  #endregion

  #region Data Members

  private LfPoint position;

  private string filename;

  /// <summary>
  /// Gets or sets a string representing the name of the attachment's file.
  /// </summary>
  public string FileName
  {
    get { return filename; }
    set
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      if (filename != value)
      {
        filename = value;
        SetModified();
      }
    }
  }

  private byte[] icon = new byte[0];

  /// <summary>
  /// Gets or sets an array of bytes representing an image to display at the annotation's location to label it.
  /// </summary>
  /// <value>
  /// Unlike the FileName and MimeType, no streams are used to get and set the icon.
  /// Because an icon tends to be small, it is simpler to use a byte data type and
  /// makes AttachmentAnnotation's use more efficient. For Attachments, the icon
  /// does not include alpha channel.
  /// </value>
  /// <remarks>
  /// This is in contrast to the FileName and MimeType data, which are only accessed
  /// for download and upload.
  /// </remarks>
  public byte[] Icon
  {
    get { return icon; }
    set
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      // This compares by reference, so assigning a different array with the same bytes still marks
      // the object modified.
      if (icon != value)
      {
        icon = value;
        SetModified();
      }
    }
  }

  private string mimetype = "";

  /// <summary>
  /// Gets or sets the MIME type of the attached file.
  /// </summary>
  public string MimeType
  {
    get { return mimetype; }
    set
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      if (mimetype != value)
      {
        mimetype = value;
        SetModified();
      }
    }
  }

  /// <summary>
  /// Gets or sets the position of the annotation relative to the upper left corner of the page.
  /// </summary>
  public LfPoint Position
  {
    get => position;
    set
    {
      if (position != value)
      {
        position = value;
        SetModified();
      }
    }
  }

  /// <summary>
  /// Gets the length of the attachment.
  /// </summary>
  /// <value>
  /// Use GetAttachmentReader or GetAttachmentWriter to access the
  /// data of the attachment.
  /// </value>
  public long AttachmentLength { get; private set; }

  #endregion
}
