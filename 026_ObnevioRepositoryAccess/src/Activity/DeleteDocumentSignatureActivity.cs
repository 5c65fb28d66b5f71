using Google.Protobuf;
using System;
using System.Diagnostics;
using System.Xml;

namespace Obnevio.RepositoryAccess.Activity
{
  /// <summary>
  /// Represents a delete document signature event that has occured. It is returned by QRY.GetActivity().
  /// </summary>
  [Serializable()]
  public sealed class DeleteDocumentSignatureActivity : ActivityRecord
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
    /// Gets the signature ID of the deleted signature.
    /// </summary>
    public int SignatureId { get; private set; }
    #endregion

    /// <summary>
    /// This type reads a "documentsignature" element, not "enschange". Any other element leaves the
    /// record at its defaults.
    /// </summary>
    internal override void FromXml(XmlReader reader)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // do nothing if current element is not a document signature
      if (reader.LocalName != "documentsignature"
        || reader.NamespaceURI != "http://obnevio.com/namespaces/cr/")
      {
        // ParentId has no XML attribute, so it stays 0 for XML records.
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
        else if (reader.LocalName == "id")
        {
          this.SignatureId = XmlConvert.ToInt32(reader.Value);
        }
      }
      while (reader.MoveToNextAttribute());
    }

    internal override void ParseFromNotification(Notification notification)
    {
      base.ParseFromNotification(notification);
      // Data takes precedence. That branch never sets ParentId, so it stays 0.
      if (notification.Data != null)
      {
        // data based notifications
        EntryUuid = notification.Data.Uuid;
        EntryId = notification.Data.Id;
        // Data paths are used as given, without ProtocolUtil.ToUserPath.
        EntryPath = notification.Data.EntryPath;
        SignatureId = notification.Data.SignatureId;
      }
      else if (notification.ActivityMessage != null && notification.ActivityMessage.DigitalSignature != null)
      {
        // activity based notifications
        DigitalSignatureActivityMessage msg = notification.ActivityMessage.DigitalSignature;
        if (msg.Uuid != null && !msg.Uuid.IsEmpty)
        {
          this.EntryUuid = GByteStringToGuid(msg.Uuid);
        }
        // Numeric fields are always overwritten, so absent values become 0. The path and UUID keep
        // their previous values when the message lacks them.
        this.EntryId = msg.EntryId;
        if (msg.Path != null)
        {
          this.EntryPath = ProtocolUtil.ToUserPath(msg.Path);
        }
        this.ParentId = msg.ParentId;
        this.SignatureId = msg.SignatureId;
      }
    }
  }
}
