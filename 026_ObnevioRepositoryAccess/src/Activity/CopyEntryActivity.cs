using Google.Protobuf;
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess.Activity
{
  /// <summary>
  /// Represents creation of a new entry via copying an existing entry event that has occured. It is returned by QRY.GetActivity().
  /// </summary>
  [Serializable()]
  public sealed class CopyEntryActivity : ActivityRecord
  {
    #region Public Properties
    /// <summary>
    /// Gets the UUID of the new entry.
    /// </summary>
    public System.Guid DestinationUuid { get; private set; }
    /// <summary>
    /// Gets the ID of the new entry.
    /// </summary>
    public int DestinationId { get; private set; }
    /// <summary>
    /// Gets the ID of the parent entry of the new entry.
    /// </summary>
    public int DestinationParentId { get; private set; }
    /// <summary>
    /// Gets the path of the new entry.
    /// </summary>
    public string DestinationPath { get; private set; }
    /// <summary>
    /// Gets the path of the parent entry of the new entry.
    /// </summary>
    public string DestinationParentPath { get; private set; }
    /// <summary>
    /// Gets the UUID of the parent entry of the new entry.
    /// </summary>
    public System.Guid DestinationParentUuid { get; private set; }
    /// <summary>
    /// Gets the type of entry.
    /// </summary>
    public EntryType EntryType { get; private set; }
    /// <summary>
    /// Gets the UUID of the source entry.
    /// </summary>
    public System.Guid SourceUuid { get; private set; }
    /// <summary>
    /// Gets the ID of the source entry.
    /// </summary>
    public int SourceId { get; private set; }
    /// <summary>
    /// Gets the path of the parent entry of the source entry.
    /// </summary>
    public string SourceParentPath { get; private set; }
    /// <summary>
    /// Gets the UUID of the parent entry of the source entry.
    /// </summary>
    public System.Guid SourceParentUuid { get; private set; }
    /// <summary>
    /// Gets the ID of the parent entry of the source entry.
    /// </summary>
    public int SourceParentId { get; private set; }
    /// <summary>
    /// Gets the path of the source entry.
    /// </summary>
    public string SourcePath { get; private set; }
    #endregion

    /// <summary>
    /// Only an "enschange" element in the cr namespace is read. SourceParentUuid has no attribute
    /// here and stays Guid.Empty for XML records.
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
          if (reader.LocalName == "srcuuid")
          {
            this.SourceUuid = XmlConvert.ToGuid(reader.Value);
          }
          else if (reader.LocalName == "srcid")
          {
            this.SourceId = XmlConvert.ToInt32(reader.Value);
          }
          else if (reader.LocalName == "parentid")
          {
            // In the XML form, "parentid" is the parent of the source entry. The destination's
            // parent comes from "destparentid".
            this.SourceParentId = XmlConvert.ToInt32(reader.Value);
          }
          else if (reader.LocalName == "srcpath")
          {
            this.SourcePath = ProtocolUtil.ToUserPath(reader.Value);
            // The parent path is derived from the path in the same step, so the two always come
            // from the same attribute value.
            this.SourceParentPath = EntryPath.GetFolderPath(this.SourcePath);
          }
          else if (reader.LocalName == "destuuid")
          {
            this.DestinationUuid = XmlConvert.ToGuid(reader.Value);
          }
          else if (reader.LocalName == "destid")
          {
            this.DestinationId = XmlConvert.ToInt32(reader.Value);
          }
          else if (reader.LocalName == "destpath")
          {
            this.DestinationPath = ProtocolUtil.ToUserPath(reader.Value);
            // The parent path is derived from the path in the same step, so the two always come
            // from the same attribute value.
            this.DestinationParentPath = EntryPath.GetFolderPath(this.DestinationPath);
          }
          else if (reader.LocalName == "destparentid")
          {
            this.DestinationParentId = XmlConvert.ToInt32(reader.Value);
          }
          else if (reader.LocalName == "destparentuuid")
          {
            this.DestinationParentUuid = XmlConvert.ToGuid(reader.Value);
          }
          else if (reader.LocalName == "etype")
          {
            this.EntryType = (EntryType)XmlConvert.ToInt32(reader.Value);
          }
        }
        while (reader.MoveToNextAttribute());
      }
    }

    internal override void ParseFromNotification(Notification notification)
    {
      base.ParseFromNotification(notification);
      // Data takes precedence. In that branch the parent IDs and parent UUIDs are never set, so
      // they stay 0 or Guid.Empty.
      if (notification.Data != null)
      {
        // data based notifications
        this.SourceUuid = notification.Data.OldUuid;
        this.SourceId = notification.Data.OldId;
        // Data paths are used as given, without ProtocolUtil.ToUserPath, unlike the message branch
        // below.
        this.SourcePath = notification.Data.OldEntryPath;
        this.SourceParentPath = EntryPath.GetFolderPath(this.SourcePath);
        this.DestinationUuid = notification.Data.Uuid;
        this.DestinationId = notification.Data.Id;
        this.DestinationPath = notification.Data.EntryPath;
        this.DestinationParentPath = EntryPath.GetFolderPath(this.DestinationPath);
        this.EntryType = notification.Data.EntryType;
      }
      else if (notification.ActivityMessage != null && notification.ActivityMessage.EntryNs != null)
      {
        // activity based notifications
        EntryNamespaceActivityMessage msg = notification.ActivityMessage.EntryNs;
        if (msg.Uuid != null && !msg.Uuid.IsEmpty)
        {
          this.SourceUuid = GByteStringToGuid(msg.Uuid);
        }
        this.SourceId = msg.EntryId;
        if (msg.Path != null)
        {
          // The path and its parent path are set together only when a path is present. Otherwise
          // both stay null.
          this.SourcePath = ProtocolUtil.ToUserPath(msg.Path);
          this.SourceParentPath = EntryPath.GetFolderPath(this.SourcePath);
        }
        this.SourceParentId = msg.ParentId;
        this.DestinationParentId = msg.DestParentId;
        if (msg.ParentUuid != null && !msg.ParentUuid.IsEmpty)
        {
          this.SourceParentUuid = GByteStringToGuid(msg.ParentUuid);
        }
        if (msg.DestParentUuid != null && !msg.DestParentUuid.IsEmpty)
        {
          this.DestinationParentUuid = GByteStringToGuid(msg.DestParentUuid);
        }
        if (msg.DestUuid != null && !msg.DestUuid.IsEmpty)
        {
          this.DestinationUuid = GByteStringToGuid(msg.DestUuid);
        }
        // Numeric fields are always overwritten, so absent values become 0.
        this.DestinationId = msg.DestId;
        if (msg.DestPath != null)
        {
          this.DestinationPath = ProtocolUtil.ToUserPath(msg.DestPath);
          this.DestinationParentPath = EntryPath.GetFolderPath(this.DestinationPath);
        }
        this.EntryType = (EntryType)msg.Etype;
      }
    }
  }
}
