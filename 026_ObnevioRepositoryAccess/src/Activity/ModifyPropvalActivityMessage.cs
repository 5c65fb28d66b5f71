/*
 * Holds nine fields describing an entry and one changed property: the entry's path, ids, type code
 * and uuid, plus the property's id, name, type and raw value bytes. It also converts them to and
 * from the protobuf binary format. To write, callers size the message with CalculateSize and then
 * call WriteTo. Both skip the same default-valued fields and visit them in ascending field order,
 * so the size matches the bytes written. To read, Parser creates an empty instance and fills it
 * through MergeFrom(CodedInputStream). Clone, Equals and GetHashCode all treat the nine backing
 * fields as the whole state.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obnevio.RepositoryAccess.Activity {

  /// <summary>
  /// Activity message for the case when metadata is modified on an entry.
  /// </summary>
  public sealed class ModifyPropvalActivityMessage : pb::IMessage<ModifyPropvalActivityMessage>
      , pb::IDeepCloneable<ModifyPropvalActivityMessage>, global::System.IEquatable<ModifyPropvalActivityMessage> {
    /// <summary>
    /// Shared parser whose factory supplies a fresh, all-default instance for each parse, so no
    /// state carries over between parsed messages.
    /// </summary>
    private static readonly pb::MessageParser<ModifyPropvalActivityMessage> _parser = new pb::MessageParser<ModifyPropvalActivityMessage>(() => new ModifyPropvalActivityMessage());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CLSCompliant(false)]
    public static pb::MessageParser<ModifyPropvalActivityMessage> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CLSCompliant(false)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 3 picks this type's entry from the message list of the ActivitiesReflection file
      // descriptor; reflection and JsonFormatter read field names and numbers from it.
      get { return ActivitiesReflection.Descriptor.MessageTypes[3]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ModifyPropvalActivityMessage() {
    }

    /// <summary>
    /// Field-by-field copy used by Clone. Strings and ByteStrings are immutable, so sharing their
    /// references still yields an independent copy.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ModifyPropvalActivityMessage(ModifyPropvalActivityMessage other) : this() {
      path_ = other.path_;
      entryId_ = other.entryId_;
      parentId_ = other.parentId_;
      etype_ = other.etype_;
      uuid_ = other.uuid_;
      propertyId_ = other.propertyId_;
      propertyName_ = other.propertyName_;
      propertyType_ = other.propertyType_;
      propertyValue_ = other.propertyValue_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ModifyPropvalActivityMessage Clone() {
      return new ModifyPropvalActivityMessage(this);
    }

    /// <summary>Field number for the "path" field.</summary>
    public const int PathFieldNumber = 1;
    /// <summary>
    /// Starts empty rather than null. Together with the CheckNotNull setter, this keeps Path
    /// non-null, which the Length checks in WriteTo, CalculateSize, MergeFrom and GetHashCode
    /// depend on.
    /// </summary>
    private string path_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string Path {
      get { return path_; }
      set {
        // Null throws ArgumentNullException; assigning an empty string is how the field is
        // cleared.
        path_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "entryId" field.</summary>
    public const int EntryIdFieldNumber = 2;
    private int entryId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int EntryId {
      get { return entryId_; }
      set {
        entryId_ = value;
      }
    }

    /// <summary>Field number for the "parentId" field.</summary>
    public const int ParentIdFieldNumber = 3;
    private int parentId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int ParentId {
      get { return parentId_; }
      set {
        parentId_ = value;
      }
    }

    /// <summary>Field number for the "etype" field.</summary>
    public const int EtypeFieldNumber = 4;
    private int etype_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int Etype {
      get { return etype_; }
      set {
        etype_ = value;
      }
    }

    /// <summary>Field number for the "uuid" field.</summary>
    public const int UuidFieldNumber = 5;
    /// <summary>
    /// Defaults to ByteString.Empty, and a zero-length uuid counts as unset: it is neither written
    /// nor hashed.
    /// </summary>
    private pb::ByteString uuid_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CLSCompliant(false)]
    public pb::ByteString Uuid {
      get { return uuid_; }
      set {
        uuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "propertyId" field.</summary>
    public const int PropertyIdFieldNumber = 6;
    private int propertyId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int PropertyId {
      get { return propertyId_; }
      set {
        propertyId_ = value;
      }
    }

    /// <summary>Field number for the "propertyName" field.</summary>
    public const int PropertyNameFieldNumber = 7;
    private string propertyName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string PropertyName {
      get { return propertyName_; }
      set {
        propertyName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "propertyType" field.</summary>
    public const int PropertyTypeFieldNumber = 8;
    private int propertyType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int PropertyType {
      get { return propertyType_; }
      set {
        propertyType_ = value;
      }
    }

    /// <summary>Field number for the "propertyValue" field.</summary>
    public const int PropertyValueFieldNumber = 9;
    private pb::ByteString propertyValue_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CLSCompliant(false)]
    public pb::ByteString PropertyValue {
      get { return propertyValue_; }
      set {
        propertyValue_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as ModifyPropvalActivityMessage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(ModifyPropvalActivityMessage other) {
      // A null argument, including a non-matching type passed through Equals(object), is never
      // equal.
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
      // ByteString's inequality operator compares contents, not references, so two separately
      // parsed uuids with the same bytes are equal.
      if (Uuid != other.Uuid) return false;
      if (PropertyId != other.PropertyId) return false;
      if (PropertyName != other.PropertyName) return false;
      if (PropertyType != other.PropertyType) return false;
      if (PropertyValue != other.PropertyValue) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      // Seeds with 1 and XORs in the hash of each non-default field. Zero or empty fields add
      // nothing, which stays consistent with Equals because two default fields always compare
      // equal.
      int hash = 1;
      if (Path.Length != 0) hash ^= Path.GetHashCode();
      if (EntryId != 0) hash ^= EntryId.GetHashCode();
      if (ParentId != 0) hash ^= ParentId.GetHashCode();
      if (Etype != 0) hash ^= Etype.GetHashCode();
      if (Uuid.Length != 0) hash ^= Uuid.GetHashCode();
      if (PropertyId != 0) hash ^= PropertyId.GetHashCode();
      if (PropertyName.Length != 0) hash ^= PropertyName.GetHashCode();
      if (PropertyType != 0) hash ^= PropertyType.GetHashCode();
      if (PropertyValue.Length != 0) hash ^= PropertyValue.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CLSCompliant(false)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Each raw tag is (field number << 3) | wire type. For example, 10 is field 1 with wire type
      // 2 (length-delimited), and 16 is field 2 with wire type 0 (varint). Zero and empty fields
      // are skipped, so an all-default message writes no bytes.
      if (Path.Length != 0) {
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
        // Unlike the other ints, Etype is written as a zigzag sint32. For example, -1 encodes as 1
        // and 1 as 2, keeping small negative values to one byte; the reader must use ReadSInt32 to
        // match.
        output.WriteSInt32(Etype);
      }
      if (Uuid.Length != 0) {
        output.WriteRawTag(42);
        output.WriteBytes(Uuid);
      }
      if (PropertyId != 0) {
        output.WriteRawTag(48);
        output.WriteInt32(PropertyId);
      }
      if (PropertyName.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(PropertyName);
      }
      if (PropertyType != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(PropertyType);
      }
      if (PropertyValue.Length != 0) {
        output.WriteRawTag(74);
        output.WriteBytes(PropertyValue);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      // Must mirror WriteTo condition for condition. The leading 1 is the one-byte tag, which is
      // enough because every field number here is below 16. Example: Path "abc" costs 1 + (1
      // length byte + 3) = 5 bytes, EntryId 300 costs 1 + 2 = 3, and Etype -1 costs 1 + 1 = 2.
      int size = 0;
      if (Path.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Path);
      }
      if (EntryId != 0) {
        // A negative value of a plain int32 field is sign-extended to 64 bits and so takes ten
        // varint bytes.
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
      if (PropertyId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PropertyId);
      }
      if (PropertyName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(PropertyName);
      }
      if (PropertyType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PropertyType);
      }
      if (PropertyValue.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(PropertyValue);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(ModifyPropvalActivityMessage other) {
      // A null source is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so a merge can never reset a field to zero or empty; to
      // do that, assign the property directly.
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
      if (other.PropertyId != 0) {
        PropertyId = other.PropertyId;
      }
      if (other.PropertyName.Length != 0) {
        PropertyName = other.PropertyName;
      }
      if (other.PropertyType != 0) {
        PropertyType = other.PropertyType;
      }
      if (other.PropertyValue.Length != 0) {
        PropertyValue = other.PropertyValue;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CLSCompliant(false)]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input or at the current length limit, which ends the loop.
      // If a field appears twice, the last value read wins.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unknown tags are skipped rather than rejected. Because the switch matches the whole
            // tag, this includes a known field number arriving with an unexpected wire type.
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
            // Zigzag decoding, matching the WriteSInt32 used for tag 32.
            Etype = input.ReadSInt32();
            break;
          }
          case 42: {
            Uuid = input.ReadBytes();
            break;
          }
          case 48: {
            PropertyId = input.ReadInt32();
            break;
          }
          case 58: {
            PropertyName = input.ReadString();
            break;
          }
          case 64: {
            PropertyType = input.ReadInt32();
            break;
          }
          case 74: {
            // The bytes are stored as read; nothing here interprets them according to
            // PropertyType.
            PropertyValue = input.ReadBytes();
            break;
          }
        }
      }
    }

  }

}

#endregion
