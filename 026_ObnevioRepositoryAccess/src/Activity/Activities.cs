/*
 * Holds two protobuf records about repository entries and converts them to and from the protobuf
 * binary wire format. The first record describes an entry, its target, its destination and its
 * lock state; the second describes an entry moving from a source volume to a destination volume.
 * Bytes are decoded by a Parser, which makes a fresh instance and fills it by tag in
 * MergeFrom(CodedInputStream). Encoding goes the other way: CalculateSize and WriteTo walk the
 * fields in field-number order and skip any field at its default. Each Descriptor is looked up by
 * position in ActivitiesReflection.Descriptor, so that order and these indices must match.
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
    ///EntryNamespaceActivityMessage
    /// </summary>
    public sealed class EntryNamespaceActivityMessage : pb::IMessage<EntryNamespaceActivityMessage>
    {
        /// <summary>
        /// One shared parser per message type; its factory lambda supplies the empty instance that
        /// parsing then fills through MergeFrom(CodedInputStream).
        /// </summary>
        private static readonly pb::MessageParser<EntryNamespaceActivityMessage> _parser = new pb::MessageParser<EntryNamespaceActivityMessage>(() => new EntryNamespaceActivityMessage());
        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<EntryNamespaceActivityMessage> Parser { get { return _parser; } }

        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Index 0 binds this class to the first message type in the file descriptor; the
            // second class uses index 1, so reordering the messages there would give each class
            // the wrong schema.
            get { return global::Obnevio.RepositoryAccess.Activity.ActivitiesReflection.Descriptor.MessageTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            // Serves the non-generic IMessage interface by returning the same static descriptor,
            // so reflection-based code such as JsonFormatter sees identical metadata through
            // either route.
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public EntryNamespaceActivityMessage() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public EntryNamespaceActivityMessage(EntryNamespaceActivityMessage other) : this() {
          // Field-by-field copy used by Clone. The fields are ints, a bool, immutable strings and
          // immutable ByteStrings, so sharing the references still gives a copy whose later edits
          // do not touch the source.
          path_ = other.path_;
          entryId_ = other.entryId_;
          parentId_ = other.parentId_;
          etype_ = other.etype_;
          uuid_ = other.uuid_;
          targetId_ = other.targetId_;
          targetEtype_ = other.targetEtype_;
          targetUuid_ = other.targetUuid_;
          parentUuid_ = other.parentUuid_;
          isLocked_ = other.isLocked_;
          destPath_ = other.destPath_;
          destId_ = other.destId_;
          destUuid_ = other.destUuid_;
          destParentId_ = other.destParentId_;
          destParentUuid_ = other.destParentUuid_;
          lockToken_ = other.lockToken_;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public EntryNamespaceActivityMessage Clone() {
          return new EntryNamespaceActivityMessage(this);
        }

        /// <summary>Field number for the "path" field.</summary>
        public const int PathFieldNumber = 1;
        /// <summary>
        /// Starts as an empty string rather than null, which lets Equals, GetHashCode and WriteTo
        /// read Path.Length without a null check.
        /// </summary>
        private string path_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string Path {
          get { return path_; }
          set {
            // A null assignment throws ArgumentNullException, which keeps the "never null" rule
            // the serializer relies on; assign "" to clear the field.
            path_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "entry_id" field.</summary>
        public const int EntryIdFieldNumber = 2;
        /// <summary>
        /// Written as a plain varint, so a negative id costs ten bytes on the wire, while zero is
        /// not written at all.
        /// </summary>
        private int entryId_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int EntryId {
          get { return entryId_; }
          set {
            entryId_ = value;
          }
        }

        /// <summary>Field number for the "parent_id" field.</summary>
        public const int ParentIdFieldNumber = 3;
        private int parentId_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int ParentId {
          get { return parentId_; }
          set {
            parentId_ = value;
          }
        }

        /// <summary>Field number for the "etype" field.</summary>
        public const int EtypeFieldNumber = 4;
        /// <summary>
        /// Unlike the id fields, this one uses zigzag sint32 encoding, so small negative values
        /// stay short; both sides must agree on the sint32 type or values decode wrongly.
        /// </summary>
        private int etype_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int Etype {
          get { return etype_; }
          set {
            etype_ = value;
          }
        }

        /// <summary>Field number for the "uuid" field.</summary>
        public const int UuidFieldNumber = 5;
        /// <summary>
        /// ByteString.Empty is the unset state; a zero-length value and "never set" cannot be told
        /// apart after a round trip.
        /// </summary>
        private pb::ByteString uuid_ = pb::ByteString.Empty;
        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pb::ByteString Uuid {
          get { return uuid_; }
          set {
            uuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "target_id" field.</summary>
        public const int TargetIdFieldNumber = 6;
        /// <summary>
        /// Encoded like EntryId as a plain int32 varint under field 6.
        /// </summary>
        private int targetId_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int TargetId {
          get { return targetId_; }
          set {
            targetId_ = value;
          }
        }

        /// <summary>Field number for the "target_etype" field.</summary>
        public const int TargetEtypeFieldNumber = 7;
        /// <summary>
        /// Zigzag-encoded like Etype, under field 7.
        /// </summary>
        private int targetEtype_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int TargetEtype {
          get { return targetEtype_; }
          set {
            targetEtype_ = value;
          }
        }

        /// <summary>Field number for the "target_uuid" field.</summary>
        public const int TargetUuidFieldNumber = 8;
        private pb::ByteString targetUuid_ = pb::ByteString.Empty;
        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pb::ByteString TargetUuid {
          get { return targetUuid_; }
          set {
            targetUuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "parent_uuid" field.</summary>
        public const int ParentUuidFieldNumber = 9;
        private pb::ByteString parentUuid_ = pb::ByteString.Empty;
        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pb::ByteString ParentUuid {
          get { return parentUuid_; }
          set {
            parentUuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "is_locked" field.</summary>
        public const int IsLockedFieldNumber = 10;
        /// <summary>
        /// False is the default and is never written, so only a true value appears on the wire.
        /// </summary>
        private bool isLocked_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool IsLocked {
          get { return isLocked_; }
          set {
            isLocked_ = value;
          }
        }

        /// <summary>Field number for the "dest_path" field.</summary>
        public const int DestPathFieldNumber = 11;
        /// <summary>
        /// Same empty-string default and not-null rule as Path, carried under field 11.
        /// </summary>
        private string destPath_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string DestPath {
          get { return destPath_; }
          set {
            destPath_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "dest_id" field.</summary>
        public const int DestIdFieldNumber = 12;
        private int destId_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int DestId {
          get { return destId_; }
          set {
            destId_ = value;
          }
        }

        /// <summary>Field number for the "dest_uuid" field.</summary>
        public const int DestUuidFieldNumber = 13;
        private pb::ByteString destUuid_ = pb::ByteString.Empty;
        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pb::ByteString DestUuid {
          get { return destUuid_; }
          set {
            destUuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "dest_parent_id" field.</summary>
        public const int DestParentIdFieldNumber = 14;
        private int destParentId_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int DestParentId {
          get { return destParentId_; }
          set {
            destParentId_ = value;
          }
        }

        /// <summary>Field number for the "dest_parent_uuid" field.</summary>
        public const int DestParentUuidFieldNumber = 15;
        private pb::ByteString destParentUuid_ = pb::ByteString.Empty;
        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pb::ByteString DestParentUuid {
          get { return destParentUuid_; }
          set {
            destParentUuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "lock_token" field.</summary>
        public const int LockTokenFieldNumber = 16;
        /// <summary>
        /// Field 16 is the only field here whose tag needs two bytes, which is why WriteTo and
        /// CalculateSize treat it differently from the others.
        /// </summary>
        private pb::ByteString lockToken_ = pb::ByteString.Empty;
        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pb::ByteString LockToken {
          get { return lockToken_; }
          set {
            lockToken_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
          // The "as" cast yields null for any other type, and the typed overload turns that into
          // false.
          return Equals(other as EntryNamespaceActivityMessage);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(EntryNamespaceActivityMessage other) {
          // Null never equals a message, even an all-default one.
          if (ReferenceEquals(other, null)) {
            return false;
          }
          // Same instance short-circuits to true before any field comparison.
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Path != other.Path) return false;
          if (EntryId != other.EntryId) return false;
          if (ParentId != other.ParentId) return false;
          if (Etype != other.Etype) return false;
          // ByteString's != compares contents byte by byte, so two separately built UUIDs with the
          // same bytes count as equal.
          if (Uuid != other.Uuid) return false;
          if (TargetId != other.TargetId) return false;
          if (TargetEtype != other.TargetEtype) return false;
          if (TargetUuid != other.TargetUuid) return false;
          if (ParentUuid != other.ParentUuid) return false;
          if (IsLocked != other.IsLocked) return false;
          if (DestPath != other.DestPath) return false;
          if (DestId != other.DestId) return false;
          if (DestUuid != other.DestUuid) return false;
          if (DestParentId != other.DestParentId) return false;
          if (DestParentUuid != other.DestParentUuid) return false;
          if (LockToken != other.LockToken) return false;
          return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
          // Starts at 1 and XORs in only the fields that differ from their defaults, so an
          // all-default message hashes to 1. Because XOR is used, equal values in two int fields
          // cancel: EntryId 5 with ParentId 5 hashes the same as neither being set.
          int hash = 1;
          if (Path.Length != 0) hash ^= Path.GetHashCode();
          if (EntryId != 0) hash ^= EntryId.GetHashCode();
          if (ParentId != 0) hash ^= ParentId.GetHashCode();
          if (Etype != 0) hash ^= Etype.GetHashCode();
          if (Uuid.Length != 0) hash ^= Uuid.GetHashCode();
          if (TargetId != 0) hash ^= TargetId.GetHashCode();
          if (TargetEtype != 0) hash ^= TargetEtype.GetHashCode();
          if (TargetUuid.Length != 0) hash ^= TargetUuid.GetHashCode();
          if (ParentUuid.Length != 0) hash ^= ParentUuid.GetHashCode();
          // Only true contributes, mirroring WriteTo, so false and unset hash the same, as Equals
          // requires.
          if (IsLocked != false) hash ^= IsLocked.GetHashCode();
          if (DestPath.Length != 0) hash ^= DestPath.GetHashCode();
          if (DestId != 0) hash ^= DestId.GetHashCode();
          if (DestUuid.Length != 0) hash ^= DestUuid.GetHashCode();
          if (DestParentId != 0) hash ^= DestParentId.GetHashCode();
          if (DestParentUuid.Length != 0) hash ^= DestParentUuid.GetHashCode();
          if (LockToken.Length != 0) hash ^= LockToken.GetHashCode();
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
          // Renders the message as JSON text for logging and debugging; it is not the binary form
          // WriteTo produces.
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        /// <summary>
        /// Writes each non-default field as a tag followed by its value. The tag is the field
        /// number shifted left three bits, ORed with the wire type: Path is field 1 with
        /// length-delimited type 2, giving 1*8+2 = 10.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CLSCompliant(false)]
        public void WriteTo(pb::CodedOutputStream output) {
          // Empty strings are skipped, which is proto3 default handling, so a reader sees an unset
          // Path as "".
          if (Path.Length != 0) {
            output.WriteRawTag(10);
            output.WriteString(Path);
          }
          if (EntryId != 0) {
            // Field 2 with varint type 0 gives 2*8+0 = 16.
            output.WriteRawTag(16);
            output.WriteInt32(EntryId);
          }
          if (ParentId != 0) {
            output.WriteRawTag(24);
            output.WriteInt32(ParentId);
          }
          if (Etype != 0) {
            output.WriteRawTag(32);
            // Tag 32 is field 4 as a varint; WriteSInt32 zigzags the value first, so -1 goes out
            // as 1 and 1 as 2.
            output.WriteSInt32(Etype);
          }
          if (Uuid.Length != 0) {
            // Field 5 length-delimited: 5*8+2 = 42. WriteBytes adds the length prefix before the
            // bytes.
            output.WriteRawTag(42);
            output.WriteBytes(Uuid);
          }
          if (TargetId != 0) {
            output.WriteRawTag(48);
            output.WriteInt32(TargetId);
          }
          if (TargetEtype != 0) {
            output.WriteRawTag(56);
            output.WriteSInt32(TargetEtype);
          }
          if (TargetUuid.Length != 0) {
            output.WriteRawTag(66);
            output.WriteBytes(TargetUuid);
          }
          if (ParentUuid.Length != 0) {
            output.WriteRawTag(74);
            output.WriteBytes(ParentUuid);
          }
          if (IsLocked != false) {
            // Field 10 as a varint: 10*8 = 80; the bool goes out as the single byte 1.
            output.WriteRawTag(80);
            output.WriteBool(IsLocked);
          }
          if (DestPath.Length != 0) {
            // Field 11 length-delimited: 11*8+2 = 90.
            output.WriteRawTag(90);
            output.WriteString(DestPath);
          }
          if (DestId != 0) {
            output.WriteRawTag(96);
            output.WriteInt32(DestId);
          }
          if (DestUuid.Length != 0) {
            output.WriteRawTag(106);
            output.WriteBytes(DestUuid);
          }
          if (DestParentId != 0) {
            output.WriteRawTag(112);
            output.WriteInt32(DestParentId);
          }
          if (DestParentUuid.Length != 0) {
            output.WriteRawTag(122);
            output.WriteBytes(DestParentUuid);
          }
          if (LockToken.Length != 0) {
            // Field 16 length-delimited gives tag 16*8+2 = 130, which needs two varint bytes: 130
            // with its high bit set, then 1.
            output.WriteRawTag(130, 1);
            output.WriteBytes(LockToken);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
          // Must account for exactly the bytes WriteTo emits, field by field under the same
          // conditions; length-prefixing by a caller depends on the two agreeing.
          int size = 0;
          if (Path.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Path);
          }
          if (EntryId != 0) {
            // One tag byte plus the varint length: 300 takes 2 bytes and any negative value takes
            // 10, so EntryId = -1 adds 11.
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(EntryId);
          }
          if (ParentId != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(ParentId);
          }
          if (Etype != 0) {
            // The zigzag size stays small for small negatives: Etype = -1 becomes 1 and adds 1+1 =
            // 2 bytes.
            size += 1 + pb::CodedOutputStream.ComputeSInt32Size(Etype);
          }
          if (Uuid.Length != 0) {
            // ComputeBytesSize already includes the length prefix, so a 16-byte UUID adds 1 (tag)
            // + 1 (length) + 16 = 18.
            size += 1 + pb::CodedOutputStream.ComputeBytesSize(Uuid);
          }
          if (TargetId != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(TargetId);
          }
          if (TargetEtype != 0) {
            size += 1 + pb::CodedOutputStream.ComputeSInt32Size(TargetEtype);
          }
          if (TargetUuid.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeBytesSize(TargetUuid);
          }
          if (ParentUuid.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeBytesSize(ParentUuid);
          }
          if (IsLocked != false) {
            // One tag byte and one byte for the bool's value, matching the fixed write of true.
            size += 1 + 1;
          }
          if (DestPath.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(DestPath);
          }
          if (DestId != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(DestId);
          }
          if (DestUuid.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeBytesSize(DestUuid);
          }
          if (DestParentId != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(DestParentId);
          }
          if (DestParentUuid.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeBytesSize(DestParentUuid);
          }
          if (LockToken.Length != 0) {
            // Two tag bytes here, matching the two-byte raw tag written for field 16.
            size += 2 + pb::CodedOutputStream.ComputeBytesSize(LockToken);
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(EntryNamespaceActivityMessage other) {
          // Merging from null leaves this message unchanged instead of throwing.
          if (other == null) {
            return;
          }
          // Only non-default source values overwrite, so merging can set fields but never clear
          // them back to ""/0/false/empty; Clear such a field by assigning it directly.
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
            // The ByteString reference is shared after the merge, which is harmless because
            // ByteString cannot be modified.
            Uuid = other.Uuid;
          }
          if (other.TargetId != 0) {
            TargetId = other.TargetId;
          }
          if (other.TargetEtype != 0) {
            TargetEtype = other.TargetEtype;
          }
          if (other.TargetUuid.Length != 0) {
            TargetUuid = other.TargetUuid;
          }
          if (other.ParentUuid.Length != 0) {
            ParentUuid = other.ParentUuid;
          }
          // A source with IsLocked false cannot unlock the target; only true is carried across.
          if (other.IsLocked != false) {
            IsLocked = other.IsLocked;
          }
          if (other.DestPath.Length != 0) {
            DestPath = other.DestPath;
          }
          if (other.DestId != 0) {
            DestId = other.DestId;
          }
          if (other.DestUuid.Length != 0) {
            DestUuid = other.DestUuid;
          }
          if (other.DestParentId != 0) {
            DestParentId = other.DestParentId;
          }
          if (other.DestParentUuid.Length != 0) {
            DestParentUuid = other.DestParentUuid;
          }
          if (other.LockToken.Length != 0) {
            // Carried under the same not-empty rule as the other byte fields.
            LockToken = other.LockToken;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CLSCompliant(false)]
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          // ReadTag returns 0 at the end of the input, which ends the loop; each other value is a
          // full tag, such as 130 for the two-byte LockToken tag.
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                // Tags not listed, including a known field number sent with a different wire type,
                // are read past and dropped, so they are lost on re-serialization.
                input.SkipLastField();
                break;
              case 10: {
                // Assigning through the property means a repeated field in the input simply
                // overwrites, so the last occurrence wins.
                Path = input.ReadString();
                break;
              }
              case 16: {
                EntryId = input.ReadInt32();
                break;
              }
              case 24: {
                ParentId = input.ReadInt32();
                break;
              }
              case 32: {
                // Must read with ReadSInt32 to undo the zigzag that WriteTo applied; ReadInt32
                // here would turn 1 back into 1 instead of -1.
                Etype = input.ReadSInt32();
                break;
              }
              case 42: {
                Uuid = input.ReadBytes();
                break;
              }
              case 48: {
                TargetId = input.ReadInt32();
                break;
              }
              case 56: {
                TargetEtype = input.ReadSInt32();
                break;
              }
              case 66: {
                TargetUuid = input.ReadBytes();
                break;
              }
              case 74: {
                ParentUuid = input.ReadBytes();
                break;
              }
              case 80: {
                // Any nonzero varint reads as true.
                IsLocked = input.ReadBool();
                break;
              }
              case 90: {
                DestPath = input.ReadString();
                break;
              }
              case 96: {
                DestId = input.ReadInt32();
                break;
              }
              case 106: {
                DestUuid = input.ReadBytes();
                break;
              }
              case 112: {
                DestParentId = input.ReadInt32();
                break;
              }
              case 122: {
                DestParentUuid = input.ReadBytes();
                break;
              }
              case 130: {
                // Matches the tag value 130 that ReadTag builds from the two bytes written for
                // field 16.
                LockToken = input.ReadBytes();
                break;
              }
            }
          }
        }

      }

    /// <summary>
    ///MigrateEntryActivityMessage
    /// </summary>
    public sealed class MigrateEntryActivityMessage : pb::IMessage<MigrateEntryActivityMessage>
    {
        /// <summary>
        /// Parser for the second message type, built the same way as the first class's parser.
        /// </summary>
        private static readonly pb::MessageParser<MigrateEntryActivityMessage> _parser = new pb::MessageParser<MigrateEntryActivityMessage>(() => new MigrateEntryActivityMessage());
        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<MigrateEntryActivityMessage> Parser { get { return _parser; } }

        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Index 1 must stay the position of this message in the file descriptor.
            get { return global::Obnevio.RepositoryAccess.Activity.ActivitiesReflection.Descriptor.MessageTypes[1]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public MigrateEntryActivityMessage() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public MigrateEntryActivityMessage(MigrateEntryActivityMessage other) : this() {
          // Copies all nine fields; as in the first class, the immutable strings and ByteString
          // make the copy independent of the source.
          path_ = other.path_;
          entryId_ = other.entryId_;
          parentId_ = other.parentId_;
          etype_ = other.etype_;
          // Fields 1 to 5 keep the same numbers, types and encodings as in the first class, so the
          // entry-identifying part reads alike in both.
          uuid_ = other.uuid_;
          srcVolumeId_ = other.srcVolumeId_;
          srcVolumeName_ = other.srcVolumeName_;
          destVolumeId_ = other.destVolumeId_;
          destVolumeName_ = other.destVolumeName_;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public MigrateEntryActivityMessage Clone() {
          return new MigrateEntryActivityMessage(this);
        }

        /// <summary>Field number for the "path" field.</summary>
        public const int PathFieldNumber = 1;
        private string path_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string Path {
          get { return path_; }
          set {
            path_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "entry_id" field.</summary>
        public const int EntryIdFieldNumber = 2;
        private int entryId_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int EntryId {
          get { return entryId_; }
          set {
            entryId_ = value;
          }
        }

        /// <summary>Field number for the "parent_id" field.</summary>
        public const int ParentIdFieldNumber = 3;
        private int parentId_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int ParentId {
          get { return parentId_; }
          set {
            parentId_ = value;
          }
        }

        /// <summary>Field number for the "etype" field.</summary>
        public const int EtypeFieldNumber = 4;
        private int etype_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int Etype {
          get { return etype_; }
          set {
            etype_ = value;
          }
        }

        /// <summary>Field number for the "uuid" field.</summary>
        public const int UuidFieldNumber = 5;
        private pb::ByteString uuid_ = pb::ByteString.Empty;
        [global::System.CLSCompliant(false)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pb::ByteString Uuid {
          get { return uuid_; }
          set {
            uuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "src_volume_id" field.</summary>
        public const int SrcVolumeIdFieldNumber = 6;
        /// <summary>
        /// Field 6 here is a volume id, though field 6 in the first class is TargetId; field
        /// numbers are scoped to each message.
        /// </summary>
        private int srcVolumeId_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int SrcVolumeId {
          get { return srcVolumeId_; }
          set {
            srcVolumeId_ = value;
          }
        }

        /// <summary>Field number for the "src_volume_name" field.</summary>
        public const int SrcVolumeNameFieldNumber = 7;
        /// <summary>
        /// Empty by default and not nullable, like the other string fields.
        /// </summary>
        private string srcVolumeName_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string SrcVolumeName {
          get { return srcVolumeName_; }
          set {
            srcVolumeName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "dest_volume_id" field.</summary>
        public const int DestVolumeIdFieldNumber = 8;
        private int destVolumeId_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int DestVolumeId {
          get { return destVolumeId_; }
          set {
            destVolumeId_ = value;
          }
        }

        /// <summary>Field number for the "dest_volume_name" field.</summary>
        public const int DestVolumeNameFieldNumber = 9;
        private string destVolumeName_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string DestVolumeName {
          get { return destVolumeName_; }
          set {
            destVolumeName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
          // A message of the first class with identical shared fields still compares unequal,
          // because the cast to this type fails.
          return Equals(other as MigrateEntryActivityMessage);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(MigrateEntryActivityMessage other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (Path != other.Path) return false;
          if (EntryId != other.EntryId) return false;
          if (ParentId != other.ParentId) return false;
          if (Etype != other.Etype) return false;
          // Byte-content comparison, as in the first class.
          if (Uuid != other.Uuid) return false;
          if (SrcVolumeId != other.SrcVolumeId) return false;
          // Ordinal string comparison, so names differing only in case are unequal.
          if (SrcVolumeName != other.SrcVolumeName) return false;
          if (DestVolumeId != other.DestVolumeId) return false;
          if (DestVolumeName != other.DestVolumeName) return false;
          return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
          // XOR over non-default fields starting from 1, with the same cancellation behaviour as
          // the first class.
          int hash = 1;
          if (Path.Length != 0) hash ^= Path.GetHashCode();
          if (EntryId != 0) hash ^= EntryId.GetHashCode();
          if (ParentId != 0) hash ^= ParentId.GetHashCode();
          if (Etype != 0) hash ^= Etype.GetHashCode();
          if (Uuid.Length != 0) hash ^= Uuid.GetHashCode();
          if (SrcVolumeId != 0) hash ^= SrcVolumeId.GetHashCode();
          if (SrcVolumeName.Length != 0) hash ^= SrcVolumeName.GetHashCode();
          if (DestVolumeId != 0) hash ^= DestVolumeId.GetHashCode();
          if (DestVolumeName.Length != 0) hash ^= DestVolumeName.GetHashCode();
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CLSCompliant(false)]
        public void WriteTo(pb::CodedOutputStream output) {
          if (Path.Length != 0) {
            // Field 1 length-delimited: tag 10, exactly as in the first class.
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
            output.WriteSInt32(Etype);
          }
          if (Uuid.Length != 0) {
            output.WriteRawTag(42);
            output.WriteBytes(Uuid);
          }
          if (SrcVolumeId != 0) {
            // Field 6 as a varint: 6*8 = 48.
            output.WriteRawTag(48);
            output.WriteInt32(SrcVolumeId);
          }
          if (SrcVolumeName.Length != 0) {
            // Field 7 length-delimited: 7*8+2 = 58.
            output.WriteRawTag(58);
            output.WriteString(SrcVolumeName);
          }
          if (DestVolumeId != 0) {
            // Field 8 as a varint: 8*8 = 64.
            output.WriteRawTag(64);
            output.WriteInt32(DestVolumeId);
          }
          if (DestVolumeName.Length != 0) {
            // Field 9 length-delimited: 9*8+2 = 74. The first class uses 74 for ParentUuid, so
            // bytes of one message type must not be parsed as the other.
            output.WriteRawTag(74);
            output.WriteString(DestVolumeName);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
          // Kept in step with WriteTo; every tag here fits in one byte, so each field adds 1 plus
          // its value size.
          int size = 0;
          if (Path.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Path);
          }
          if (EntryId != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(EntryId);
          }
          if (ParentId != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(ParentId);
          }
          if (Etype != 0) {
            size += 1 + pb::CodedOutputStream.ComputeSInt32Size(Etype);
          }
          if (Uuid.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeBytesSize(Uuid);
          }
          if (SrcVolumeId != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(SrcVolumeId);
          }
          if (SrcVolumeName.Length != 0) {
            // A 5-character ASCII name adds 1 (tag) + 1 (length) + 5 = 7 bytes.
            size += 1 + pb::CodedOutputStream.ComputeStringSize(SrcVolumeName);
          }
          if (DestVolumeId != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(DestVolumeId);
          }
          if (DestVolumeName.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(DestVolumeName);
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(MigrateEntryActivityMessage other) {
          // Null is ignored here too.
          if (other == null) {
            return;
          }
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
          // A source volume id of 0 cannot overwrite an existing one.
          if (other.SrcVolumeId != 0) {
            SrcVolumeId = other.SrcVolumeId;
          }
          // An empty source name leaves the current name in place.
          if (other.SrcVolumeName.Length != 0) {
            SrcVolumeName = other.SrcVolumeName;
          }
          if (other.DestVolumeId != 0) {
            DestVolumeId = other.DestVolumeId;
          }
          if (other.DestVolumeName.Length != 0) {
            DestVolumeName = other.DestVolumeName;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CLSCompliant(false)]
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          // Reads tags until ReadTag reports end of input with 0.
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                // Unknown or mismatched tags are skipped and not kept.
                input.SkipLastField();
                break;
              case 10: {
                Path = input.ReadString();
                break;
              }
              case 16: {
                EntryId = input.ReadInt32();
                break;
              }
              case 24: {
                ParentId = input.ReadInt32();
                break;
              }
              case 32: {
                Etype = input.ReadSInt32();
                break;
              }
              case 42: {
                Uuid = input.ReadBytes();
                break;
              }
              case 48: {
                // Plain int32 read, matching the varint written for field 6.
                SrcVolumeId = input.ReadInt32();
                break;
              }
              case 58: {
                // Tag 58 is field 7 as a length-delimited string.
                SrcVolumeName = input.ReadString();
                break;
              }
              case 64: {
                DestVolumeId = input.ReadInt32();
                break;
              }
              case 74: {
                // Tag 74 here means DestVolumeName, not the ParentUuid it means in the first
                // class.
                DestVolumeName = input.ReadString();
                break;
              }
            }
          }
        }

      }

    #endregion

}

#endregion Designer generated code
