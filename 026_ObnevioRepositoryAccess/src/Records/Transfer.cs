using System;
using System.Globalization;
using System.Xml;

namespace Obnevio.RepositoryAccess.Records
{
    /// <summary>
    /// This structure represents the date, transfer ID, and transfer number used in an entry's disposition information.
    /// </summary>
    [Serializable]
    public class TransferDate
    {
        /// <summary>
        /// -1 means no transfer number is set yet, since valid numbers start at 0.
        /// </summary>
        private int transferNum = -1;
        /// <summary>
        /// MinValue means no date is set.
        /// </summary>
        private DateTime dt = DateTime.MinValue;
        private DateTime eligDate = DateTime.MinValue;
        private int transferId;
        private Boolean transferred;

        /// <summary>
        /// Gets a value uniquely identifying the transfer in the repository.
        /// </summary>
        public int TransferId
        {
            get
            {
                return transferId;
            }
            internal set
            {
                transferId = value;
            }
        }

        /// <summary>
        /// Gets the entry's transfer number for the above transfer date.  This tells which of the schedule's transfers the date applies to.  The first transfer will be number 0,
        /// the second will be number 1, etc.
        /// </summary>
        public int TransferNumber
        {
            get
            {
                return transferNum;
            }
            internal set
            {
                transferNum = value;
            }
        }

        /// <summary>
        /// Gets the entry's transfer date, as a least-precision <see cref="System.DateTime" />.
        /// </summary>
        public DateTime Date
        {
            get
            {
                return dt;
            }
            internal set
            {
                dt = value;
            }
        }

        /// <summary>
        /// Gets the entry's transfer eligibility date, as a least-precision <see cref="System.DateTime" />.
        /// </summary>
        public DateTime EligibleDate
        {
            get
            {
                return eligDate;
            }
            internal set
            {
                eligDate = value;
            }
        }

        /// <summary>
        /// Gets a value indicating if the transfer has occurred.
        /// </summary>
        /// <value>True if the transfer has occurred, and false if the transfer has not occurred.</value>
        public Boolean Transferred
        {
            get
            {
                return transferred;
            }
            internal set
            {
                transferred = value;
            }
        }
    }

    /// <summary>
    /// This class provides information about a transfer in a disposition schedule.
    /// </summary>
    [Serializable]
    public sealed class TransferInfo : ITransferInfo
    {
        private int locationId;
        private int retentionMonths;
        private RetentionInstructions instructions;
        private String descrip;

        /// <summary>
        /// Kept as the interface type. The public Schedule getter casts it back, so it holds a
        /// DispositionScheduleInfo when set through the constructor.
        /// </summary>
        private IDispositionScheduleInfo schedule;

        private ITransferInfo Interface
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Gets a value that uniquely identifies the transfer within the Obnevio repository.
        /// </summary>
        public int Id { get; internal set; }

        /// <summary>
        /// Gets the schedule that uses this transfer to define a stage in its record series lifecycle.
        /// </summary>
        public DispositionScheduleInfo Schedule
        {
            get
            {
                return (DispositionScheduleInfo)schedule;
            }
            internal set
            {
                schedule = value;
            }
        }
        IDispositionScheduleInfo ITransferInfo.Schedule
        {
            get
            {
                return schedule;
            }
        }

        /// <summary>
        /// See <see cref="Obnevio.RepositoryAccess.Records.ITransferInfo.Description" />.
        /// </summary>
        public String Description
        {
            get
            {
                return descrip;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value != descrip)
                {
                    descrip = value;
                    // Each change is reported to the owning schedule, which must be set; the
                    // object does not track its own changes.
                    Schedule.NoteModificationOfTransfer();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating the numerical position of this transfer in the schedule's list of transfers.  The first
        /// transfer is number 0.  The second is number 1, and so on.
        /// </summary>
        public int Index { get; internal set; }

        /// <summary>
        /// See <see cref="Obnevio.RepositoryAccess.Records.ITransferInfo.LocationId" />.
        /// </summary>
        public int LocationId
        {
            get
            {
                return locationId;
            }
            set
            {
                // The location must be 1 or more once set by a caller, although the default
                // constructor starts it at 0.
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (value != locationId)
                {
                    locationId = value;
                    Schedule.NoteModificationOfTransfer();
                }
            }
        }

        /// <summary>
        /// See <see cref="Obnevio.RepositoryAccess.Records.ITransferInfo.RetentionMonths" />.
        /// </summary>
        public int RetentionMonths
        {
            get
            {
                return retentionMonths;
            }
            set
            {
                // The range is 0 to 12000 months, which is 1000 years.
                if (value < 0 || value > 12000)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (value != retentionMonths)
                {
                    retentionMonths = value;
                    Schedule.NoteModificationOfTransfer();
                }
            }
        }

        /// <summary>
        /// See <see cref="Obnevio.RepositoryAccess.Records.ITransferInfo.Instructions" />.
        /// </summary>
        public RetentionInstructions Instructions
        {
            get
            {
                return instructions;
            }
            set
            {
                if (value != instructions)
                {
                    instructions = value;
                    Schedule.NoteModificationOfTransfer();
                }
            }
        }

        internal TransferInfo(DispositionScheduleInfo schedule, int locationId, int retentionMonths, RetentionInstructions instructions,
            String descrip)
        {
            this.Schedule = schedule;
            // Fields are assigned directly, bypassing setter checks, so construction does not mark
            // the schedule as modified.
            this.locationId = locationId;
            this.retentionMonths = retentionMonths;
            this.instructions = instructions;
            this.descrip = descrip;
        }

        internal TransferInfo(DispositionScheduleInfo schedule) : this(schedule, 0, 0, RetentionInstructions.RetainAll, "")
        {
        }

        internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Copy attributes
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "dispaction")
                {
                    instructions = DispositionSchedule.ToRetentionInstructions(reader.Value);
                }
                else if (reader.LocalName == "retention")
                {
                    retentionMonths = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "id")
                {
                    Id = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "locationid")
                {
                    locationId = XmlConvert.ToInt32(reader.Value);
                }
            }

            // An empty transfer element has no description child, so the current description is
            // kept.
            if (reader.MoveToElement())
            {
                if (reader.IsEmptyElement)
                {
                    return;
                }
            }

            // Scans until the closing transfer element, so the reader ends on that end tag for the
            // caller to move past.
            while (!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "transfer" &&
                    reader.NamespaceURI == WebDAV.CRNamespace)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "descrip" &&
                    reader.NamespaceURI == WebDAV.CRNamespace)
                {
                    // ReadString leaves the reader on the descrip end tag, and the Read below
                    // moves past it.
                    descrip = reader.ReadString();
                }
                reader.Read();
            }
        }

        internal void ToXml(XmlWriter writer)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            writer.WriteStartElement("transfer", WebDAV.CRNamespace);
            // Id is sent as it stands; a transfer not yet stored on the server sends its default
            // of 0.
            writer.WriteAttributeString("id", Id.ToString(null, CultureInfo.InvariantCulture));
            writer.WriteAttributeString("locationid", locationId.ToString(null, CultureInfo.InvariantCulture));
            writer.WriteAttributeString("retention", retentionMonths.ToString(null, CultureInfo.InvariantCulture));
            writer.WriteAttributeString("dispaction", DispositionSchedule.ToString(instructions));
            writer.WriteElementString("descrip", WebDAV.CRNamespace, descrip);
            writer.WriteEndElement(); // transfer
        }
    }

}
