/*
 * Holds the thirteen values of one link-entry activity record and converts them to and from the
 * protobuf binary wire format. The values live in private fields that start at 0, empty string or
 * empty bytes. The public properties write straight into those fields, and the string and bytes
 * setters refuse null. WriteTo and CalculateSize walk the fields in field-number order and skip
 * any field still at its default, so the two must change together. MergeFrom(CodedInputStream)
 * reverses WriteTo by switching on each tag, the static Parser fills a fresh instance through it,
 * and Equals, GetHashCode and Clone all cover the same thirteen fields.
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
    /// <summary>
    /// A link between a source entry and a target entry, each described by path, entry id, parent
    /// id, etype and uuid, plus a link type, notes and a link id; both sides use the same wire
    /// encodings field for field.
    /// </summary>
    public sealed class LinkEntryActivityMessage : pb::IMessage<LinkEntryActivityMessage>
    {
        /// <summary>
        /// Shared by all callers; its factory hands out a new empty message, which parsing then
        /// fills through MergeFrom(CodedInputStream), so a parse never reuses an existing instance.
        /// </summary>
        private static readonly pb::MessageParser<LinkEntryActivityMessage> _parser = new pb::MessageParser<LinkEntryActivityMessage>(() => new LinkEntryActivityMessage());
        /// <summary>
        /// Backing fields hold the proto3 defaults (0, "" and ByteString.Empty) until set; the
        /// non-null string and bytes defaults matter because GetHashCode, WriteTo and CalculateSize
        /// read .Length without a null check.
        /// </summary>
        private int linkTypeId_;
        private string sourcePath_ = "";
        private int sourceEntryId_;
        private int sourceParentId_;
        private int sourceEtype_;
        private pb::ByteString sourceUuid_ = pb::ByteString.Empty;
        private string targetPath_ = "";
        private int targetEntryId_;
        private int targetParentId_;
        private int targetEtype_;
        private pb::ByteString targetUuid_ = pb::ByteString.Empty;
        private string linkNotes_ = "";
        private int entryLinkId_;

        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<LinkEntryActivityMessage> Parser { get { return _parser; } }

        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor
        {
            // Index 11 is this message's position in the message list of the descriptor held by
            // ActivitiesReflection, so this lookup depends on the order of messages there.
            get { return ActivitiesReflection.Descriptor.MessageTypes[11]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LinkEntryActivityMessage()
        {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LinkEntryActivityMessage(LinkEntryActivityMessage other) : this()
        {
            // A field-by-field copy gives an independent clone here, since string and ByteString
            // values are immutable and can be shared between both instances.
            linkTypeId_ = other.linkTypeId_;
            sourcePath_ = other.sourcePath_;
            sourceEntryId_ = other.sourceEntryId_;
            sourceParentId_ = other.sourceParentId_;
            sourceEtype_ = other.sourceEtype_;
            sourceUuid_ = other.sourceUuid_;
            targetPath_ = other.targetPath_;
            targetEntryId_ = other.targetEntryId_;
            targetParentId_ = other.targetParentId_;
            targetEtype_ = other.targetEtype_;
            targetUuid_ = other.targetUuid_;
            linkNotes_ = other.linkNotes_;
            entryLinkId_ = other.entryLinkId_;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LinkEntryActivityMessage Clone()
        {
            // Goes through the copy constructor, so later setter calls on either instance leave
            // the other untouched.
            return new LinkEntryActivityMessage(this);
        }

        /// <summary>Field number for the "linkTypeId" field.</summary>
        public const int LinkTypeIdFieldNumber = 1;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int LinkTypeId
        {
            get { return linkTypeId_; }
            set
            {
                linkTypeId_ = value;
            }
        }

        /// <summary>Field number for the "sourcePath" field.</summary>
        public const int SourcePathFieldNumber = 2;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string SourcePath
        {
            get { return sourcePath_; }
            set
            {
                // CheckNotNull throws ArgumentNullException on null, which keeps sourcePath_
                // non-null; assign "" to clear the field, which WriteTo then leaves out.
                sourcePath_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "sourceEntryId" field.</summary>
        public const int SourceEntryIdFieldNumber = 3;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int SourceEntryId
        {
            get { return sourceEntryId_; }
            set
            {
                sourceEntryId_ = value;
            }
        }

        /// <summary>Field number for the "sourceParentId" field.</summary>
        public const int SourceParentIdFieldNumber = 4;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int SourceParentId
        {
            get { return sourceParentId_; }
            set
            {
                sourceParentId_ = value;
            }
        }

        /// <summary>Field number for the "sourceEtype" field.</summary>
        public const int SourceEtypeFieldNumber = 5;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int SourceEtype
        {
            get { return sourceEtype_; }
            set
            {
                sourceEtype_ = value;
            }
        }

        /// <summary>Field number for the "sourceUuid" field.</summary>
        public const int SourceUuidFieldNumber = 6;
        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pb::ByteString SourceUuid
        {
            get { return sourceUuid_; }
            set
            {
                // Same null guard as the string setters; ByteString.Empty is the cleared value,
                // and an empty uuid counts as unset in WriteTo, CalculateSize and MergeFrom.
                sourceUuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "targetPath" field.</summary>
        public const int TargetPathFieldNumber = 7;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string TargetPath
        {
            get { return targetPath_; }
            set
            {
                targetPath_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "targetEntryId" field.</summary>
        public const int TargetEntryIdFieldNumber = 8;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int TargetEntryId
        {
            get { return targetEntryId_; }
            set
            {
                targetEntryId_ = value;
            }
        }

        /// <summary>Field number for the "targetParentId" field.</summary>
        public const int TargetParentIdFieldNumber = 9;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int TargetParentId
        {
            get { return targetParentId_; }
            set
            {
                targetParentId_ = value;
            }
        }

        /// <summary>Field number for the "targetEtype" field.</summary>
        public const int TargetEtypeFieldNumber = 10;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int TargetEtype
        {
            get { return targetEtype_; }
            set
            {
                targetEtype_ = value;
            }
        }

        /// <summary>Field number for the "targetUuid" field.</summary>
        public const int TargetUuidFieldNumber = 11;
        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pb::ByteString TargetUuid
        {
            get { return targetUuid_; }
            set
            {
                targetUuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "linkNotes" field.</summary>
        public const int LinkNotesFieldNumber = 12;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string LinkNotes
        {
            get { return linkNotes_; }
            set
            {
                linkNotes_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "entryLinkId" field.</summary>
        public const int EntryLinkIdFieldNumber = 13;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int EntryLinkId
        {
            get { return entryLinkId_; }
            set
            {
                entryLinkId_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other)
        {
            // A null argument or one of another type becomes null through the as cast, and the
            // typed overload returns false for it.
            return Equals(other as LinkEntryActivityMessage);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(LinkEntryActivityMessage other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (LinkTypeId != other.LinkTypeId) return false;
            // String != is an ordinal, case-sensitive comparison, so paths that differ only in
            // letter case make the messages unequal.
            if (SourcePath != other.SourcePath) return false;
            if (SourceEntryId != other.SourceEntryId) return false;
            if (SourceParentId != other.SourceParentId) return false;
            if (SourceEtype != other.SourceEtype) return false;
            // ByteString overloads != to compare byte contents, so two separate instances holding
            // the same uuid bytes count as equal.
            if (SourceUuid != other.SourceUuid) return false;
            if (TargetPath != other.TargetPath) return false;
            if (TargetEntryId != other.TargetEntryId) return false;
            if (TargetParentId != other.TargetParentId) return false;
            if (TargetEtype != other.TargetEtype) return false;
            if (TargetUuid != other.TargetUuid) return false;
            if (LinkNotes != other.LinkNotes) return false;
            if (EntryLinkId != other.EntryLinkId) return false;
            return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode()
        {
            // Starts at 1 and XORs in the hash of each field that differs from its default, so a
            // message with every field unset hashes to 1; equal messages always hash alike because
            // Equals checks the same fields.
            int hash = 1;
            if (LinkTypeId != 0) hash ^= LinkTypeId.GetHashCode();
            if (SourcePath.Length != 0) hash ^= SourcePath.GetHashCode();
            if (SourceEntryId != 0) hash ^= SourceEntryId.GetHashCode();
            if (SourceParentId != 0) hash ^= SourceParentId.GetHashCode();
            if (SourceEtype != 0) hash ^= SourceEtype.GetHashCode();
            if (SourceUuid.Length != 0) hash ^= SourceUuid.GetHashCode();
            if (TargetPath.Length != 0) hash ^= TargetPath.GetHashCode();
            if (TargetEntryId != 0) hash ^= TargetEntryId.GetHashCode();
            if (TargetParentId != 0) hash ^= TargetParentId.GetHashCode();
            if (TargetEtype != 0) hash ^= TargetEtype.GetHashCode();
            if (TargetUuid.Length != 0) hash ^= TargetUuid.GetHashCode();
            if (LinkNotes.Length != 0) hash ^= LinkNotes.GetHashCode();
            if (EntryLinkId != 0) hash ^= EntryLinkId.GetHashCode();
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString()
        {
            // Renders the message as JSON text for logging and debugging rather than as wire
            // bytes.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output)
        {
            // Each field is written only when it differs from its default, in ascending
            // field-number order; a reader gets 0, "" or empty bytes for anything absent, which
            // looks the same as an explicit default.
            if (LinkTypeId != 0) {
                // Raw tags are (field number << 3) | wire type: 8 = (1 << 3) | 0 marks field 1 as
                // a varint.
                output.WriteRawTag(8);
                output.WriteInt32(LinkTypeId);
            }
            if (SourcePath.Length != 0) {
                // 18 = (2 << 3) | 2, which marks field 2 as length-delimited: a varint byte count
                // followed by the UTF-8 bytes.
                output.WriteRawTag(18);
                output.WriteString(SourcePath);
            }
            if (SourceEntryId != 0) {
                output.WriteRawTag(24);
                output.WriteInt32(SourceEntryId);
            }
            if (SourceParentId != 0) {
                output.WriteRawTag(32);
                output.WriteInt32(SourceParentId);
            }
            if (SourceEtype != 0) {
                // 40 = (5 << 3) | 0. Unlike the other ints, etype goes through WriteSInt32, whose
                // ZigZag step maps -1 to 1 and 1 to 2, so small negative values stay one byte.
                output.WriteRawTag(40);
                output.WriteSInt32(SourceEtype);
            }
            if (SourceUuid.Length != 0) {
                // 50 = (6 << 3) | 2; the uuid bytes are written as they are, behind their length
                // prefix, whatever their length.
                output.WriteRawTag(50);
                output.WriteBytes(SourceUuid);
            }
            if (TargetPath.Length != 0) {
                // 58 = (7 << 3) | 2, the target path, encoded the same way as the source path.
                output.WriteRawTag(58);
                output.WriteString(TargetPath);
            }
            if (TargetEntryId != 0) {
                output.WriteRawTag(64);
                output.WriteInt32(TargetEntryId);
            }
            if (TargetParentId != 0) {
                output.WriteRawTag(72);
                output.WriteInt32(TargetParentId);
            }
            if (TargetEtype != 0) {
                output.WriteRawTag(80);
                output.WriteSInt32(TargetEtype);
            }
            if (TargetUuid.Length != 0) {
                output.WriteRawTag(90);
                output.WriteBytes(TargetUuid);
            }
            if (LinkNotes.Length != 0) {
                output.WriteRawTag(98);
                output.WriteString(LinkNotes);
            }
            if (EntryLinkId != 0) {
                // 104 = (13 << 3) | 0. It still fits in one byte because it is below 128, which is
                // why CalculateSize can count every tag as 1.
                output.WriteRawTag(104);
                output.WriteInt32(EntryLinkId);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize()
        {
            // Must mirror WriteTo exactly, with the same fields, default checks and encoders;
            // otherwise the byte count used to size output would disagree with what is written.
            int size = 0;
            if (LinkTypeId != 0) {
                // Adds 1 byte for the tag plus the varint length. For example, LinkTypeId 300 adds
                // 1 + 2 = 3, while any negative int32 takes 10 varint bytes because it is
                // sign-extended to 64 bits.
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(LinkTypeId);
            }
            if (SourcePath.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(SourcePath);
            }
            if (SourceEntryId != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(SourceEntryId);
            }
            if (SourceParentId != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(SourceParentId);
            }
            if (SourceEtype != 0) {
                // Uses the ZigZag size to match WriteSInt32; -1 costs 1 + 1 = 2 bytes here, where
                // a plain int32 -1 would cost 11.
                size += 1 + pb::CodedOutputStream.ComputeSInt32Size(SourceEtype);
            }
            if (SourceUuid.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeBytesSize(SourceUuid);
            }
            if (TargetPath.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(TargetPath);
            }
            if (TargetEntryId != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(TargetEntryId);
            }
            if (TargetParentId != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(TargetParentId);
            }
            if (TargetEtype != 0) {
                size += 1 + pb::CodedOutputStream.ComputeSInt32Size(TargetEtype);
            }
            if (TargetUuid.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeBytesSize(TargetUuid);
            }
            if (LinkNotes.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(LinkNotes);
            }
            if (EntryLinkId != 0) {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(EntryLinkId);
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(LinkEntryActivityMessage other)
        {
            // A null source leaves this message unchanged instead of throwing.
            if (other == null) {
                return;
            }
            // Only non-default values overwrite, so a merge cannot reset a field to 0; merging a
            // message with LinkTypeId 0 into one with LinkTypeId 4 keeps 4.
            if (other.LinkTypeId != 0) {
                LinkTypeId = other.LinkTypeId;
            }
            // For strings and bytes, non-default means non-empty, so an empty SourcePath in other
            // never blanks this one.
            if (other.SourcePath.Length != 0) {
                SourcePath = other.SourcePath;
            }
            if (other.SourceEntryId != 0) {
                SourceEntryId = other.SourceEntryId;
            }
            if (other.SourceParentId != 0) {
                SourceParentId = other.SourceParentId;
            }
            if (other.SourceEtype != 0) {
                SourceEtype = other.SourceEtype;
            }
            if (other.SourceUuid.Length != 0) {
                SourceUuid = other.SourceUuid;
            }
            if (other.TargetPath.Length != 0) {
                TargetPath = other.TargetPath;
            }
            if (other.TargetEntryId != 0) {
                TargetEntryId = other.TargetEntryId;
            }
            if (other.TargetParentId != 0) {
                TargetParentId = other.TargetParentId;
            }
            if (other.TargetEtype != 0) {
                TargetEtype = other.TargetEtype;
            }
            if (other.TargetUuid.Length != 0) {
                TargetUuid = other.TargetUuid;
            }
            if (other.LinkNotes.Length != 0) {
                LinkNotes = other.LinkNotes;
            }
            if (other.EntryLinkId != 0) {
                EntryLinkId = other.EntryLinkId;
            }
        }

        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input)
        {
            uint tag;
            // ReadTag returns 0 at the end of the input, which ends the loop; if a field number
            // appears more than once, the last value read wins because each case simply assigns.
            while ((tag = input.ReadTag()) != 0) {
                switch(tag) {
                    default:
                        // Tags not listed are skipped and not kept, so re-serializing drops them.
                        // This includes a known field number sent with another wire type, such as
                        // field 1 arriving with tag 10 instead of 8.
                        input.SkipLastField();
                        break;
                    case 8:
                        LinkTypeId = input.ReadInt32();
                        break;
                    case 18:
                        SourcePath = input.ReadString();
                        break;
                    case 24:
                        SourceEntryId = input.ReadInt32();
                        break;
                    case 32:
                        SourceParentId = input.ReadInt32();
                        break;
                    case 40:
                        // Must use ReadSInt32 to undo the ZigZag step; ReadInt32 would turn a
                        // written -1 into 1.
                        SourceEtype = input.ReadSInt32();
                        break;
                    case 50:
                        // Assigns through the property, so the CheckNotNull guard also runs on the
                        // parsed value.
                        SourceUuid = input.ReadBytes();
                        break;
                    case 58:
                        TargetPath = input.ReadString();
                        break;
                    case 64:
                        TargetEntryId = input.ReadInt32();
                        break;
                    case 72:
                        TargetParentId = input.ReadInt32();
                        break;
                    case 80:
                        TargetEtype = input.ReadSInt32();
                        break;
                    case 90:
                        TargetUuid = input.ReadBytes();
                        break;
                    case 98:
                        LinkNotes = input.ReadString();
                        break;
                    // 104 pairs with WriteRawTag(104) in WriteTo; changing one without the other
                    // would send field 13 to the default branch.
                    case 104:
                        EntryLinkId = input.ReadInt32();
                        break;
                }
            }
        }
    }
    #endregion
}
#endregion Designer generated code
