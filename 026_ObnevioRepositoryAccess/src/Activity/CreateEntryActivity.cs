using Google.Protobuf;
using MileVia.Security.Principal;
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess.Activity
{
  /// <summary>
  /// Represents a creation of entry event that has occured. It is returned by QRY.GetActivity().
  /// </summary>
  [Serializable()]
  public sealed class CreateEntryActivity : ActivityRecord
  {
    #region Public Properties    
    /// <summary>
    /// Gets the ID of the new entry.
    /// </summary>
    public int EntryId { get; private set; }
    /// <summary>
    /// Gets the type of entry.
    /// </summary>
    public EntryType EntryType { get; private set; }
    /// <summary>
    /// Gets the UUID of the new entry.
    /// </summary>
    public System.Guid EntryUuid { get; private set; }
    /// <summary>
    /// Gets the ID of the parent entry of the new entry.
    /// </summary>
    public int ParentId { get; private set; }
    /// <summary>
    /// Gets the path of the parent entry of the new entry.
    /// </summary>
    public string ParentPath { get; private set; }
    /// <summary>
    /// Gets the UUID of the parent entry of the new entry.
    /// </summary>
    public System.Guid ParentUuid { get; private set; }
    /// <summary>
    /// Gets the path of the new entry.
    /// </summary>
    public string Path { get; private set; }

    /// <summary>
    /// The nullable type keeps "not reported" (null) distinct from false. XML sets it only when an
    /// "islocked" attribute is present.
    /// </summary>
    private bool? islocked;

    /// <summary>
    /// Gets if the new entry is locked or not.
    /// Returns null if the value is not set.
    /// </summary>
    public bool? IsLocked { get { return islocked; } }

    /// <summary>
    /// Gets the lock token of the new entry.
    /// Returns Guid.Empty if the value is not set.
    /// </summary>
    public Guid LockToken { get; private set; }
    #endregion

    /// <summary>
    /// Only an "enschange" element in the cr namespace is read. LockToken has no XML attribute, so
    /// it stays Guid.Empty for XML records.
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
            this.Path = ProtocolUtil.ToUserPath(reader.Value);
            // ParentPath is derived from the entry's own path, so it changes whenever Path is
            // read.
            this.ParentPath = EntryPath.GetFolderPath(this.Path);
          }
          else if (reader.LocalName == "tocid")
          {
            this.EntryId = XmlConvert.ToInt32(reader.Value);
          }
          else if (reader.LocalName == "parentuuid")
          {
            this.ParentUuid = XmlConvert.ToGuid(reader.Value);
          }
          else if (reader.LocalName == "parentid")
          {
            this.ParentId = XmlConvert.ToInt32(reader.Value);
          }
          else if (reader.LocalName == "etype")
          {
            this.EntryType = (EntryType)XmlConvert.ToInt32(reader.Value);
          }
          else if (reader.LocalName == "islocked")
          {
            this.islocked = XmlUtil.ToBoolean(reader.Value);
          }
        }
        while (reader.MoveToNextAttribute());
      }
    }

    internal override void ParseFromNotification(Notification notification)
    {
      base.ParseFromNotification(notification);
      // Data takes precedence. That branch never sets ParentId, ParentUuid or LockToken, so they
      // keep their defaults.
      if (notification.Data != null)
      {
        // data based notifications
        this.EntryUuid = notification.Data.Uuid;
        this.EntryId = notification.Data.Id;
        // Data paths are used as given, without ProtocolUtil.ToUserPath.
        this.Path = notification.Data.EntryPath;
        this.ParentPath = EntryPath.GetFolderPath(this.Path);
        this.EntryType = notification.Data.EntryType;
        // Whatever Data carries replaces any earlier lock state.
        this.islocked = notification.Data.Islocked;
      }
      else if (notification.ActivityMessage != null && notification.ActivityMessage.EntryNs != null)
      {
        // activity based notifications
        EntryNamespaceActivityMessage msg = notification.ActivityMessage.EntryNs;
        if (msg.Uuid != null && !msg.Uuid.IsEmpty)
        {
          this.EntryUuid = GByteStringToGuid(msg.Uuid);
        }
        this.EntryId = msg.EntryId;
        if (msg.Path != null)
        {
          this.Path = ProtocolUtil.ToUserPath(msg.Path);
          this.ParentPath = EntryPath.GetFolderPath(this.Path);
        }
        this.ParentId = msg.ParentId;
        if (msg.ParentUuid != null && !msg.ParentUuid.IsEmpty)
        {
          this.ParentUuid = GByteStringToGuid(msg.ParentUuid);
        }
        this.EntryType = (EntryType)msg.Etype;
        this.islocked = msg.IsLocked;
        // An empty token leaves Guid.Empty, which the property documents as meaning "not set".
        if (msg.LockToken != null && !msg.LockToken.IsEmpty)
        {
          this.LockToken = GByteStringToGuid(msg.LockToken);
        }
      }
    }
  }
}
