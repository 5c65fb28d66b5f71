using Google.Protobuf;
using MileVia.Security.Principal;
using System;
using System.Diagnostics;
using System.Xml;

namespace Obnevio.RepositoryAccess.Activity
{
  /// <summary>
  /// Represents an annotation activity that has occured. It is returned by QRY.GetActivity().
  /// </summary>
  [Serializable()]
  public abstract class AnnotationActivity : ActivityRecord
  {
    #region Public Properties
    /// <summary>
    /// Gets the path of the entry with the annotation.
    /// </summary>
    public string EntryPath { get; private set; }
    /// <summary>
    /// Gets the UUID of the entry with the annotation.
    /// </summary>
    public System.Guid EntryUuid { get; private set; }
    /// <summary>
    /// Gets the ID of the entry with the annotation.
    /// </summary>
    public int EntryId { get; private set; }
    /// <summary>
    /// Gets the ID of the folder containing the document with the annotation.
    /// </summary>
    public int ParentId { get; private set; }
    /// <summary>
    /// Gets the pageno of the page with the annotation.
    /// </summary>
    public long PageId { get; private set; }
    /// <summary>
    /// Gets the page number of the page with the annotation.
    /// </summary>
    public int PageNumber { get; private set; }
    /// <summary>
    /// Gets the type of annotation.
    /// </summary>
    public AnnotationType AnnotationType { get; private set; }
    /// <summary>
    /// Gets the id of the annotation.
    /// </summary>
    public int AnnotationId { get; private set; }
    /// <summary>
    /// Gets the id of the parent annotation.
    /// </summary>
    public int ItemId { get; private set; }
    #endregion

    #region Interal Functions
    /// <summary>
    /// Constructs an instance of AnnotationActivity.
    /// </summary>
    internal AnnotationActivity()
    {
    }

    /// <summary>
    /// The record is filled only from attributes of an "enschange" element in the cr namespace. Any
    /// other element leaves every field at its default. Unknown attributes are ignored. A malformed
    /// number or GUID makes XmlConvert throw partway through, leaving earlier fields already set.
    /// </summary>
    internal override void FromXml(XmlReader reader)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // do nothing if current element is not an entry change
      if (reader.LocalName != "enschange"
        || reader.NamespaceURI != "http://obnevio.com/namespaces/cr/")
      {
        return;
      }

      // An element with no attributes leaves every field at its default.
      if (!reader.MoveToFirstAttribute())
      {
        return;
      }

      do
      {
        // If an attribute name repeats, the last occurrence wins.
        if (reader.LocalName == "uuid")
        {
          this.EntryUuid = XmlConvert.ToGuid(reader.Value);
        }
        else if (reader.LocalName == "path")
        {
          this.EntryPath = ProtocolUtil.ToUserPath(reader.Value);
        }
        else if (reader.LocalName == "tocid")
        {
          this.EntryId = XmlConvert.ToInt32(reader.Value);
        }
        else if (reader.LocalName == "pageid")
        {
          this.PageId = XmlConvert.ToInt64(reader.Value);
        }
        else if (reader.LocalName == "pagenum")
        {
          this.PageNumber = XmlConvert.ToInt32(reader.Value);
        }
        else if (reader.LocalName == "anntype")
        {
          this.AnnotationType = (AnnotationType)XmlConvert.ToInt32(reader.Value);
        }
        else if (reader.LocalName == "itemid")
        {
          this.ItemId = XmlConvert.ToInt32(reader.Value);
        }
        else if (reader.LocalName == "annid")
        {
          this.AnnotationId = XmlConvert.ToInt32(reader.Value);
        }
      }
      while (reader.MoveToNextAttribute());
    }

    /// <summary>
    /// Only a WriteEntry message fills the annotation fields. A notification that carries only Data
    /// sets nothing beyond the base fields.
    /// </summary>
    internal override void ParseFromNotification(Notification notification)
    {
      base.ParseFromNotification(notification);
      if (notification.ActivityMessage != null && notification.ActivityMessage.WriteEntry != null)
      {
        WriteEntryActivityMessage msg = notification.ActivityMessage.WriteEntry;
        // A null path or an empty UUID leaves the previous value, which defaults to null or
        // Guid.Empty.
        if (msg.Path != null)
        {
          this.EntryPath = ProtocolUtil.ToUserPath(msg.Path);
        }
        if (msg.Uuid != null && !msg.Uuid.IsEmpty)
        {
          this.EntryUuid = GByteStringToGuid(msg.Uuid);
        }
        // Numeric fields are copied unconditionally, so a field the message lacks arrives as its
        // protobuf default of 0.
        this.EntryId = msg.EntryId;
        this.ParentId = msg.ParentId;
        this.PageId = msg.PageId;
        this.PageNumber = msg.PageNumber;
        // The cast does not check the value, so an unknown number becomes an undefined
        // AnnotationType rather than an error.
        this.AnnotationType = (AnnotationType)msg.AnnotationType;
        this.AnnotationId = msg.AnnotationId;
        this.ItemId = msg.ItemId;
      }
    }
    #endregion
  }
}
