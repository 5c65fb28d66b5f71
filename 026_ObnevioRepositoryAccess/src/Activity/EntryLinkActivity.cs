using System;
using System.Xml;

namespace Obnevio.RepositoryAccess.Activity
{
    /// <summary>
    /// Represents the entry link activity
    /// </summary>
    [Serializable]
    public sealed class EntryLinkActivity : ActivityRecord
    {
        /// <summary>
        /// Gets the plain link type id.
        /// </summary>
        public int LinkTypeId { get; private set; }

        /// <summary>
        /// Gets the notes to the link.
        /// </summary>
        public string LinkNotes { get; private set; }

        /// <summary>
        /// Gets the link target entry type.
        /// </summary>
        public EntryType TargetEntryType { get; private set; }

        /// <summary>
        /// Gets the link target entry uuid.
        /// </summary>
        public Guid TargetUuid { get; private set; }

        /// <summary>
        /// Gets the link target entry id.
        /// </summary>
        public int TargetId { get; private set; }

        /// <summary>
        /// Gets the link target entry parent id.
        /// </summary>
        public int TargetParentId { get; private set; }

        /// <summary>
        /// Gets the link target entry path.
        /// </summary>
        public string TargetPath { get; private set; }

        /// <summary>
        /// Gets the link source entry type.
        /// </summary>
        public EntryType SourceEntryType { get; private set; }

        /// <summary>
        /// Gets the link source entry uuid.
        /// </summary>
        public Guid SourceUuid { get; private set; }

        /// <summary>
        /// Gets the source entry id.
        /// </summary>
        public int SourceId { get; private set; }

        /// <summary>
        /// Gets the source entry parent id.
        /// </summary>
        public int SourceParentId { get; private set; }

        /// <summary>
        /// Gets the source entry path.
        /// </summary>
        public string SourcePath { get; private set; }

        internal override void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Any other element or namespace returns with every property left as it was, so the
            // caller gets an activity with default values rather than an error.
            if (reader.LocalName != "entrylink" || reader.NamespaceURI != "http://obnevio.com/namespaces/cr/")
            {
                return;
            }

            // Attributes are matched by local name only and unknown ones are skipped. A malformed
            // id or uuid makes XmlConvert throw. The XML record carries no parent ids or entry
            // types, so those keep their defaults.
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    if (reader.LocalName == "srcuuid")
                    {
                        SourceUuid = XmlConvert.ToGuid(reader.Value);
                    }
                    else if (reader.LocalName == "srcid")
                    {
                        SourceId = XmlConvert.ToInt32(reader.Value);
                    }
                    else if (reader.LocalName == "srcpath")
                    {
                        SourcePath = ProtocolUtil.ToUserPath(reader.Value);
                    }
                    else if (reader.LocalName == "tgtuuid")
                    {
                        TargetUuid = XmlConvert.ToGuid(reader.Value);
                    }
                    else if (reader.LocalName == "tgtid")
                    {
                        TargetId = XmlConvert.ToInt32(reader.Value);
                    }
                    else if (reader.LocalName == "tgtpath")
                    {
                        TargetPath = ProtocolUtil.ToUserPath(reader.Value);
                    }
                    else if (reader.LocalName == "linktypeid")
                    {
                        LinkTypeId = XmlConvert.ToInt32(reader.Value);
                    }
                } while (reader.MoveToNextAttribute());

                // Notes are never read from XML. They become empty only when the element has
                // attributes, and stay null otherwise.
                LinkNotes = "";
            }
        }

        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);

            // Without a link-entry message only the fields set by the base class are filled.
            if (notification.ActivityMessage != null && notification.ActivityMessage.LinkEntry != null)
            {
                LinkEntryActivityMessage msg = notification.ActivityMessage.LinkEntry;

                LinkTypeId = msg.LinkTypeId;

                // A null path keeps the existing value instead of being converted.
                if (msg.SourcePath != null)
                {
                    SourcePath = ProtocolUtil.ToUserPath(msg.SourcePath);
                }
                SourceId = msg.SourceEntryId;
                SourceParentId = msg.SourceParentId;
                // A null or empty uuid leaves the current value, Guid.Empty on a new instance,
                // rather than converting zero bytes.
                if (msg.SourceUuid != null && !msg.SourceUuid.IsEmpty)
                {
                    SourceUuid = ActivityRecord.GByteStringToGuid(msg.SourceUuid);
                }

                // The cast is unchecked, so an unknown numeric type is kept as that number.
                SourceEntryType = (EntryType)msg.SourceEtype;

                if (msg.TargetPath != null)
                {
                    TargetPath = ProtocolUtil.ToUserPath(msg.TargetPath);
                }
                TargetId = msg.TargetEntryId;
                TargetParentId = msg.TargetParentId;
                if (msg.TargetUuid != null && !msg.TargetUuid.IsEmpty)
                {
                    TargetUuid = ActivityRecord.GByteStringToGuid(msg.TargetUuid);
                }

                TargetEntryType = (EntryType)msg.TargetEtype;

                // Null notes become empty so readers never see null from this path.
                LinkNotes = msg.LinkNotes ?? "";
            }
        }
    }
}
