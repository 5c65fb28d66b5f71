using System;
using System.Xml;

namespace Obnevio.RepositoryAccess.Activity
{
    /// <summary>
    /// Reads the attributes of an activity-log "enschange" element (or of another element of the
    /// record's kind) one by one.
    /// </summary>
    internal static class ActivityXml
    {
        internal static void ReadAttributes(XmlReader reader, string elementName, Action<string, string> attribute)
        {
            // Only an element with this local name in ActivityRecord.BasicNs is read. Any other
            // position returns without calling the callback, so every property keeps its default
            // (Guid.Empty, 0 or null) and no error is raised.
            if (reader.LocalName != elementName || reader.NamespaceURI != ActivityRecord.BasicNs)
                return;
            // The reader is not moved back to the element afterwards. It stays on the last
            // attribute.
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    // Attributes are matched by local name only and their namespace is not
                    // checked. Callers ignore names they do not know, and an attribute that is
                    // absent leaves its property at the default.
                    attribute(reader.LocalName, reader.Value);
                }
                while (reader.MoveToNextAttribute());
            }
        }
    }

    /// <summary>An entry was moved (or renamed).</summary>
    [Serializable]
    public sealed class MoveEntryActivity : ActivityRecord
    {
        public Guid EntryUuid { get; private set; }
        public int EntryId { get; private set; }
        public EntryType EntryType { get; private set; }
        public string SourcePath { get; private set; }
        public string SourceParentPath { get; private set; }
        public int SourceParentId { get; private set; }
        public Guid SourceParentUuid { get; private set; }
        public string DestinationPath { get; private set; }
        public string DestinationParentPath { get; private set; }
        public int DestinationParentId { get; private set; }
        public Guid DestinationParentUuid { get; private set; }

        internal override void FromXml(XmlReader reader)
        {
            // XmlConvert throws on a malformed or out-of-range number or GUID. Properties assigned
            // from earlier attributes stay set when that happens. Enum casts accept any integer
            // without checking that it is a defined member.
            ActivityXml.ReadAttributes(reader, "enschange", (name, value) =>
            {
                switch (name)
                {
                    case "uuid": EntryUuid = XmlConvert.ToGuid(value); break;
                    case "id": EntryId = XmlConvert.ToInt32(value); break;
                    case "etype": EntryType = (EntryType)XmlConvert.ToInt32(value); break;
                    // This fills the source parent id. No attribute read here sets
                    // SourceParentUuid, so it stays Guid.Empty when the record comes from XML.
                    case "parentid": SourceParentId = XmlConvert.ToInt32(value); break;
                    case "srcpath":
                        SourcePath = ProtocolUtil.ToUserPath(value);
                        // The parent path is derived from the converted user path assigned just
                        // above, so this line must stay after it. Both paths are recomputed
                        // together when the attribute repeats.
                        SourceParentPath = EntryPath.GetFolderPath(SourcePath);
                        break;
                    case "destpath":
                        DestinationPath = ProtocolUtil.ToUserPath(value);
                        DestinationParentPath = EntryPath.GetFolderPath(DestinationPath);
                        break;
                    case "destparentid": DestinationParentId = XmlConvert.ToInt32(value); break;
                    case "destparentuuid": DestinationParentUuid = XmlConvert.ToGuid(value); break;
                }
            });
        }

        internal override void ParseFromNotification(Notification notification)
        {
            // The base fills the common fields first. When Data is present, it wins and
            // ActivityMessage is ignored entirely.
            base.ParseFromNotification(notification);
            if (notification.Data != null)
            {
                EntryUuid = notification.Data.Uuid;
                EntryId = notification.Data.Id;
                EntryType = notification.Data.EntryType;
                // Paths from Data are used as given and are not passed through ToUserPath. Parent
                // ids and UUIDs are not set on this branch and keep their defaults.
                SourcePath = notification.Data.OldEntryPath;
                SourceParentPath = EntryPath.GetFolderPath(SourcePath);
                DestinationPath = notification.Data.EntryPath;
                DestinationParentPath = EntryPath.GetFolderPath(DestinationPath);
            }
            else if (notification.ActivityMessage != null && notification.ActivityMessage.EntryNs != null)
            {
                EntryNamespaceActivityMessage msg = notification.ActivityMessage.EntryNs;
                // Null or empty UUID bytes are skipped, so the UUID stays Guid.Empty instead of
                // being converted. The same rule applies to every GByteStringToGuid call below.
                if (msg.Uuid != null && !msg.Uuid.IsEmpty)
                    EntryUuid = GByteStringToGuid(msg.Uuid);
                EntryId = msg.EntryId;
                EntryType = (EntryType)msg.Etype;
                // When the path is null, SourcePath and SourceParentPath both stay null, so
                // GetFolderPath is only called with a non-null value here.
                if (msg.Path != null)
                {
                    SourcePath = ProtocolUtil.ToUserPath(msg.Path);
                    SourceParentPath = EntryPath.GetFolderPath(SourcePath);
                }
                // Ids are copied unconditionally. A message that lacks them yields whatever value
                // the message holds.
                SourceParentId = msg.ParentId;
                if (msg.ParentUuid != null && !msg.ParentUuid.IsEmpty)
                    SourceParentUuid = GByteStringToGuid(msg.ParentUuid);
                if (msg.DestPath != null)
                {
                    DestinationPath = ProtocolUtil.ToUserPath(msg.DestPath);
                    DestinationParentPath = EntryPath.GetFolderPath(DestinationPath);
                }
                DestinationParentId = msg.DestParentId;
                if (msg.DestParentUuid != null && !msg.DestParentUuid.IsEmpty)
                    DestinationParentUuid = GByteStringToGuid(msg.DestParentUuid);
            }
        }
    }

    /// <summary>A field definition was changed.</summary>
    [Serializable]
    public sealed class ModifyFieldActivity : ActivityRecord
    {
        public int FieldId { get; private set; }
        public string FieldName { get; private set; }
        public string OldFieldName { get; private set; }
        public FieldType FieldType { get; private set; }
        public FieldType OldFieldType { get; private set; }
        public int FieldLength { get; private set; }
        public int OldFieldLength { get; private set; }

        internal override void FromXml(XmlReader reader)
        {
            // Field changes are read from a "prop" element, not "enschange".
            ActivityXml.ReadAttributes(reader, "prop", (name, value) =>
            {
                switch (name)
                {
                    case "id": FieldId = XmlConvert.ToInt32(value); break;
                    case "name": FieldName = value; break;
                    case "oldname": OldFieldName = value; break;
                    case "type": FieldType = (FieldType)XmlConvert.ToInt32(value); break;
                    case "oldtype": OldFieldType = (FieldType)XmlConvert.ToInt32(value); break;
                    case "length": FieldLength = XmlConvert.ToInt32(value); break;
                    case "oldlength": OldFieldLength = XmlConvert.ToInt32(value); break;
                }
            });
        }

        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);
            if (notification.Data != null)
            {
                FieldId = notification.Data.Id;
                // The Data form carries the field names in the entry-path slots. Type and length
                // are not set on this branch and stay 0.
                FieldName = notification.Data.EntryPath;
                OldFieldName = notification.Data.OldEntryPath;
            }
            else if (notification.ActivityMessage != null && notification.ActivityMessage.ModifyPropdef != null)
            {
                ModifyPropdefActivityMessage msg = notification.ActivityMessage.ModifyPropdef;
                FieldId = msg.PropertyId;
                FieldName = msg.PropertyName;
                OldFieldName = msg.OldPropertyName;
                FieldType = (FieldType)msg.PropertyType;
                OldFieldType = (FieldType)msg.OldPropertyType;
                FieldLength = msg.PropertyLength;
                OldFieldLength = msg.OldPropertyLength;
            }
        }
    }

    /// <summary>A repository option was set.</summary>
    [Serializable]
    public sealed class ModifyRepositoryOptionActivity : ActivityRecord
    {
        public string OptionName { get; private set; }
        public string OldValue { get; private set; }
        public string NewValue { get; private set; }

        internal override void FromXml(XmlReader reader)
        {
            // Option changes are read from a "dboption" element. Values are kept as raw strings
            // with no conversion.
            ActivityXml.ReadAttributes(reader, "dboption", (name, value) =>
            {
                switch (name)
                {
                    case "name": OptionName = value; break;
                    case "oldvalue": OldValue = value; break;
                    case "newvalue": NewValue = value; break;
                }
            });
        }

        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);
            if (notification.Data != null)
            {
                // Only the option name is available from Data. OldValue and NewValue stay null on
                // this branch.
                OptionName = notification.Data.EntryPath;
            }
            else if (notification.ActivityMessage != null && notification.ActivityMessage.Dboption != null)
            {
                SetDBOptionActivityMessage msg = notification.ActivityMessage.Dboption;
                OptionName = msg.DboptionName;
                OldValue = msg.OldDboptionValue;
                NewValue = msg.NewDboptionValue;
            }
        }
    }

    /// <summary>A document was put under version control, checked in or checked out.</summary>
    [Serializable]
    public sealed class VersioningActivity : ActivityRecord
    {
        public Guid EntryUuid { get; private set; }
        public int EntryId { get; private set; }
        public int ParentId { get; private set; }
        public string EntryPath { get; private set; }
        public EntryType EntryType { get; private set; }
        public int Version { get; private set; }
        public VersioningActivityType VersioningAction { get; private set; }

        internal override void FromXml(XmlReader reader)
        {
            ActivityXml.ReadAttributes(reader, "enschange", (name, value) =>
            {
                switch (name)
                {
                    case "uuid": EntryUuid = XmlConvert.ToGuid(value); break;
                    case "id": EntryId = XmlConvert.ToInt32(value); break;
                    case "parentid": ParentId = XmlConvert.ToInt32(value); break;
                    case "path": EntryPath = ProtocolUtil.ToUserPath(value); break;
                    case "etype": EntryType = (EntryType)XmlConvert.ToInt32(value); break;
                    case "version": Version = XmlConvert.ToInt32(value); break;
                    case "action": VersioningAction = (VersioningActivityType)XmlConvert.ToInt32(value); break;
                }
            });
        }

        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);
            if (notification.Data != null)
            {
                EntryUuid = notification.Data.Uuid;
                EntryId = notification.Data.Id;
                EntryPath = notification.Data.EntryPath;
                EntryType = notification.Data.EntryType;
                Version = notification.Data.Version;
                // The integer is cast without a range check, so an unknown action code becomes an
                // undefined enum value.
                VersioningAction = (VersioningActivityType)notification.Data.VersioningAction;
            }
            else if (notification.ActivityMessage != null && notification.ActivityMessage.Versioning != null)
            {
                VersioningActivityMessage msg = notification.ActivityMessage.Versioning;
                if (msg.Uuid != null && !msg.Uuid.IsEmpty)
                    EntryUuid = GByteStringToGuid(msg.Uuid);
                EntryId = msg.EntryId;
                ParentId = msg.ParentId;
                // When the message path is null, EntryPath stays null. Unlike MoveEntryActivity,
                // this class derives no parent path.
                if (msg.Path != null)
                    EntryPath = ProtocolUtil.ToUserPath(msg.Path);
                EntryType = (EntryType)msg.Etype;
                Version = msg.Version;
                VersioningAction = (VersioningActivityType)msg.VersioningAction;
            }
        }
    }

    /// <summary>A document was migrated to another volume.</summary>
    [Serializable]
    public sealed class MigrateDocumentActivity : ActivityRecord
    {
        public Guid EntryUuid { get; private set; }
        public int EntryId { get; private set; }
        public int ParentId { get; private set; }
        public string EntryPath { get; private set; }
        public int SourceVolumeId { get; private set; }
        public string SourceVolumeName { get; private set; }
        public int DestinationVolumeId { get; private set; }
        public string DestinationVolumeName { get; private set; }

        internal override void FromXml(XmlReader reader)
        {
            ActivityXml.ReadAttributes(reader, "enschange", (name, value) =>
            {
                switch (name)
                {
                    case "uuid": EntryUuid = XmlConvert.ToGuid(value); break;
                    case "id": EntryId = XmlConvert.ToInt32(value); break;
                    case "parentid": ParentId = XmlConvert.ToInt32(value); break;
                    case "path": EntryPath = ProtocolUtil.ToUserPath(value); break;
                    case "srcvolid": SourceVolumeId = XmlConvert.ToInt32(value); break;
                    case "srcvol": SourceVolumeName = value; break;
                    case "destvolid": DestinationVolumeId = XmlConvert.ToInt32(value); break;
                    case "destvol": DestinationVolumeName = value; break;
                }
            });
        }

        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);
            // There is no Data branch here. A notification without MigrateEntry leaves everything
            // except the base fields at defaults.
            if (notification.ActivityMessage != null && notification.ActivityMessage.MigrateEntry != null)
            {
                MigrateEntryActivityMessage msg = notification.ActivityMessage.MigrateEntry;
                if (msg.Uuid != null && !msg.Uuid.IsEmpty)
                    EntryUuid = GByteStringToGuid(msg.Uuid);
                EntryId = msg.EntryId;
                ParentId = msg.ParentId;
                if (msg.Path != null)
                    EntryPath = ProtocolUtil.ToUserPath(msg.Path);
                SourceVolumeId = msg.SrcVolumeId;
                // Volume names are copied as-is and may be null. The ids are copied even when the
                // names are absent.
                SourceVolumeName = msg.SrcVolumeName;
                DestinationVolumeId = msg.DestVolumeId;
                DestinationVolumeName = msg.DestVolumeName;
            }
        }
    }

    /// <summary>Something was written to a document: the base of the page and electronic document write records.</summary>
    [Serializable]
    public abstract class WriteEntryActivity : ActivityRecord
    {
        public Guid EntryUuid { get; private set; }
        public int EntryId { get; private set; }
        public int ParentId { get; private set; }
        public string EntryPath { get; private set; }
        public long PageId { get; private set; }
        public int PageNumber { get; private set; }
        public PagePart PagePart { get; private set; }
        public long RangeStart { get; private set; }
        public long RangeEnd { get; private set; }
        public int DestinationPageNumber { get; private set; }
        public string StreamName { get; private set; }

        /// <summary>
        /// The internal constructor means that only types in this assembly can derive from this
        /// class. The write-record subclasses add no members and differ only by type.
        /// </summary>
        internal WriteEntryActivity()
        {
        }

        internal override void FromXml(XmlReader reader)
        {
            ActivityXml.ReadAttributes(reader, "enschange", (name, value) =>
            {
                switch (name)
                {
                    case "uuid": EntryUuid = XmlConvert.ToGuid(value); break;
                    case "id": EntryId = XmlConvert.ToInt32(value); break;
                    case "parentid": ParentId = XmlConvert.ToInt32(value); break;
                    case "path": EntryPath = ProtocolUtil.ToUserPath(value); break;
                    // Page ids are 64-bit, so they are parsed with ToInt64. ToInt32 would overflow
                    // on large ids.
                    case "pageid": PageId = XmlConvert.ToInt64(value); break;
                    case "pagenum": PageNumber = XmlConvert.ToInt32(value); break;
                    case "pagepart": PagePart = (PagePart)XmlConvert.ToInt32(value); break;
                    // No ordering between RangeStart and RangeEnd is enforced. Either may be
                    // missing and stay 0.
                    case "rangestart": RangeStart = XmlConvert.ToInt64(value); break;
                    case "rangeend": RangeEnd = XmlConvert.ToInt64(value); break;
                    case "destpage": DestinationPageNumber = XmlConvert.ToInt32(value); break;
                    case "stream": StreamName = value; break;
                }
            });
        }

        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);
            // As with migration, only the message form is read. Data is never consulted for write
            // records.
            if (notification.ActivityMessage != null && notification.ActivityMessage.WriteEntry != null)
            {
                WriteEntryActivityMessage msg = notification.ActivityMessage.WriteEntry;
                if (msg.Uuid != null && !msg.Uuid.IsEmpty)
                    EntryUuid = GByteStringToGuid(msg.Uuid);
                EntryId = msg.EntryId;
                ParentId = msg.ParentId;
                if (msg.Path != null)
                    EntryPath = ProtocolUtil.ToUserPath(msg.Path);
                PageId = msg.PageId;
                PageNumber = msg.PageNumber;
                // The page part arrives as an integer and is cast unchecked, the same as the XML
                // path.
                PagePart = (PagePart)msg.PagePart;
                RangeStart = msg.RangeStart;
                RangeEnd = msg.RangeEnd;
                DestinationPageNumber = msg.DestPageNumber;
                StreamName = msg.StreamName;
            }
        }
    }

    /// <summary>A page part was written.</summary>
    [Serializable]
    public sealed class WritePageActivity : WriteEntryActivity
    {
    }

    /// <summary>A page was moved within its document.</summary>
    [Serializable]
    public sealed class MovePageActivity : WriteEntryActivity
    {
    }

    /// <summary>The electronic document was written.</summary>
    [Serializable]
    public sealed class WriteEdocActivity : WriteEntryActivity
    {
    }

    /// <summary>An alternate electronic document was written.</summary>
    [Serializable]
    public sealed class WriteAltEdocActivity : WriteEntryActivity
    {
    }

    /// <summary>An annotation was changed.</summary>
    [Serializable]
    public sealed class ModifyAnnotationActivity : AnnotationActivity
    {
    }

    /// <summary>An annotation was moved to another page.</summary>
    [Serializable]
    public sealed class MoveAnnotationActivity : AnnotationActivity
    {
    }
}
