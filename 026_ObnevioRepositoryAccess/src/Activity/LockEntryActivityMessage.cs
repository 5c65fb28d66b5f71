/*
 * Holds the ten fields of a lock-entry activity record and converts them to and from the protobuf
 * binary wire format. Parser builds an empty instance and fills it through
 * MergeFrom(CodedInputStream), while WriteTo and CalculateSize walk the same fields in the same
 * order, so the two must stay in step whenever a field is added or its encoding changes. Every
 * field left at its default (empty string or bytes, zero, false) is skipped when writing, sizing,
 * hashing and merging. As a result, a default value and an absent field look the same on the wire.
 * Descriptor ties the class to the reflection data of the shared activities schema.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
namespace Obnevio.RepositoryAccess.Activity {
#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
public sealed class LockEntryActivityMessage : pb::IMessage<LockEntryActivityMessage>
{
  /// <summary>
  /// One shared parser; its factory gives each parse a fresh empty message, so parsed instances
  /// never share state.
  /// </summary>
  private static readonly pb::MessageParser<LockEntryActivityMessage> _parser = new pb::MessageParser<LockEntryActivityMessage>(() => new LockEntryActivityMessage());

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public static pb::MessageParser<LockEntryActivityMessage> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 12 is this message's position in the message list of the generated file descriptor;
    // reordering messages in the schema changes it.
    get { return global::Obnevio.RepositoryAccess.Activity.ActivitiesReflection.Descriptor.MessageTypes[12]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public LockEntryActivityMessage() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public LockEntryActivityMessage(LockEntryActivityMessage other) : this() {
    // Strings and ByteStrings are immutable in Google.Protobuf, so copying references gives a
    // clone that edits to the original cannot reach.
    path_ = other.path_;
    entryId_ = other.entryId_;
    parentId_ = other.parentId_;
    etype_ = other.etype_;
    uuid_ = other.uuid_;
    lockToken_ = other.lockToken_;
    timeout_ = other.timeout_;
    scope_ = other.scope_;
    depth_ = other.depth_;
    isPersistent_ = other.isPersistent_;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public LockEntryActivityMessage Clone() {
    return new LockEntryActivityMessage(this);
  }

  /// <summary>Field number for the "path" field.</summary>
  public const int PathFieldNumber = 1;
  private string path_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string Path {
    get { return path_; }
    set {
      // CheckNotNull throws ArgumentNullException on null, so Path is never null and the Length
      // checks below never need a null guard.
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
  /// <summary>
  /// Starts as ByteString.Empty rather than null, keeping the invariant that Uuid and LockToken are
  /// always non-null.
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

  /// <summary>Field number for the "lock_token" field.</summary>
  public const int LockTokenFieldNumber = 6;
  private pb::ByteString lockToken_ = pb::ByteString.Empty;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public pb::ByteString LockToken {
    get { return lockToken_; }
    set {
      lockToken_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "timeout" field.</summary>
  public const int TimeoutFieldNumber = 7;
  private int timeout_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Timeout {
    get { return timeout_; }
    set {
      timeout_ = value;
    }
  }

  /// <summary>Field number for the "scope" field.</summary>
  public const int ScopeFieldNumber = 8;
  private int scope_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Scope {
    get { return scope_; }
    set {
      scope_ = value;
    }
  }

  /// <summary>Field number for the "depth" field.</summary>
  public const int DepthFieldNumber = 9;
  private int depth_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Depth {
    get { return depth_; }
    set {
      depth_ = value;
    }
  }

  /// <summary>Field number for the "is_persistent" field.</summary>
  public const int IsPersistentFieldNumber = 10;
  private bool isPersistent_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool IsPersistent {
    get { return isPersistent_; }
    set {
      isPersistent_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // A null or a different type fails the cast and falls into the null branch of the typed
    // overload, returning false.
    return Equals(other as LockEntryActivityMessage);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(LockEntryActivityMessage other) {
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
    // ByteString's operator compares contents, so two separately parsed but equal byte sequences
    // count as equal.
    if (Uuid != other.Uuid) return false;
    if (LockToken != other.LockToken) return false;
    if (Timeout != other.Timeout) return false;
    if (Scope != other.Scope) return false;
    if (Depth != other.Depth) return false;
    if (IsPersistent != other.IsPersistent) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // Default-valued fields are left out of the hash, matching WriteTo, which also omits them;
    // equal messages still hash the same because Equals compares defaults directly.
    if (Path.Length != 0) hash ^= Path.GetHashCode();
    if (EntryId != 0) hash ^= EntryId.GetHashCode();
    if (ParentId != 0) hash ^= ParentId.GetHashCode();
    if (Etype != 0) hash ^= Etype.GetHashCode();
    if (Uuid.Length != 0) hash ^= Uuid.GetHashCode();
    if (LockToken.Length != 0) hash ^= LockToken.GetHashCode();
    if (Timeout != 0) hash ^= Timeout.GetHashCode();
    if (Scope != 0) hash ^= Scope.GetHashCode();
    if (Depth != 0) hash ^= Depth.GetHashCode();
    if (IsPersistent != false) hash ^= IsPersistent.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Produces JSON text for debugging, not the binary form WriteTo emits.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public void WriteTo(pb::CodedOutputStream output) {
    if (Path.Length != 0) {
      // Each raw tag is (field number << 3) | wire type; 10 is field 1 with wire type 2
      // (length-delimited), followed by the UTF-8 length and bytes.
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
      // Tag 32 is field 4 with wire type 0 (varint).
      output.WriteRawTag(32);
      // Etype uses zigzag encoding, so small negative values stay short; the reader must use
      // ReadSInt32 to match.
      output.WriteSInt32(Etype);
    }
    if (Uuid.Length != 0) {
      output.WriteRawTag(42);
      output.WriteBytes(Uuid);
    }
    if (LockToken.Length != 0) {
      output.WriteRawTag(50);
      output.WriteBytes(LockToken);
    }
    if (Timeout != 0) {
      // Zigzag example: Timeout = -1 encodes as varint 1, one byte, whereas WriteInt32(-1) would
      // take ten bytes because negative int32 values are sign-extended to 64 bits.
      output.WriteRawTag(56);
      output.WriteSInt32(Timeout);
    }
    if (Scope != 0) {
      output.WriteRawTag(64);
      output.WriteInt32(Scope);
    }
    if (Depth != 0) {
      output.WriteRawTag(72);
      output.WriteInt32(Depth);
    }
    if (IsPersistent != false) {
      // Tag 80 is field 10 with wire type 0; only true is ever written.
      output.WriteRawTag(80);
      output.WriteBool(IsPersistent);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    // Must match the bytes WriteTo produces exactly, since callers use it to size buffers before
    // writing.
    int size = 0;
    if (Path.Length != 0) {
      // The leading 1 is the tag byte; every tag here is below 128, so each fits in a single
      // varint byte. For example, Path "ab" adds 1 + (1 length byte + 2) = 4.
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
    if (LockToken.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(LockToken);
    }
    if (Timeout != 0) {
      size += 1 + pb::CodedOutputStream.ComputeSInt32Size(Timeout);
    }
    if (Scope != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Scope);
    }
    if (Depth != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Depth);
    }
    if (IsPersistent != false) {
      // One tag byte plus one byte for the encoded true value.
      size += 1 + 1;
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(LockEntryActivityMessage other) {
    // Merging from null is a no-op rather than an error.
    if (other == null) {
      return;
    }
    // Only non-default values overwrite, so merging cannot reset a field back to empty, zero or
    // false.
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
    if (other.LockToken.Length != 0) {
      LockToken = other.LockToken;
    }
    if (other.Timeout != 0) {
      Timeout = other.Timeout;
    }
    if (other.Scope != 0) {
      Scope = other.Scope;
    }
    if (other.Depth != 0) {
      Depth = other.Depth;
    }
    if (other.IsPersistent != false) {
      IsPersistent = other.IsPersistent;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CLSCompliant(false)]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop; repeated tags simply overwrite,
    // so the last value for a field wins.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        // Unknown tags are skipped and not kept, so a message parsed and rewritten here loses
        // fields it does not define.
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
        // Case values must mirror the tags and encodings in WriteTo; reading Etype with ReadInt32
        // instead would misdecode zigzag values, for example turning -1 (sent as 1) into 1.
        case 32: {
          Etype = input.ReadSInt32();
          break;
        }
        case 42: {
          Uuid = input.ReadBytes();
          break;
        }
        case 50: {
          LockToken = input.ReadBytes();
          break;
        }
        case 56: {
          Timeout = input.ReadSInt32();
          break;
        }
        case 64: {
          Scope = input.ReadInt32();
          break;
        }
        case 72: {
          Depth = input.ReadInt32();
          break;
        }
        case 80: {
          IsPersistent = input.ReadBool();
          break;
        }
      }
    }
  }

}
#endregion
}
#endregion
