#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obnevio.RepositoryAccess.Activity {
#region Messages
/// <summary>
/// Wire message for a release activity on an entry, with twelve scalar fields numbered 1 to 12.
/// Each field has a public FieldNumber constant that must stay in step with the tags used in
/// WriteTo and MergeFrom.
/// </summary>
public sealed class ReleaseEntryActivityMessage : pb::IMessage<ReleaseEntryActivityMessage>
{
  /// <summary>
  /// Shared parser whose factory makes a fresh empty message and then fills it through
  /// MergeFrom(CodedInputStream), as in ReleaseEntryActivityMessage.Parser.ParseFrom(bytes).
  /// </summary>
  private static readonly pb::MessageParser<ReleaseEntryActivityMessage> _parser = new pb::MessageParser<ReleaseEntryActivityMessage>(() => new ReleaseEntryActivityMessage());
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public static pb::MessageParser<ReleaseEntryActivityMessage> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public static pbr::MessageDescriptor Descriptor {
    // Looks up the descriptor at position 8 in the message types of the activities file
    // descriptor. The index has to match this message's place in that list, or reflection and JSON
    // formatting would describe the wrong fields.
    get { return global::Obnevio.RepositoryAccess.Activity.ActivitiesReflection.Descriptor.MessageTypes[8]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    // Explicit interface implementation that returns the static descriptor, so code holding the
    // message as IMessage sees the same field layout.
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ReleaseEntryActivityMessage() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ReleaseEntryActivityMessage(ReleaseEntryActivityMessage other) : this() {
    path_ = other.path_;
    entryId_ = other.entryId_;
    parentId_ = other.parentId_;
    etype_ = other.etype_;
    uuid_ = other.uuid_;
    events_ = other.events_;
    minAsn_ = other.minAsn_;
    maxAsn_ = other.maxAsn_;
    activityCount_ = other.activityCount_;
    isVersioned_ = other.isVersioned_;
    isIndexed_ = other.isIndexed_;
    lockToken_ = other.lockToken_;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ReleaseEntryActivityMessage Clone() {
    return new ReleaseEntryActivityMessage(this);
  }

  /// <summary>Field number for the "path" field.</summary>
  public const int PathFieldNumber = 1;
  /// <summary>
  /// Starts as the empty string rather than null, so the Length checks in WriteTo, CalculateSize
  /// and GetHashCode can run on a new message without a null test.
  /// </summary>
  private string path_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string Path {
    get { return path_; }
    set {
      // A null value is rejected with ArgumentNullException. To clear the path, assign an empty
      // string, which is then not written.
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
  /// Encoded as sint32 (ZigZag), unlike EntryId and ParentId, so a small negative Etype stays short
  /// on the wire. For example, -1 becomes 1 and takes one byte, while -1 as plain int32 takes ten.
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
  /// The ByteString.Empty default plays the same role as the empty path: a zero-length Uuid counts
  /// as unset and is skipped on write.
  /// </summary>
  private pb::ByteString uuid_ = pb::ByteString.Empty;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public pb::ByteString Uuid {
    get { return uuid_; }
    set {
      uuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "events" field.</summary>
  public const int EventsFieldNumber = 6;
  /// <summary>
  /// Sent as sfixed32, so it takes four bytes after the tag whatever its value. This is why
  /// CalculateSize adds a flat 1 + 4 instead of calling a compute helper.
  /// </summary>
  private int events_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Events {
    get { return events_; }
    set {
      events_ = value;
    }
  }

  /// <summary>Field number for the "minAsn" field.</summary>
  public const int MinAsnFieldNumber = 7;
  /// <summary>
  /// MinAsn and MaxAsn are plain int64 varints, so a negative value costs ten bytes after its tag,
  /// while a small positive one costs one.
  /// </summary>
  private long minAsn_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public long MinAsn {
    get { return minAsn_; }
    set {
      minAsn_ = value;
    }
  }

  /// <summary>Field number for the "maxAsn" field.</summary>
  public const int MaxAsnFieldNumber = 8;
  private long maxAsn_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public long MaxAsn {
    get { return maxAsn_; }
    set {
      maxAsn_ = value;
    }
  }

  /// <summary>Field number for the "activityCount" field.</summary>
  public const int ActivityCountFieldNumber = 9;
  private int activityCount_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int ActivityCount {
    get { return activityCount_; }
    set {
      activityCount_ = value;
    }
  }

  /// <summary>Field number for the "isVersioned" field.</summary>
  public const int IsVersionedFieldNumber = 10;
  private bool isVersioned_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool IsVersioned {
    get { return isVersioned_; }
    set {
      isVersioned_ = value;
    }
  }

  /// <summary>Field number for the "isIndexed" field.</summary>
  public const int IsIndexedFieldNumber = 11;
  private bool isIndexed_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool IsIndexed {
    get { return isIndexed_; }
    set {
      isIndexed_ = value;
    }
  }

  /// <summary>Field number for the "lockToken" field.</summary>
  public const int LockTokenFieldNumber = 12;
  /// <summary>
  /// LockToken is held as raw bytes. Equals compares it by content, and an empty token counts as
  /// absent on the wire.
  /// </summary>
  private pb::ByteString lockToken_ = pb::ByteString.Empty;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public pb::ByteString LockToken {
    get { return lockToken_; }
    set {
      lockToken_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // The as cast turns a null argument or an object of any other type into null, which the typed
    // overload reports as unequal.
    return Equals(other as ReleaseEntryActivityMessage);
  }

  /// <summary>
  /// Value equality, checked field by field in field-number order, returning false at the first
  /// mismatch. String and ByteString fields use their overloaded equality operators, so contents
  /// are compared rather than references.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(ReleaseEntryActivityMessage other) {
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
    if (Uuid != other.Uuid) return false;
    if (Events != other.Events) return false;
    if (MinAsn != other.MinAsn) return false;
    if (MaxAsn != other.MaxAsn) return false;
    if (ActivityCount != other.ActivityCount) return false;
    if (IsVersioned != other.IsVersioned) return false;
    if (IsIndexed != other.IsIndexed) return false;
    if (LockToken != other.LockToken) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Starts at 1 and XORs in the hash of each non-default field, so a message with all defaults
    // hashes to 1, and equal messages hash equally because they skip the same fields. For example,
    // EntryId 5 with everything else at its default gives 1 ^ 5 = 4.
    int hash = 1;
    if (Path.Length != 0) hash ^= Path.GetHashCode();
    if (EntryId != 0) hash ^= EntryId.GetHashCode();
    if (ParentId != 0) hash ^= ParentId.GetHashCode();
    if (Etype != 0) hash ^= Etype.GetHashCode();
    if (Uuid.Length != 0) hash ^= Uuid.GetHashCode();
    if (Events != 0) hash ^= Events.GetHashCode();
    if (MinAsn != 0L) hash ^= MinAsn.GetHashCode();
    if (MaxAsn != 0L) hash ^= MaxAsn.GetHashCode();
    if (ActivityCount != 0) hash ^= ActivityCount.GetHashCode();
    if (IsVersioned != false) hash ^= IsVersioned.GetHashCode();
    if (IsIndexed != false) hash ^= IsIndexed.GetHashCode();
    if (LockToken.Length != 0) hash ^= LockToken.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Renders the message as JSON text built from the descriptor, for logging and debugging.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public void WriteTo(pb::CodedOutputStream output) {
    // Each tag byte is (field number << 3) | wire type. For example, 10 is field 1 with
    // length-delimited type 2, 16 is field 2 as a varint, 53 is field 6 with fixed32 type 5, and
    // 98 is field 12 length-delimited. Fields are written in field-number order and only when they
    // differ from their default.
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
      // WriteSInt32 applies ZigZag and pairs with ReadSInt32 in MergeFrom; both sides have to use
      // the same encoding or Etype values read back wrong.
      output.WriteSInt32(Etype);
    }
    if (Uuid.Length != 0) {
      output.WriteRawTag(42);
      output.WriteBytes(Uuid);
    }
    if (Events != 0) {
      output.WriteRawTag(53);
      output.WriteSFixed32(Events);
    }
    if (MinAsn != 0L) {
      output.WriteRawTag(56);
      output.WriteInt64(MinAsn);
    }
    if (MaxAsn != 0L) {
      output.WriteRawTag(64);
      output.WriteInt64(MaxAsn);
    }
    if (ActivityCount != 0) {
      output.WriteRawTag(72);
      output.WriteInt32(ActivityCount);
    }
    if (IsVersioned != false) {
      output.WriteRawTag(80);
      output.WriteBool(IsVersioned);
    }
    if (IsIndexed != false) {
      output.WriteRawTag(88);
      output.WriteBool(IsIndexed);
    }
    if (LockToken.Length != 0) {
      output.WriteRawTag(98);
      output.WriteBytes(LockToken);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    // Sums, for each field WriteTo would emit, one tag byte plus the encoded value. For example,
    // Path "ab" gives 1 + ComputeStringSize = 1 + (1 length byte + 2) = 4. Any field added to
    // WriteTo needs a matching term here, because the protobuf library sizes buffers and length
    // prefixes from this result.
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
    if (Events != 0) {
      // Fixed width of 1 tag byte plus 4 payload bytes, matching WriteSFixed32 in WriteTo.
      size += 1 + 4;
    }
    if (MinAsn != 0L) {
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(MinAsn);
    }
    if (MaxAsn != 0L) {
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(MaxAsn);
    }
    if (ActivityCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(ActivityCount);
    }
    if (IsVersioned != false) {
      // A true bool costs one tag byte plus one byte holding 1; false is not written at all.
      size += 1 + 1;
    }
    if (IsIndexed != false) {
      size += 1 + 1;
    }
    if (LockToken.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(LockToken);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(ReleaseEntryActivityMessage other) {
    // A null argument merges nothing and returns without error.
    if (other == null) {
      return;
    }
    // Under proto3 merge rules, a field from other overwrites this one only when other holds a
    // non-default value, so merging can't reset a field to zero, false or empty. For example,
    // merging an other with EntryId 0 into a message with EntryId 7 leaves 7.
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
    if (other.Events != 0) {
      Events = other.Events;
    }
    if (other.MinAsn != 0L) {
      MinAsn = other.MinAsn;
    }
    if (other.MaxAsn != 0L) {
      MaxAsn = other.MaxAsn;
    }
    if (other.ActivityCount != 0) {
      ActivityCount = other.ActivityCount;
    }
    if (other.IsVersioned != false) {
      IsVersioned = other.IsVersioned;
    }
    if (other.IsIndexed != false) {
      IsIndexed = other.IsIndexed;
    }
    if (other.LockToken.Length != 0) {
      LockToken = other.LockToken;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // Reads tags until ReadTag returns 0 at the end of input. A field seen twice keeps the last
    // value read.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // Unknown tags are skipped and dropped, not kept. A known field number that arrives with
          // another wire type also lands here: field 6 sent as a varint (tag 48, as
          // DigitalSignatureActivityMessage writes SignatureId) is skipped rather than read into
          // Events.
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
        // Tag 53 is field 6 with wire type 5, read as four little-endian bytes holding a signed
        // value.
        case 53: {
          Events = input.ReadSFixed32();
          break;
        }
        case 56: {
          MinAsn = input.ReadInt64();
          break;
        }
        case 64: {
          MaxAsn = input.ReadInt64();
          break;
        }
        case 72: {
          ActivityCount = input.ReadInt32();
          break;
        }
        case 80: {
          IsVersioned = input.ReadBool();
          break;
        }
        case 88: {
          IsIndexed = input.ReadBool();
          break;
        }
        case 98: {
          LockToken = input.ReadBytes();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Wire message for a digital signature activity. It has the same first five fields as
/// ReleaseEntryActivityMessage, with identical tags and encodings, plus SignatureId as field 6.
/// Bytes of either message with only fields 1 to 5 set parse into the other with those fields
/// intact.
/// </summary>
public sealed class DigitalSignatureActivityMessage : pb::IMessage<DigitalSignatureActivityMessage>
{
  private static readonly pb::MessageParser<DigitalSignatureActivityMessage> _parser = new pb::MessageParser<DigitalSignatureActivityMessage>(() => new DigitalSignatureActivityMessage());
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public static pb::MessageParser<DigitalSignatureActivityMessage> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public static pbr::MessageDescriptor Descriptor {
    // Position 9 in the same descriptor list. As with the release message, the index must match
    // this message's place in that list.
    get { return global::Obnevio.RepositoryAccess.Activity.ActivitiesReflection.Descriptor.MessageTypes[9]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public DigitalSignatureActivityMessage() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public DigitalSignatureActivityMessage(DigitalSignatureActivityMessage other) : this() {
    path_ = other.path_;
    entryId_ = other.entryId_;
    parentId_ = other.parentId_;
    etype_ = other.etype_;
    uuid_ = other.uuid_;
    signatureId_ = other.signatureId_;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public DigitalSignatureActivityMessage Clone() {
    return new DigitalSignatureActivityMessage(this);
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
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public pb::ByteString Uuid {
    get { return uuid_; }
    set {
      uuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "signatureId" field.</summary>
  public const int SignatureIdFieldNumber = 6;
  /// <summary>
  /// Field 6 here is a plain int32 varint (tag 48), while field 6 of the release message is the
  /// sfixed32 Events (tag 53), so the two field-6 values don't carry over between the types on the
  /// wire.
  /// </summary>
  private int signatureId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int SignatureId {
    get { return signatureId_; }
    set {
      signatureId_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // As in the release message, null or a different type compares unequal through the as cast.
    return Equals(other as DigitalSignatureActivityMessage);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(DigitalSignatureActivityMessage other) {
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
    // Uuid is compared by byte content through ByteString equality.
    if (Uuid != other.Uuid) return false;
    if (SignatureId != other.SignatureId) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Uses the same XOR scheme as the release message: it starts at 1 and folds in only
    // non-default fields. For example, SignatureId 3 alone gives 1 ^ 3 = 2.
    int hash = 1;
    if (Path.Length != 0) hash ^= Path.GetHashCode();
    if (EntryId != 0) hash ^= EntryId.GetHashCode();
    if (ParentId != 0) hash ^= ParentId.GetHashCode();
    if (Etype != 0) hash ^= Etype.GetHashCode();
    if (Uuid.Length != 0) hash ^= Uuid.GetHashCode();
    if (SignatureId != 0) hash ^= SignatureId.GetHashCode();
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
    // Tag 48 is field 6 with varint wire type 0. A negative SignatureId written as int32 takes ten
    // bytes after the tag.
    if (SignatureId != 0) {
      output.WriteRawTag(48);
      output.WriteInt32(SignatureId);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    // Mirrors WriteTo term by term. For example, SignatureId 300 alone gives 1 tag byte + 2 varint
    // bytes = 3.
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
    if (SignatureId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SignatureId);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(DigitalSignatureActivityMessage other) {
    // A null argument leaves this message unchanged.
    if (other == null) {
      return;
    }
    // As in the release message, only non-default values from other overwrite this message's
    // fields.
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
    if (other.SignatureId != 0) {
      SignatureId = other.SignatureId;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // Reads until ReadTag yields 0. Unrecognised tags, including the release message's tag 53 and
    // its fields 7 to 12, are skipped, so parsing a release message as this type keeps just fields
    // 1 to 5.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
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
          // Read with ZigZag decoding to match WriteSInt32. This is the same pairing the release
          // message uses, which is what lets field 4 move between the two types.
          Etype = input.ReadSInt32();
          break;
        }
        case 42: {
          Uuid = input.ReadBytes();
          break;
        }
        case 48: {
          SignatureId = input.ReadInt32();
          break;
        }
      }
    }
  }
}

#endregion

}

#endregion Designer generated code
