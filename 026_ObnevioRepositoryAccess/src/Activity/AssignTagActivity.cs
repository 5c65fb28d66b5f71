using Google.Protobuf;
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess.Activity
{
  /// <summary>
  /// Represents an assign tag event that has occured. It is returned by QRY.GetActivity().
  /// </summary>
  [Serializable()]
  public sealed class AssignTagActivity : ActivityRecord
  {
    #region Public Properties
    /// <summary>
    /// Gets the ID of the entry.
    /// </summary>
    public int EntryId { get; private set; }
    /// <summary>
    /// Gets the path of the entry.
    /// </summary>
    public string EntryPath { get; private set; }
    /// <summary>
    /// Gets the UUID of the entry.
    /// </summary>
    public System.Guid EntryUuid { get; private set; }
    /// <summary>
    /// Gets the ID of the parent of the entry.
    /// </summary>
    public int ParentId { get; private set; }
    /// <summary>
    /// Gets the ID of the tag being applied.
    /// </summary>
    public int TagId { get; private set; }
    /// <summary>
    /// Gets the name of the tag being applied.
    /// </summary>
    public string TagName { get; private set; }
    /// <summary>
    /// Gets the type of entry.
    /// </summary>
    public EntryType EntryType { get; private set; }
    #endregion

    /// <summary>
    /// Only an "enschange" element in the cr namespace is read. ParentId has no XML attribute here,
    /// so it stays 0 for records read from XML.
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

      if (!reader.MoveToFirstAttribute())
      {
        return;
      }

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
        else if (reader.LocalName == "tagid")
        {
          this.TagId = XmlConvert.ToInt32(reader.Value);
        }
        else if (reader.LocalName == "tagname")
        {
          // The tag name is taken verbatim, without the path conversion applied to "path".
          this.TagName = reader.Value;
        }
        else if (reader.LocalName == "etype")
        {
          // The cast does not check the value, so an unknown number becomes an undefined
          // EntryType.
          this.EntryType = (EntryType)XmlConvert.ToInt32(reader.Value);
        }
      }
      while (reader.MoveToNextAttribute());
    }

    /// <summary>
    /// Only the TagEntry message is read. A Data-only notification fills just the base fields.
    /// </summary>
    internal override void ParseFromNotification(Notification notification)
    {
      base.ParseFromNotification(notification);
      if (notification.ActivityMessage != null && notification.ActivityMessage.TagEntry != null)
      {
        TagEntryActivityMessage msg = notification.ActivityMessage.TagEntry;
        // Numeric fields are always overwritten, so absent values become 0. String and UUID fields
        // keep their previous value when the message has none.
        this.EntryId = msg.EntryId;
        if (msg.Path != null)
        {
          this.EntryPath = ProtocolUtil.ToUserPath(msg.Path);
        }
        if (msg.Uuid != null && !msg.Uuid.IsEmpty)
        {
          this.EntryUuid = GByteStringToGuid(msg.Uuid);
        }
        this.ParentId = msg.ParentId;
        this.TagId = msg.TagId;
        if (msg.TagName != null)
        {
          this.TagName = msg.TagName;
        }
        // The cast does not check the value, so an unknown number becomes an undefined EntryType.
        this.EntryType = (EntryType)msg.Etype;
      }
    }
  }
}
