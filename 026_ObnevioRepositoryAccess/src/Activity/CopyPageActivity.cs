using System;
using System.Xml;
using Obnevio.Util;

namespace Obnevio.RepositoryAccess.Activity
{
    /// <summary>
    /// An activity record that represents copying a page in a Obnevio repository.
    /// </summary>
    [Serializable]
    public sealed class CopyPageActivity : ActivityRecord
    {
        /// <summary>
        /// UUID of the source volume or folder.
        /// </summary>
        public Guid SourceEntryUuid { get; private set; }

        /// <summary>
        /// Path of the source volume or folder.
        /// </summary>
        public string SourceEntryPath { get; private set; }

        /// <summary>
        /// ID of the source volume or folder.
        /// </summary>
        public int SourceEntryId { get; private set; }

        /// <summary>
        /// Path of the destination volume or folder.
        /// </summary>
        public string DestinationEntryPath { get; private set; }

        /// <summary>
        /// UUID of the destination volume or folder.
        /// </summary>
        public Guid DestinationEntryUuid { get; private set; }

        /// <summary>
        /// ID of the destination volume or folder.
        /// </summary>
        public int DestinationEntryId { get; private set; }

        /// <summary>
        /// ID of the parent folder of the destination volume or folder.
        /// </summary>
        public int DestinationEntryParentId { get; private set; }

        /// <summary>
        /// 1-based page number of the first page copied from the source page range.
        /// </summary>
        public int StartPageNumber { get; private set; }

        /// <summary>
        /// 1-based page number of the last page copied from the source page range.
        /// </summary>
        public int EndPageNumber { get; private set; }

        /// <summary>
        /// 1-based page number of the first page at the destination. The pages copied from the source are inserted after this number.
        /// </summary>
        public int DestPageNumber
        {
            // Alias that reads DestinationPageNumber. It has no value of its own, so both
            // properties always report the same number.
            get { return DestinationPageNumber; }
        }

        /// <summary>
        /// 1-based page number of the first page at the destination. The pages copied from the source are inserted after this number.
        /// </summary>
        public int DestinationPageNumber { get; private set; }

        /// <summary>
        /// Reads only the attributes of the current element. The reader is left on the last
        /// attribute, not back on the element, and no child content is consumed.
        /// </summary>
        internal override void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Any other element is ignored. Every property then keeps its default: empty UUIDs,
            // zero IDs and page numbers, and null paths.
            if (reader.LocalName != "enschange" || reader.NamespaceURI != "http://obnevio.com/namespaces/cr/")
                return;

            // No attribute maps to DestinationEntryParentId, so it stays 0 when the record comes
            // from XML.
            if (reader.MoveToFirstAttribute())
            {
                // Unrecognised attributes are skipped. A malformed UUID or integer makes
                // XmlConvert throw FormatException, and an integer outside Int32 range throws
                // OverflowException. Properties read before the failing attribute stay set.
                do
                {
                    if (reader.LocalName == "srcuuid") // src entry UUID
                    {
                        SourceEntryUuid = XmlConvert.ToGuid(reader.Value);
                    }
                    else if (reader.LocalName == "srcid") // src entry ID
                    {
                        SourceEntryId = XmlConvert.ToInt32(reader.Value);
                    }
                    else if (reader.LocalName == "srcpath") // src entry path
                    {
                        SourceEntryPath = ProtocolUtil.ToUserPath(reader.Value);
                    }
                    else if (reader.LocalName == "destuuid") // dest entry UUID
                    {
                        DestinationEntryUuid = XmlConvert.ToGuid(reader.Value);
                    }
                    else if (reader.LocalName == "destid") // dest entry ID
                    {
                        DestinationEntryId = XmlConvert.ToInt32(reader.Value);
                    }
                    else if (reader.LocalName == "destpath") // dest entry path
                    {
                        DestinationEntryPath = ProtocolUtil.ToUserPath(reader.Value);
                    }
                    else if (reader.LocalName == "startpage") // start page number
                    {
                        StartPageNumber = XmlConvert.ToInt32(reader.Value);
                    }
                    else if (reader.LocalName == "endpage") // end page number
                    {
                        EndPageNumber = XmlConvert.ToInt32(reader.Value);
                    }
                    else if (reader.LocalName == "destpage") // dest page number
                    {
                        DestinationPageNumber = XmlConvert.ToInt32(reader.Value);
                    }
                } while (reader.MoveToNextAttribute());
            }
        }

        internal override void ParseFromNotification(Notification notification)
        {
            // The base fields are filled first, so they are set even when the message has no
            // write-entry payload and everything below is skipped.
            base.ParseFromNotification(notification);
            // this should be a protobuf activity message
            if (notification.ActivityMessage != null
                && notification.ActivityMessage.WriteEntry != null)
            {
                WriteEntryActivityMessage writeEntryActivityMessage = notification.ActivityMessage.WriteEntry;
                // SrcUUID
                if (writeEntryActivityMessage.SourceUuid != null
                    && !writeEntryActivityMessage.SourceUuid.IsEmpty)
                {
                    // An empty byte string is skipped, leaving the UUID at its previous value. The
                    // same rule applies to the destination UUID.
                    SourceEntryUuid = GByteStringToGuid(writeEntryActivityMessage.SourceUuid);
                }
                // SrcPath
                if (writeEntryActivityMessage.SourcePath != null)
                {
                    // Paths are only overwritten when present, and both go through ToUserPath as
                    // in the XML form.
                    SourceEntryPath = ProtocolUtil.ToUserPath(writeEntryActivityMessage.SourcePath);
                }
                // SrcId
                SourceEntryId = writeEntryActivityMessage.SourceEntryId;
                // DestPath
                if (writeEntryActivityMessage.Path != null)
                {
                    DestinationEntryPath = ProtocolUtil.ToUserPath(writeEntryActivityMessage.Path);
                }
                if (writeEntryActivityMessage.Uuid != null
                    && !writeEntryActivityMessage.Uuid.IsEmpty)
                {
                    DestinationEntryUuid = GByteStringToGuid(writeEntryActivityMessage.Uuid);
                }
                // DestEntryId
                DestinationEntryId = writeEntryActivityMessage.EntryId;
                // Numeric fields are copied without any check. An unset protobuf int32 reads as 0,
                // so a missing ID or page range becomes 0 and replaces any earlier value.
                DestinationEntryParentId = writeEntryActivityMessage.ParentId;
                StartPageNumber = writeEntryActivityMessage.RangeStart;
                EndPageNumber = writeEntryActivityMessage.RangeEnd;
                DestinationPageNumber = writeEntryActivityMessage.DestPageNumber;
            }
        }
    }
}
