using System;
using System.IO;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common
{
    /// <summary>
    /// Identifies a file hosted on some node of the cluster; it keeps the file's extension so the
    /// copies made on other nodes get the same one.
    /// </summary>
    [DataContract]
    public struct HostedFileId : IEquatable<HostedFileId>, IInvalidState
    {
        public HostedFileId(Guid id, string fileExtension)
            : this()
        {
            this.Id = id;
            this.FileExtension = fileExtension;
        }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string FileExtension { get; set; }

        [IgnoreDataMember]
        public bool IsInvalid
        {
            // default(HostedFileId) has an empty Guid and therefore counts as invalid.
            get { return this.Id == Guid.Empty; }
        }

        public static HostedFileId CreateUniqueHostedFileID(string filePath)
        {
            // Path.GetExtension keeps the leading dot. "scan.tif" gives ".tif", and a name without
            // an extension gives "".
            return new HostedFileId(Guid.NewGuid(), Path.GetExtension(filePath));
        }

        public static bool operator ==(HostedFileId left, HostedFileId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(HostedFileId left, HostedFileId right)
        {
            return !left.Equals(right);
        }

        public bool Equals(HostedFileId other)
        {
            // Equality and hash use only Id, so two ids with the same Guid but different
            // extensions are equal.
            return this.Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            return obj is HostedFileId && this.Equals((HostedFileId)obj);
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        public override string ToString()
        {
            // The Guid followed by the extension, such as "<guid>.tif", gives each copy a name
            // with the original extension.
            return this.Id.ToString() + this.FileExtension;
        }
    }

    /// <summary>
    /// Identifies one pull or push transfer of a hosted file.
    /// </summary>
    [DataContract]
    public struct FileTransferId : IEquatable<FileTransferId>, IInvalidState
    {
        public FileTransferId(HostedFileId hostedFileId, Guid transferId)
            : this()
        {
            this.HostedFileId = hostedFileId;
            this.TransferId = transferId;
        }

        [DataMember]
        public HostedFileId HostedFileId { get; set; }

        [DataMember]
        public Guid TransferId { get; set; }

        [IgnoreDataMember]
        public bool IsInvalid
        {
            // The transfer is invalid when either its own Guid or the file's id is empty.
            get { return this.TransferId == Guid.Empty || this.HostedFileId.IsInvalid; }
        }

        public static FileTransferId CreateUnique(HostedFileId hostedFileId)
        {
            return new FileTransferId(hostedFileId, Guid.NewGuid());
        }

        public bool Equals(FileTransferId other)
        {
            // Both parts must match. Hashing only TransferId is consistent with this, since equal
            // values share a TransferId.
            return this.TransferId == other.TransferId && this.HostedFileId.Equals(other.HostedFileId);
        }

        public override bool Equals(object obj)
        {
            return obj is FileTransferId && this.Equals((FileTransferId)obj);
        }

        public override int GetHashCode()
        {
            return this.TransferId.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0} of {1}", this.TransferId, this.HostedFileId);
        }
    }
}
