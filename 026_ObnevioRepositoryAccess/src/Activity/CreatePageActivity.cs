using Google.Protobuf;
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess.Activity
{
  /// <summary>
  /// Represents a create page event that has occured. It is returned by QRY.GetActivity().
  /// </summary>
  [Serializable()]
  public sealed class CreatePageActivity : ActivityRecord
  {
    #region Public Properties
    /// <summary>
    /// Gets the path of the entry.
    /// </summary>
    public string EntryPath { get; private set; }
    /// <summary>
    /// Gets the ID of the entry.
    /// </summary>
    public int EntryId { get; private set; }
    /// <summary>
    /// Gets the UUID of the entry.
    /// </summary>
    public System.Guid EntryUuid { get; private set; }
    /// <summary>
    /// Gets the ID of the parent of the entry.
    /// </summary>
    public int ParentId { get; private set; }
    /// <summary>
    /// Gets the page number.
    /// </summary>
    public int PageNumber { get; private set; }
    /// <summary>
    /// Gets the unique identifier of the new page.
    /// </summary>
    public long PageId { get; private set; }
    #endregion

    /// <summary>
    /// Only an "enschange" element in the cr namespace is read. ParentId has no XML attribute, so
    /// it stays 0.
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

      if (reader.MoveToFirstAttribute())
      {
        do
        {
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
        }
        while (reader.MoveToNextAttribute());
      }
    }

    /// <summary>
    /// Only a WriteEntry message is read. A Data-only notification fills just the base fields.
    /// </summary>
    internal override void ParseFromNotification(Notification notification)
    {
      base.ParseFromNotification(notification);
      if (notification.ActivityMessage != null && notification.ActivityMessage.WriteEntry != null)
      {
        WriteEntryActivityMessage msg = notification.ActivityMessage.WriteEntry;
        if (msg.Path != null)
        {
          this.EntryPath = ProtocolUtil.ToUserPath(msg.Path);
        }
        if (msg.Uuid != null && !msg.Uuid.IsEmpty)
        {
          this.EntryUuid = GByteStringToGuid(msg.Uuid);
        }
        // Numeric fields are always overwritten, so absent values become 0.
        this.EntryId = msg.EntryId;
        this.ParentId = msg.ParentId;
        this.PageNumber = msg.PageNumber;
        this.PageId = msg.PageId;
      }
    }
  }
}
