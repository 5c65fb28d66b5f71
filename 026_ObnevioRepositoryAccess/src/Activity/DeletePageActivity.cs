using Google.Protobuf;
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess.Activity
{
	/// <summary>   
	/// Represents a delete-page notification.
	/// </summary>
	/// <remarks><para>This activity is considered a "<see cref="NotificationActivities.Modify"/> activity", as it is controlled by the Business Process Option "Notify when documents are modified" or equivalent settings in the repository subscription creation methods.</para>
	/// <para>Delete-page activities are generated when the Business Process Option "Notify when pages are deleted" is selected.</para>
	/// <para>The optional activity data for delete-page activities contains the path (type: <see langword="string"/>), UUID (type: UUID) and ID (type: <see langword="int"/>) of the entry whose pages are deleted,
	/// the parent ID (type: <see langword="int"/>) of the entry whose pages are deleted, and the starting page number (type: <see langword="int"/>) and ending page
	/// number (type: <see langword="int"/>) of the pages deleted.</para></remarks>
	[Serializable()]
    public sealed class DeletePageActivity : ActivityRecord
    {
        /// <summary>
        /// Retrieves the path of the entry whose page(s) is deleted.
        /// </summary>
        public string EntryPath { get; private set; }

        /// <summary>
        /// Retrieves the ID of the entry whose page(s) is deleted.
        /// </summary>
        public int EntryId { get; private set; }

        /// <summary>
        /// Retrieves the UUID of the entry whose page(s) is deleted.
        /// </summary>
        public Guid EntryUuid { get; private set; }

        /// <summary>
        /// Retrieves the parent ID of the entry whose page(s) is deleted.
        /// </summary>
        public int ParentId { get; private set; }

        /// <summary>
        /// Retrieves the starting page number of the modified page range.
        /// </summary>
        public int StartPageNumber { get; private set; }

        /// <summary>
        /// Retrieves the ending page number of the modified page range.
        /// </summary>
        public int EndPageNumber { get; private set; }

        /// <summary>
        /// Reads an "enschange" element in the basic namespace; ParentId has no attribute here and
        /// stays 0 on this path.
        /// </summary>
        internal override void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (reader.LocalName != "enschange" || reader.NamespaceURI != ActivityRecord.BasicNs)
                return;

            if (!reader.MoveToFirstAttribute())
                return;

            do
            {
                if (reader.LocalName == "uuid")
                    EntryUuid = XmlConvert.ToGuid(reader.Value);
                else if (reader.LocalName == "path")
                    EntryPath = ProtocolUtil.ToUserPath(reader.Value);
                else if (reader.LocalName == "tocid")
                    EntryId = XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "startpage")
                    StartPageNumber = XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "endpage")
                    EndPageNumber = XmlConvert.ToInt32(reader.Value);
            } while (reader.MoveToNextAttribute());
        }

        /// <summary>
        /// Only the WriteEntry activity message is read; a notification without it leaves all page
        /// properties at their defaults.
        /// </summary>
        internal override void ParseFromNotification(Notification notification)
        {
            base.ParseFromNotification(notification);

            if (notification.ActivityMessage != null && notification.ActivityMessage.WriteEntry != null)
            {
                WriteEntryActivityMessage am = notification.ActivityMessage.WriteEntry;
                if (am.Path != null)
                    EntryPath = ProtocolUtil.ToUserPath(am.Path);
                // An empty UUID byte string leaves EntryUuid unchanged.
                if (am.Uuid != null && !am.Uuid.IsEmpty)
                    EntryUuid = GByteStringToGuid(am.Uuid);
                EntryId = am.EntryId;
                ParentId = am.ParentId;
                // The start and end pages are copied without checking that start is not after end.
                StartPageNumber = am.RangeStart;
                EndPageNumber = am.RangeEnd;
            }
        }
    }
}
