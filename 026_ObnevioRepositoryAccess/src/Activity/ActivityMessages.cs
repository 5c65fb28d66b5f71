#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace Obnevio.RepositoryAccess.Activity {

  /// <summary>Tag entry activity.</summary>
  public sealed class TagEntryActivityMessage : pb::IMessage<TagEntryActivityMessage> {
    /// <summary>
    /// A single parser instance is shared by every caller. Its factory returns an empty message,
    /// which parsing then fills through MergeFrom(CodedInputStream), so any field absent from the
    /// input keeps its default of 0 or empty.
    /// </summary>
    private static readonly pb::MessageParser<TagEntryActivityMessage> _parser = new pb::MessageParser<TagEntryActivityMessage>(() => new TagEntryActivityMessage());
    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<TagEntryActivityMessage> Parser { get { return _parser; } }

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Reads entry 5 of the message-type list in ActivitiesReflection.Descriptor. The other two
      // classes here read entries 6 and 7, so each index must stay in step with that list or
      // reflection and JSON output would describe the wrong message.
      get { return global::Obnevio.RepositoryAccess.Activity.ActivitiesReflection.Descriptor.MessageTypes[5]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // The explicit IMessage implementation forwards to the static property, so code that only
      // holds an IMessage sees the same descriptor.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TagEntryActivityMessage() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TagEntryActivityMessage(TagEntryActivityMessage other) : this() {
      // A field-by-field copy is enough here because every field is an int, an immutable string or
      // an immutable ByteString, so the copy shares nothing either side can change.
      path_ = other.path_;
      entryId_ = other.entryId_;
      parentId_ = other.parentId_;
      etype_ = other.etype_;
      uuid_ = other.uuid_;
      tagId_ = other.tagId_;
      tagName_ = other.tagName_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public TagEntryActivityMessage Clone() {
      // Clone relies on the copy constructor, so a field added to the class must also be copied
      // there or clones will leave it at its default.
      return new TagEntryActivityMessage(this);
    }

    /// <summary>Field number for the "path" field.</summary>
    public const int PathFieldNumber = 1;
    /// <summary>
    /// Strings start as "" rather than null, and the setter refuses null, so every method below can
    /// test Length without a null check. An empty string counts as unset and is never written to
    /// the output.
    /// </summary>
    private string path_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Path {
      get { return path_; }
      set {
        // CheckNotNull throws ArgumentNullException on null, so a bad assignment fails here
        // instead of later during serialization or hashing.
        path_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "entryId" field.</summary>
    public const int EntryIdFieldNumber = 2;
    private int entryId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int EntryId {
      get { return entryId_; }
      set {
        entryId_ = value;
      }
    }

    /// <summary>Field number for the "parentId" field.</summary>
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
    /// Etype is the one field in this class sent as sint32 (zigzag) rather than int32. WriteTo,
    /// CalculateSize and MergeFrom must all keep that encoding, or the value read back will differ
    /// from the value written.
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
    /// Uuid starts as ByteString.Empty. As with the strings, a zero-length value is treated as
    /// unset and is left out of the output.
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

    /// <summary>Field number for the "tagId" field.</summary>
    public const int TagIdFieldNumber = 6;
    private int tagId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int TagId {
      get { return tagId_; }
      set {
        tagId_ = value;
      }
    }

    /// <summary>Field number for the "tagName" field.</summary>
    public const int TagNameFieldNumber = 7;
    private string tagName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string TagName {
      get { return tagName_; }
      set {
        tagName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The as-cast turns null or an object of any other type into null, which the typed overload
      // below answers with false.
      return Equals(other as TagEntryActivityMessage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(TagEntryActivityMessage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Strings are compared by value with ==, and Uuid through ByteString's equality operator. A
      // new field needs a line here and in GetHashCode, or equal-looking messages could compare
      // unequal, or the reverse.
      if (Path != other.Path) return false;
      if (EntryId != other.EntryId) return false;
      if (ParentId != other.ParentId) return false;
      if (Etype != other.Etype) return false;
      if (Uuid != other.Uuid) return false;
      if (TagId != other.TagId) return false;
      if (TagName != other.TagName) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // The hash starts at 1 and XORs in the hash of each non-default field. A message with every
      // field at its default therefore hashes to 1, and equal messages skip the same fields, so
      // they hash alike.
      int hash = 1;
      if (Path.Length != 0) hash ^= Path.GetHashCode();
      if (EntryId != 0) hash ^= EntryId.GetHashCode();
      if (ParentId != 0) hash ^= ParentId.GetHashCode();
      if (Etype != 0) hash ^= Etype.GetHashCode();
      if (Uuid.Length != 0) hash ^= Uuid.GetHashCode();
      if (TagId != 0) hash ^= TagId.GetHashCode();
      if (TagName.Length != 0) hash ^= TagName.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Produces JSON text through JsonFormatter for logs and debugging. It has no part in the
      // binary wire format.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Each tag byte is (field number << 3) | wire type. Path is field 1 with wire type 2
      // (length-delimited), so its tag is 1 * 8 + 2 = 10.
      if (Path.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(Path);
      }
      if (EntryId != 0) {
        // 16 = 2 << 3 with wire type 0 (varint). The same rule gives 24 for field 3, 32 for field
        // 4 and 48 for field 6.
        output.WriteRawTag(16);
        output.WriteInt32(EntryId);
      }
      if (ParentId != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(ParentId);
      }
      if (Etype != 0) {
        output.WriteRawTag(32);
        // WriteSInt32 zigzag-encodes the value, so -1 becomes 1 and 1 becomes 2, and small
        // negative values take one byte. The plain WriteInt32 used for the other ints spends ten
        // bytes on any negative value.
        output.WriteSInt32(Etype);
      }
      if (Uuid.Length != 0) {
        // 42 = 5 * 8 + 2. WriteBytes puts a varint length ahead of the raw bytes.
        output.WriteRawTag(42);
        output.WriteBytes(Uuid);
      }
      if (TagId != 0) {
        output.WriteRawTag(48);
        output.WriteInt32(TagId);
      }
      if (TagName.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(TagName);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // This must mirror WriteTo exactly, using the same skip conditions and encodings. Each tag
      // costs one byte because every field number here is below 16. For example, EntryId = 300
      // alone gives 1 + 2 = 3 bytes, since 300 needs two varint bytes.
      int size = 0;
      if (Path.Length != 0) {
        // ComputeStringSize counts the length prefix plus the UTF-8 bytes. For example, Path "abc"
        // adds 1 (tag) + 1 (length) + 3 = 5.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Path);
      }
      if (EntryId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(EntryId);
      }
      if (ParentId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ParentId);
      }
      if (Etype != 0) {
        // For example, Etype = -1 zigzags to 1 and costs 1 + 1 = 2 bytes. Sized as a plain int32,
        // it would cost 1 + 10 = 11.
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(Etype);
      }
      if (Uuid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(Uuid);
      }
      if (TagId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(TagId);
      }
      if (TagName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(TagName);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(TagEntryActivityMessage other) {
      // A null argument leaves this message unchanged instead of throwing.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so merging can never clear a field. If this EntryId is
      // 7 and other.EntryId is 0, the result keeps 7. To reset a field, assign the property
      // directly.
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
      if (other.TagId != 0) {
        TagId = other.TagId;
      }
      if (other.TagName.Length != 0) {
        TagName = other.TagName;
      }
    }

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop. A field may appear more
      // than once, and the last occurrence wins because each case simply assigns.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any tag not matched below is skipped and not stored, so re-serializing drops it.
            // That covers unknown field numbers and known fields sent with another wire type, such
            // as field 1 as a varint (tag 8).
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
            // ReadSInt32 undoes the zigzag step, so it must pair with WriteSInt32 in WriteTo.
            Etype = input.ReadSInt32();
            break;
          }
          case 42: {
            Uuid = input.ReadBytes();
            break;
          }
          case 48: {
            TagId = input.ReadInt32();
            break;
          }
          case 58: {
            TagName = input.ReadString();
            break;
          }
        }
      }
    }

  }

  /// <summary>Modify PropDef activity.</summary>
  public sealed class ModifyPropdefActivityMessage : pb::IMessage<ModifyPropdefActivityMessage> {
    /// <summary>
    /// Same shared-parser pattern as above. Parsed instances start with all nine fields at 0 or
    /// empty.
    /// </summary>
    private static readonly pb::MessageParser<ModifyPropdefActivityMessage> _parser = new pb::MessageParser<ModifyPropdefActivityMessage>(() => new ModifyPropdefActivityMessage());
    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<ModifyPropdefActivityMessage> Parser { get { return _parser; } }

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Entry 6 of the ActivitiesReflection message-type list, one past TagEntryActivityMessage.
      get { return global::Obnevio.RepositoryAccess.Activity.ActivitiesReflection.Descriptor.MessageTypes[6]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ModifyPropdefActivityMessage() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ModifyPropdefActivityMessage(ModifyPropdefActivityMessage other) : this() {
      // Nine fields, all ints or immutable strings, so the plain copy is independent of the
      // source. A new field must be added here so Clone keeps it.
      propertyId_ = other.propertyId_;
      propertyName_ = other.propertyName_;
      propertyFlags_ = other.propertyFlags_;
      propertyType_ = other.propertyType_;
      propertyLength_ = other.propertyLength_;
      oldPropertyName_ = other.oldPropertyName_;
      oldPropertyFlags_ = other.oldPropertyFlags_;
      oldPropertyType_ = other.oldPropertyType_;
      oldPropertyLength_ = other.oldPropertyLength_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ModifyPropdefActivityMessage Clone() {
      return new ModifyPropdefActivityMessage(this);
    }

    /// <summary>Field number for the "propertyId" field.</summary>
    public const int PropertyIdFieldNumber = 1;
    private int propertyId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int PropertyId {
      get { return propertyId_; }
      set {
        propertyId_ = value;
      }
    }

    /// <summary>Field number for the "propertyName" field.</summary>
    public const int PropertyNameFieldNumber = 2;
    /// <summary>
    /// Like every string field here, the name starts as "" and rejects null, so later Length tests
    /// need no null check.
    /// </summary>
    private string propertyName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string PropertyName {
      get { return propertyName_; }
      set {
        propertyName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "propertyFlags" field.</summary>
    public const int PropertyFlagsFieldNumber = 3;
    private int propertyFlags_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int PropertyFlags {
      get { return propertyFlags_; }
      set {
        propertyFlags_ = value;
      }
    }

    /// <summary>Field number for the "propertyType" field.</summary>
    public const int PropertyTypeFieldNumber = 4;
    private int propertyType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int PropertyType {
      get { return propertyType_; }
      set {
        propertyType_ = value;
      }
    }

    /// <summary>Field number for the "propertyLength" field.</summary>
    public const int PropertyLengthFieldNumber = 5;
    private int propertyLength_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int PropertyLength {
      get { return propertyLength_; }
      set {
        propertyLength_ = value;
      }
    }

    /// <summary>Field number for the "oldPropertyName" field.</summary>
    public const int OldPropertyNameFieldNumber = 6;
    /// <summary>
    /// Fields 6 to 9 repeat the types of fields 2 to 5: one string followed by three ints. Every
    /// method below treats each pair the same way.
    /// </summary>
    private string oldPropertyName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string OldPropertyName {
      get { return oldPropertyName_; }
      set {
        oldPropertyName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "oldPropertyFlags" field.</summary>
    public const int OldPropertyFlagsFieldNumber = 7;
    private int oldPropertyFlags_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int OldPropertyFlags {
      get { return oldPropertyFlags_; }
      set {
        oldPropertyFlags_ = value;
      }
    }

    /// <summary>Field number for the "oldPropertyType" field.</summary>
    public const int OldPropertyTypeFieldNumber = 8;
    private int oldPropertyType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int OldPropertyType {
      get { return oldPropertyType_; }
      set {
        oldPropertyType_ = value;
      }
    }

    /// <summary>Field number for the "oldPropertyLength" field.</summary>
    public const int OldPropertyLengthFieldNumber = 9;
    private int oldPropertyLength_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int OldPropertyLength {
      get { return oldPropertyLength_; }
      set {
        oldPropertyLength_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as ModifyPropdefActivityMessage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(ModifyPropdefActivityMessage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // All nine fields must match. Two messages that differ only in the later "old" fields are
      // still unequal.
      if (PropertyId != other.PropertyId) return false;
      if (PropertyName != other.PropertyName) return false;
      if (PropertyFlags != other.PropertyFlags) return false;
      if (PropertyType != other.PropertyType) return false;
      if (PropertyLength != other.PropertyLength) return false;
      if (OldPropertyName != other.OldPropertyName) return false;
      if (OldPropertyFlags != other.OldPropertyFlags) return false;
      if (OldPropertyType != other.OldPropertyType) return false;
      if (OldPropertyLength != other.OldPropertyLength) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Same scheme as above: start at 1 and XOR in each non-default field. A message at all
      // defaults hashes to 1.
      int hash = 1;
      if (PropertyId != 0) hash ^= PropertyId.GetHashCode();
      if (PropertyName.Length != 0) hash ^= PropertyName.GetHashCode();
      if (PropertyFlags != 0) hash ^= PropertyFlags.GetHashCode();
      if (PropertyType != 0) hash ^= PropertyType.GetHashCode();
      if (PropertyLength != 0) hash ^= PropertyLength.GetHashCode();
      if (OldPropertyName.Length != 0) hash ^= OldPropertyName.GetHashCode();
      if (OldPropertyFlags != 0) hash ^= OldPropertyFlags.GetHashCode();
      if (OldPropertyType != 0) hash ^= OldPropertyType.GetHashCode();
      if (OldPropertyLength != 0) hash ^= OldPropertyLength.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Every int here uses WriteInt32 with no zigzag, so a negative flag, type or length is
      // written as a ten-byte varint. Tags follow (field << 3) | type: 8 for field 1, 18 for field
      // 2 and 72 for field 9.
      if (PropertyId != 0) {
        output.WriteRawTag(8);
        output.WriteInt32(PropertyId);
      }
      if (PropertyName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(PropertyName);
      }
      if (PropertyFlags != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(PropertyFlags);
      }
      if (PropertyType != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(PropertyType);
      }
      if (PropertyLength != 0) {
        output.WriteRawTag(40);
        output.WriteInt32(PropertyLength);
      }
      if (OldPropertyName.Length != 0) {
        // 50 = 6 << 3 | 2, a length-delimited string.
        output.WriteRawTag(50);
        output.WriteString(OldPropertyName);
      }
      if (OldPropertyFlags != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(OldPropertyFlags);
      }
      if (OldPropertyType != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(OldPropertyType);
      }
      if (OldPropertyLength != 0) {
        output.WriteRawTag(72);
        output.WriteInt32(OldPropertyLength);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // This must count the same fields WriteTo writes. For example, PropertyName "ab" with
      // PropertyFlags = -1 gives (1 + 1 + 2) + (1 + 10) = 15 bytes.
      int size = 0;
      if (PropertyId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PropertyId);
      }
      if (PropertyName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(PropertyName);
      }
      if (PropertyFlags != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PropertyFlags);
      }
      if (PropertyType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PropertyType);
      }
      if (PropertyLength != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PropertyLength);
      }
      if (OldPropertyName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(OldPropertyName);
      }
      if (OldPropertyFlags != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(OldPropertyFlags);
      }
      if (OldPropertyType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(OldPropertyType);
      }
      if (OldPropertyLength != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(OldPropertyLength);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(ModifyPropdefActivityMessage other) {
      if (other == null) {
        return;
      }
      // A zero or empty field in other never overwrites a value here. Because of that, merging can
      // set an "old" value but never clear one.
      if (other.PropertyId != 0) {
        PropertyId = other.PropertyId;
      }
      if (other.PropertyName.Length != 0) {
        PropertyName = other.PropertyName;
      }
      if (other.PropertyFlags != 0) {
        PropertyFlags = other.PropertyFlags;
      }
      if (other.PropertyType != 0) {
        PropertyType = other.PropertyType;
      }
      if (other.PropertyLength != 0) {
        PropertyLength = other.PropertyLength;
      }
      if (other.OldPropertyName.Length != 0) {
        OldPropertyName = other.OldPropertyName;
      }
      if (other.OldPropertyFlags != 0) {
        OldPropertyFlags = other.OldPropertyFlags;
      }
      if (other.OldPropertyType != 0) {
        OldPropertyType = other.OldPropertyType;
      }
      if (other.OldPropertyLength != 0) {
        OldPropertyLength = other.OldPropertyLength;
      }
    }

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // The loop runs until ReadTag returns 0 at the end of the input. Repeated fields keep their
      // last value, and unmatched tags are skipped by the default case and discarded.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 8: {
            PropertyId = input.ReadInt32();
            break;
          }
          case 18: {
            PropertyName = input.ReadString();
            break;
          }
          case 24: {
            PropertyFlags = input.ReadInt32();
            break;
          }
          case 32: {
            PropertyType = input.ReadInt32();
            break;
          }
          case 40: {
            PropertyLength = input.ReadInt32();
            break;
          }
          case 50: {
            OldPropertyName = input.ReadString();
            break;
          }
          case 56: {
            OldPropertyFlags = input.ReadInt32();
            break;
          }
          case 64: {
            OldPropertyType = input.ReadInt32();
            break;
          }
          case 72: {
            OldPropertyLength = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  /// <summary>Set DB option activity.</summary>
  public sealed class SetDBOptionActivityMessage : pb::IMessage<SetDBOptionActivityMessage> {
    /// <summary>
    /// Shared parser for the three-string option message. Parsed instances start with every string
    /// empty.
    /// </summary>
    private static readonly pb::MessageParser<SetDBOptionActivityMessage> _parser = new pb::MessageParser<SetDBOptionActivityMessage>(() => new SetDBOptionActivityMessage());
    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<SetDBOptionActivityMessage> Parser { get { return _parser; } }

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Entry 7 of the ActivitiesReflection message-type list, after the two classes above.
      get { return global::Obnevio.RepositoryAccess.Activity.ActivitiesReflection.Descriptor.MessageTypes[7]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public SetDBOptionActivityMessage() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public SetDBOptionActivityMessage(SetDBOptionActivityMessage other) : this() {
      // All three fields are immutable strings, so copying the references gives an independent
      // copy.
      dboptionName_ = other.dboptionName_;
      oldDboptionValue_ = other.oldDboptionValue_;
      newDboptionValue_ = other.newDboptionValue_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public SetDBOptionActivityMessage Clone() {
      return new SetDBOptionActivityMessage(this);
    }

    /// <summary>Field number for the "dboptionName" field.</summary>
    public const int DboptionNameFieldNumber = 1;
    /// <summary>
    /// An empty name or value is indistinguishable on the wire from one never set, because empty
    /// strings are not written.
    /// </summary>
    private string dboptionName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string DboptionName {
      get { return dboptionName_; }
      set {
        dboptionName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "oldDboptionValue" field.</summary>
    public const int OldDboptionValueFieldNumber = 2;
    private string oldDboptionValue_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string OldDboptionValue {
      get { return oldDboptionValue_; }
      set {
        oldDboptionValue_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "newDboptionValue" field.</summary>
    public const int NewDboptionValueFieldNumber = 3;
    private string newDboptionValue_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string NewDboptionValue {
      get { return newDboptionValue_; }
      set {
        newDboptionValue_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as SetDBOptionActivityMessage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(SetDBOptionActivityMessage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Equality is an ordinal comparison of the three strings, in field-number order.
      if (DboptionName != other.DboptionName) return false;
      if (OldDboptionValue != other.OldDboptionValue) return false;
      if (NewDboptionValue != other.NewDboptionValue) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // An instance whose three strings are all empty hashes to 1.
      int hash = 1;
      if (DboptionName.Length != 0) hash ^= DboptionName.GetHashCode();
      if (OldDboptionValue.Length != 0) hash ^= OldDboptionValue.GetHashCode();
      if (NewDboptionValue.Length != 0) hash ^= NewDboptionValue.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // All three fields are length-delimited strings, so the tags are 1 * 8 + 2 = 10, 2 * 8 + 2 =
      // 18 and 3 * 8 + 2 = 26.
      if (DboptionName.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(DboptionName);
      }
      if (OldDboptionValue.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(OldDboptionValue);
      }
      if (NewDboptionValue.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(NewDboptionValue);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Each non-empty string costs a one-byte tag, a varint length and its UTF-8 bytes. For
      // example, a name of 4 ASCII characters adds 1 + 1 + 4 = 6.
      int size = 0;
      if (DboptionName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DboptionName);
      }
      if (OldDboptionValue.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(OldDboptionValue);
      }
      if (NewDboptionValue.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(NewDboptionValue);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(SetDBOptionActivityMessage other) {
      // Only non-empty strings from other are copied, so merging cannot reset a value to "". A
      // null argument returns with nothing changed.
      if (other == null) {
        return;
      }
      if (other.DboptionName.Length != 0) {
        DboptionName = other.DboptionName;
      }
      if (other.OldDboptionValue.Length != 0) {
        OldDboptionValue = other.OldDboptionValue;
      }
      if (other.NewDboptionValue.Length != 0) {
        NewDboptionValue = other.NewDboptionValue;
      }
    }

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // The loop stops when ReadTag returns 0. A repeated string keeps its last occurrence, and
      // unknown or mismatched tags are skipped.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            DboptionName = input.ReadString();
            break;
          }
          case 18: {
            OldDboptionValue = input.ReadString();
            break;
          }
          case 26: {
            NewDboptionValue = input.ReadString();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
