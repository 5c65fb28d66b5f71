/*
 * Carries one versioning activity record of seven values (path, entry id, parent id, etype, uuid,
 * version and versioning action) and converts it to and from the protobuf binary wire format. The
 * properties store straight into private fields that start at their defaults, and the string and
 * bytes setters refuse null. WriteTo and CalculateSize both skip default-valued fields and must
 * stay in step. MergeFrom(CodedInputStream) reads tags back in any order, and the static Parser
 * fills a fresh instance through it. Equals, GetHashCode and Clone all cover the same seven
 * fields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obnevio.RepositoryAccess.Activity
{
    #region Messages
    public sealed class VersioningActivityMessage : pb::IMessage<VersioningActivityMessage>
    {
        /// <summary>
        /// The factory returns an empty message that parsing then fills, so parse calls never share
        /// an instance.
        /// </summary>
        private static readonly pb::MessageParser<VersioningActivityMessage> _parser = new pb::MessageParser<VersioningActivityMessage>(() => new VersioningActivityMessage());
        /// <summary>
        /// Defaults are "" and ByteString.Empty rather than null, so the Length checks in the other
        /// methods need no null guard.
        /// </summary>
        private string path_ = "";
        private int entryId_;
        private int parentId_;
        private int etype_;
        private pb::ByteString uuid_ = pb::ByteString.Empty;
        private int version_;
        private int versioningAction_;

        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<VersioningActivityMessage> Parser { get { return _parser; } }

        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor
        {
            // Index 10 locates this message in the message list of the ActivitiesReflection
            // descriptor and depends on the order there.
            get { return ActivitiesReflection.Descriptor.MessageTypes[10]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public VersioningActivityMessage()
        {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public VersioningActivityMessage(VersioningActivityMessage other) : this()
        {
            path_ = other.path_;
            entryId_ = other.entryId_;
            parentId_ = other.parentId_;
            etype_ = other.etype_;
            // Sharing the ByteString reference still gives an independent clone, since a
            // ByteString's content cannot change.
            uuid_ = other.uuid_;
            version_ = other.version_;
            versioningAction_ = other.versioningAction_;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public VersioningActivityMessage Clone()
        {
            return new VersioningActivityMessage(this);
        }

        /// <summary>Field number for the "path" field.</summary>
        public const int PathFieldNumber = 1;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string Path
        {
            get { return path_; }
            set
            {
                // Null throws ArgumentNullException, so path_ is never null; assign "" to clear
                // it, which WriteTo then leaves out.
                path_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "entryId" field.</summary>
        public const int EntryIdFieldNumber = 2;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int EntryId
        {
            get { return entryId_; }
            set
            {
                entryId_ = value;
            }
        }

        /// <summary>Field number for the "parentId" field.</summary>
        public const int ParentIdFieldNumber = 3;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int ParentId
        {
            get { return parentId_; }
            set
            {
                parentId_ = value;
            }
        }

        /// <summary>Field number for the "etype" field.</summary>
        public const int EtypeFieldNumber = 4;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int Etype
        {
            get { return etype_; }
            set
            {
                etype_ = value;
            }
        }

        /// <summary>Field number for the "uuid" field.</summary>
        public const int UuidFieldNumber = 5;
        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pb::ByteString Uuid
        {
            get { return uuid_; }
            set
            {
                // An empty uuid is the unset state; WriteTo, CalculateSize and MergeFrom skip it
                // by its zero Length.
                uuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "version" field.</summary>
        public const int VersionFieldNumber = 6;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int Version
        {
            get { return version_; }
            set
            {
                version_ = value;
            }
        }

        /// <summary>Field number for the "versioningAction" field.</summary>
        public const int VersioningActionFieldNumber = 7;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int VersioningAction
        {
            get { return versioningAction_; }
            set
            {
                versioningAction_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other)
        {
            // The as cast gives null for a different type, and the typed overload answers that
            // with false.
            return Equals(other as VersioningActivityMessage);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(VersioningActivityMessage other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (Path != other.Path) return false;
            if (EntryId != other.EntryId) return false;
            if (ParentId != other.ParentId) return false;
            if (Etype != other.Etype) return false;
            // Compares uuid contents, not references, through ByteString's overloaded operator.
            if (Uuid != other.Uuid) return false;
            if (Version != other.Version) return false;
            if (VersioningAction != other.VersioningAction) return false;
            return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode()
        {
            // XOR of the hashes of non-default fields, starting from 1. With only Version set to
            // 3, the hash is 1 ^ 3.GetHashCode() = 1 ^ 3 = 2.
            int hash = 1;
            if (Path.Length != 0) hash ^= Path.GetHashCode();
            if (EntryId != 0) hash ^= EntryId.GetHashCode();
            if (ParentId != 0) hash ^= ParentId.GetHashCode();
            if (Etype != 0) hash ^= Etype.GetHashCode();
            if (Uuid.Length != 0) hash ^= Uuid.GetHashCode();
            if (Version != 0) hash ^= Version.GetHashCode();
            if (VersioningAction != 0) hash ^= VersioningAction.GetHashCode();
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString()
        {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output)
        {
            if (Path.Length != 0) {
                // 10 = (1 << 3) | 2: path is field 1, length-delimited.
                output.WriteRawTag(10);
                output.WriteString(Path);
            }
            if (EntryId != 0) {
                output.WriteRawTag(16);
                output.WriteInt32(EntryId);
            }
            if (ParentId != 0) {
                output.WriteRawTag(24);
                output.WriteInt32(ParentId);
            }
            if (Etype != 0) {
                output.WriteRawTag(32);
                // 32 = (4 << 3) | 0; WriteSInt32 ZigZag-encodes etype, so -2 goes out as 3 in one
                // byte.
                output.WriteSInt32(Etype);
            }
            if (Uuid.Length != 0) {
                // 42 = (5 << 3) | 2; the uuid bytes follow their length prefix unchanged.
                output.WriteRawTag(42);
                output.WriteBytes(Uuid);
            }
            if (Version != 0) {
                output.WriteRawTag(48);
                output.WriteInt32(Version);
            }
            if (VersioningAction != 0) {
                // 56 = (7 << 3) | 0; versioning action is a plain int32, so a negative value takes
                // 10 varint bytes.
                output.WriteRawTag(56);
                output.WriteInt32(VersioningAction);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize()
        {
            int size = 0;
            if (Path.Length != 0) {
                // Counts 1 tag byte per field (every tag here is below 128) plus the encoded
                // value; for example, Path "abc" adds 1 + 1 + 3 = 5. Must match WriteTo field for
                // field.
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Path);
            }
            if (EntryId != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(EntryId);
            }
            if (ParentId != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(ParentId);
            }
            if (Etype != 0) {
                // Uses the ZigZag size to match WriteSInt32; for Etype 64 this is 2 bytes, one
                // more than ComputeInt32Size would give.
                size += 1 + pb::CodedOutputStream.ComputeSInt32Size(Etype);
            }
            if (Uuid.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeBytesSize(Uuid);
            }
            if (Version != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(Version);
            }
            if (VersioningAction != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(VersioningAction);
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(VersioningActivityMessage other)
        {
            // Merging null is a no-op.
            if (other == null) {
                return;
            }
            // Only non-default values copy over; a source with Version 0 leaves this message's
            // Version as it was, so a merge cannot clear fields.
            if (other.Path.Length != 0) {
                Path = other.Path;
            }
            if (other.EntryId != 0) {
                EntryId = other.EntryId;
            }
            if (other.ParentId != 0) {
                ParentId = other.ParentId;
            }
            if (other.Etype != 0) {
                Etype = other.Etype;
            }
            if (other.Uuid.Length != 0) {
                Uuid = other.Uuid;
            }
            if (other.Version != 0) {
                Version = other.Version;
            }
            if (other.VersioningAction != 0) {
                VersioningAction = other.VersioningAction;
            }
        }

        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input)
        {
            uint tag;
            // Loops until ReadTag returns 0 at the end of the input; when a field appears more
            // than once, the last value stays.
            while ((tag = input.ReadTag()) != 0) {
                switch(tag) {
                    // Unknown tags, and known fields with an unexpected wire type, are skipped and
                    // discarded rather than kept for re-serialization.
                    default:
                        input.SkipLastField();
                        break;
                    case 10:
                        Path = input.ReadString();
                        break;
                    case 16:
                        EntryId = input.ReadInt32();
                        break;
                    case 24:
                        ParentId = input.ReadInt32();
                        break;
                    case 32:
                        // ReadSInt32 undoes the ZigZag step that WriteSInt32 applied.
                        Etype = input.ReadSInt32();
                        break;
                    case 42:
                        // Goes through the Uuid setter, so the parsed bytes pass the same null
                        // guard.
                        Uuid = input.ReadBytes();
                        break;
                    case 48:
                        Version = input.ReadInt32();
                        break;
                    case 56:
                        // 56 must match the tag WriteTo uses for field 7; changing one needs the
                        // same change in the other and in CalculateSize.
                        VersioningAction = input.ReadInt32();
                        break;
                }
            }
        }
    }
    #endregion
}
#endregion Designer generated code
