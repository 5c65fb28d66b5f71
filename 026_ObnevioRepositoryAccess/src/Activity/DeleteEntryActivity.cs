using Google.Protobuf;
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess.Activity
{
	/// <summary>
	/// Represents an entry-delete notification.
	/// </summary>
	/// <remarks><para>Entry-delete activities are  generated when the Business Process Option "Notify when entries are deleted" is selected.</para>
	/// <para>The optional activity data for entry-delete activities contains the parent folder's UUID (type: UUID) and ID (type: <see langword="int"/>), the UUID (type: UUID) and ID (type: <see langword="int"/>)
	/// of the deleted entry, as well as its type. In addition, deleted link entries' target entry UUID (type: UUID) and ID (type: <see langword="int"/>)
	/// are also included in the activity data.</para></remarks>
	[Serializable()]
    public sealed class DeleteEntryActivity : ActivityRecord
    {
        /// <summary>
        /// Retrieves the ID of the entry deleted.
        /// </summary>
        public int EntryId { get; private set; }

        /// <summary>
        /// Retrieves the type of the entry deleted.
        /// </summary>
        public EntryType EntryType { get; private set; }

        /// <summary>
        /// Retrieves the UUID of the entry deleted.
        /// </summary>
        public Guid EntryUuid { get; private set; }

        /// <summary>
        /// Retrieves the parent entry ID of the deleted entry.
        /// </summary>
        public int ParentId { get; private set; }

        /// <summary>
        /// Retrieves the parent entry path of the deleted entry.
        /// </summary>
        public string ParentPath { get; private set; }

        /// <summary>
        /// Retrieves the parent UUID of the deleted entry.
        /// </summary>
        public Guid ParentUuid { get; private set; }

        /// <summary>
        /// Retrieves the path of the entry deleted.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// Retrieves the target UUID of the entry deleted.
        /// </summary>
        /// <remarks><para>If the entry deleted is a shortcut, the value of this property is the target entry's UUID.</para>
        /// <para>If the entry deleted is not a shortcut, the value of this property is the same as the <see cref="EntryUuid"/> property.</para></remarks>
        public Guid TargetUuid { get; private set; }

        /// <summary>
        /// Retrieves the target entry ID of the entry deleted.
        /// </summary>
        /// <remarks><para>If the entry deleted is a shortcut, the value of this property is the target entry's ID.</para>
        /// <para>If the entry deleted is not a shortcut, the value of this property is the same as the <see cref="EntryId"/> property.</para></remarks>
        public int TargetId { get; private set; }

        /// <summary>
        /// Fills the properties from the attributes of an "enschange" element in the basic
        /// namespace; any other element leaves the object unchanged.
        /// </summary>
        internal override void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (reader.LocalName != "enschange" || reader.NamespaceURI != ActivityRecord.BasicNs)
                return;

            if (!reader.MoveToFirstAttribute())
                return;

            // Attributes may arrive in any order, so each one is matched by name and unknown names
            // are ignored.
            do
            {
                if (reader.LocalName == "uuid")
                    this.EntryUuid = XmlConvert.ToGuid(reader.Value);
                else if (reader.LocalName == "path")
                {
                    // ParentPath is derived from Path at once, so it only gets set when a "path"
                    // attribute is present.
                    this.Path = ProtocolUtil.ToUserPath(reader.Value);
                    this.ParentPath = EntryPath.GetFolderPath(Path);
                }
                else if (reader.LocalName == "tocid")
                    this.EntryId = XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "parentuuid")
                    this.ParentUuid = XmlConvert.ToGuid(reader.Value);
                else if (reader.LocalName == "parentid")
                    this.ParentId = XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "etype")
                    this.EntryType = (EntryType)XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "targetuuid")
                    this.TargetUuid = XmlConvert.ToGuid(reader.Value);
                else if (reader.LocalName == "targetid")
                    this.TargetId = XmlConvert.ToInt32(reader.Value);
            } while (reader.MoveToNextAttribute());

            // After all attributes are read, a missing target UUID or ID falls back to the entry's
            // own, so for a non-shortcut TargetUuid equals EntryUuid and TargetId equals EntryId.
            if (TargetUuid == Guid.Empty)
                TargetUuid = EntryUuid;

            // Zero is taken to mean "absent" here, so an explicit target ID of 0 is also replaced
            // by EntryId.
            if (TargetId == 0)
                TargetId = EntryId;
        }

        /// <summary>
        /// Reads the delete details from a notification, preferring Data over the protobuf activity
        /// message; if neither is present only the base fields are set.
        /// </summary>
        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);

            if (notification.Data != null)
            {
                EntryUuid = notification.Data.OldUuid;
                EntryId = notification.Data.OldId;
                Path = notification.Data.OldEntryPath;
                ParentPath = EntryPath.GetFolderPath(Path);
                EntryType = notification.Data.EntryType;
                // Only shortcuts carry a distinct target; for every other type the target mirrors
                // the entry so callers can read TargetUuid and TargetId without checking the type.
                if (EntryType == EntryType.Shortcut)
                {
                    TargetUuid = notification.Data.TargetUuid;
                    TargetId = notification.Data.TargetId;
                }
                else
                {
                    TargetId = EntryId;
                    TargetUuid = EntryUuid;
                }
            }
            else if (notification.ActivityMessage != null && notification.ActivityMessage.EntryNs != null)
            {
                EntryNamespaceActivityMessage am = notification.ActivityMessage.EntryNs;
                // An absent or empty UUID byte string leaves EntryUuid unchanged rather than
                // converting empty bytes.
                if (am.Uuid != null && !am.Uuid.IsEmpty)
                    EntryUuid = GByteStringToGuid(am.Uuid);
                EntryId = am.EntryId;
                if (am.Path != null)
                {
                    Path = ProtocolUtil.ToUserPath(am.Path);
                    ParentPath = EntryPath.GetFolderPath(Path);
                }
                // The wire value is cast straight to EntryType; an unknown number is stored as is
                // and will not match Shortcut.
                EntryType = (EntryType)am.Etype;
                if (EntryType == EntryType.Shortcut)
                {
                    if (am.TargetUuid != null && !am.TargetUuid.IsEmpty)
                        TargetUuid = GByteStringToGuid(am.TargetUuid);
                    TargetId = am.TargetId;
                }
                else
                {
                    // Assigned after EntryId and EntryUuid are read, so the mirrored values are
                    // the ones just parsed.
                    TargetId = EntryId;
                    TargetUuid = EntryUuid;
                }
            }
        }
    }
}
