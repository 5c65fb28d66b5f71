using Google.Protobuf;
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess.Activity
{
  /// <summary>
  /// Represents an assign template event that has occured. It is returned by QRY.GetActivity().
  /// </summary>
  [Serializable()]
  public sealed class AssignTemplateActivity : ActivityRecord
  {
    #region Public Properties
    /// <summary>
    /// Gets the ID of the document.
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
    /// Gets the former template ID of entry.
    /// </summary>
    public int OldTemplateId { get; private set; }
    /// <summary>
    /// Gets the name of the former template of the entry.
    /// </summary>
    public string OldTemplateName { get; private set; }
    /// <summary>
    /// Gets the ID of the new template of entry.
    /// </summary>
    public int TemplateId { get; private set; }
    /// <summary>
    /// Gets the name of the new template of the entry.
    /// </summary>
    public string TemplateName { get; private set; }
    /// <summary>
    /// Gets if the item is a document or folder.
    /// </summary>
    public EntryType EntryType { get; private set; }
    #endregion

    /// <summary>
    /// Only an "enschange" element in the cr namespace is read. ParentId is never set from XML, so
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
        else if (reader.LocalName == "oldpropsetid")
        {
          // The "oldpropset" attributes fill the Old* properties, and the "newpropset" attributes
          // fill TemplateId and TemplateName.
          this.OldTemplateId = XmlConvert.ToInt32(reader.Value);
        }
        else if (reader.LocalName == "oldpropset")
        {
          this.OldTemplateName = reader.Value;
        }
        else if (reader.LocalName == "newpropsetid")
        {
          this.TemplateId = XmlConvert.ToInt32(reader.Value);
        }
        else if (reader.LocalName == "newpropset")
        {
          this.TemplateName = reader.Value;
        }
        else if (reader.LocalName == "etype")
        {
          this.EntryType = (EntryType)XmlConvert.ToInt32(reader.Value);
        }
      }
      while (reader.MoveToNextAttribute());
    }

    /// <summary>
    /// Only a SetPropset message is read. A Data-only notification fills just the base fields.
    /// </summary>
    internal override void ParseFromNotification(Notification notification)
    {
      base.ParseFromNotification(notification);
      if (notification.ActivityMessage != null && notification.ActivityMessage.SetPropset != null)
      {
        SetEntryPropsetActivityMessage msg = notification.ActivityMessage.SetPropset;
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
        // Template IDs are copied unconditionally, so a missing value becomes 0. Names are set
        // only when present, otherwise they stay null.
        this.OldTemplateId = msg.OldPsetId;
        if (msg.OldPsetName != null)
        {
          this.OldTemplateName = msg.OldPsetName;
        }
        this.TemplateId = msg.NewPsetId;
        if (msg.NewPsetName != null)
        {
          this.TemplateName = msg.NewPsetName;
        }
        // The cast does not check the value, so an unknown number becomes an undefined EntryType.
        this.EntryType = (EntryType)msg.Etype;
      }
    }
  }
}
