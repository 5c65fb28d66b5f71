/*
 * Holds nine fields describing an entry and a swap of its pset: the entry's path, ids, type code
 * and uuid, plus the id and name of both the old and the new pset. It also converts them to and
 * from the protobuf binary format. Writing goes through CalculateSize and then WriteTo; the two
 * must agree on which default fields are skipped and on ascending field order. Reading goes
 * through Parser, which starts from an empty instance and fills it through
 * MergeFrom(CodedInputStream). Clone, Equals and GetHashCode each cover exactly the nine backing
 * fields.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obnevio.RepositoryAccess.Activity {

  /// <summary>
  /// Activity message for the case where an entry's template is changed.
  /// </summary>
  public sealed class SetEntryPropsetActivityMessage : pb::IMessage<SetEntryPropsetActivityMessage>
      , pb::IDeepCloneable<SetEntryPropsetActivityMessage>, global::System.IEquatable<SetEntryPropsetActivityMessage> {
    /// <summary>
    /// The factory gives every parse a fresh default instance, so one parser instance can be reused
    /// for any number of messages.
    /// </summary>
    private static readonly pb::MessageParser<SetEntryPropsetActivityMessage> _parser = new pb::MessageParser<SetEntryPropsetActivityMessage>(() => new SetEntryPropsetActivityMessage());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CLSCompliant(false)]
    public static pb::MessageParser<SetEntryPropsetActivityMessage> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CLSCompliant(false)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 4 selects this type in the ActivitiesReflection file descriptor's message list;
      // reflection-based tools such as JsonFormatter read the field layout from it.
      get { return ActivitiesReflection.Descriptor.MessageTypes[4]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public SetEntryPropsetActivityMessage() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public SetEntryPropsetActivityMessage(SetEntryPropsetActivityMessage other) : this() {
      path_ = other.path_;
      entryId_ = other.entryId_;
      parentId_ = other.parentId_;
      etype_ = other.etype_;
      uuid_ = other.uuid_;
      oldPsetId_ = other.oldPsetId_;
      oldPsetName_ = other.oldPsetName_;
      newPsetId_ = other.newPsetId_;
      newPsetName_ = other.newPsetName_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public SetEntryPropsetActivityMessage Clone() {
      return new SetEntryPropsetActivityMessage(this);
    }

    /// <summary>Field number for the "path" field.</summary>
    public const int PathFieldNumber = 1;
    /// <summary>
    /// Defaults to empty rather than null; the CheckNotNull setter keeps it that way, so the Length
    /// checks in serialization, merging and hashing never meet null.
    /// </summary>
    private string path_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string Path {
      get { return path_; }
      set {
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
    /// An empty uuid is the unset state and is left out of the wire output and the hash.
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

    /// <summary>Field number for the "oldPsetId" field.</summary>
    public const int OldPsetIdFieldNumber = 6;
    private int oldPsetId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int OldPsetId {
      get { return oldPsetId_; }
      set {
        oldPsetId_ = value;
      }
    }

    /// <summary>Field number for the "oldPsetName" field.</summary>
    public const int OldPsetNameFieldNumber = 7;
    /// <summary>
    /// Like NewPsetName, this only accepts non-null values; an empty name means absent and is not
    /// serialized.
    /// </summary>
    private string oldPsetName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string OldPsetName {
      get { return oldPsetName_; }
      set {
        oldPsetName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "newPsetId" field.</summary>
    public const int NewPsetIdFieldNumber = 8;
    private int newPsetId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int NewPsetId {
      get { return newPsetId_; }
      set {
        newPsetId_ = value;
      }
    }

    /// <summary>Field number for the "newPsetName" field.</summary>
    public const int NewPsetNameFieldNumber = 9;
    private string newPsetName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string NewPsetName {
      get { return newPsetName_; }
      set {
        newPsetName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as SetEntryPropsetActivityMessage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(SetEntryPropsetActivityMessage other) {
      // Null, or a different type cast to null by Equals(object), compares unequal.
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
      // ByteString inequality compares the bytes themselves, so equal contents match even in
      // different instances.
      if (Uuid != other.Uuid) return false;
      if (OldPsetId != other.OldPsetId) return false;
      if (OldPsetName != other.OldPsetName) return false;
      if (NewPsetId != other.NewPsetId) return false;
      if (NewPsetName != other.NewPsetName) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      // XORs the hash of each non-default field onto a seed of 1. Skipping default fields keeps
      // equal messages hashing alike, since Equals treats two default fields as equal.
      int hash = 1;
      if (Path.Length != 0) hash ^= Path.GetHashCode();
      if (EntryId != 0) hash ^= EntryId.GetHashCode();
      if (ParentId != 0) hash ^= ParentId.GetHashCode();
      if (Etype != 0) hash ^= Etype.GetHashCode();
      if (Uuid.Length != 0) hash ^= Uuid.GetHashCode();
      if (OldPsetId != 0) hash ^= OldPsetId.GetHashCode();
      if (OldPsetName.Length != 0) hash ^= OldPsetName.GetHashCode();
      if (NewPsetId != 0) hash ^= NewPsetId.GetHashCode();
      if (NewPsetName.Length != 0) hash ^= NewPsetName.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CLSCompliant(false)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Tags pack field number and wire type as (number << 3) | type. For example, 10 is field 1
      // length-delimited, and 48 is field 6 as a varint. Fields holding zero or an empty value are
      // left out.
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
        // Etype alone uses zigzag sint32 encoding. For example, -1 becomes 1 and 1 becomes 2, so
        // small negatives stay one byte.
        output.WriteSInt32(Etype);
      }
      if (Uuid.Length != 0) {
        output.WriteRawTag(42);
        output.WriteBytes(Uuid);
      }
      if (OldPsetId != 0) {
        output.WriteRawTag(48);
        output.WriteInt32(OldPsetId);
      }
      if (OldPsetName.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(OldPsetName);
      }
      if (NewPsetId != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(NewPsetId);
      }
      if (NewPsetName.Length != 0) {
        // Field 9 here is a string and still uses tag 74, since strings and bytes share wire type
        // 2.
        output.WriteRawTag(74);
        output.WriteString(NewPsetName);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      // Adds one tag byte per present field, since all field numbers are below 16, plus the
      // value's encoded size. Example: OldPsetName "ab" adds 1 + (1 + 2) = 4, and NewPsetId 5 adds
      // 1 + 1 = 2. Any change to WriteTo's conditions must be repeated here.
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
      if (OldPsetId != 0) {
        // A negative int32 is sign-extended before varint encoding and therefore takes ten bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(OldPsetId);
      }
      if (OldPsetName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(OldPsetName);
      }
      if (NewPsetId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(NewPsetId);
      }
      if (NewPsetName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(NewPsetName);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(SetEntryPropsetActivityMessage other) {
      // Merging from null leaves this instance unchanged.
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
      // Only a non-zero OldPsetId is copied, so a merge cannot clear an id already set here;
      // direct assignment is needed for that.
      if (other.OldPsetId != 0) {
        OldPsetId = other.OldPsetId;
      }
      if (other.OldPsetName.Length != 0) {
        OldPsetName = other.OldPsetName;
      }
      if (other.NewPsetId != 0) {
        NewPsetId = other.NewPsetId;
      }
      if (other.NewPsetName.Length != 0) {
        NewPsetName = other.NewPsetName;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CLSCompliant(false)]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // The loop ends when ReadTag returns 0, at end of input or at the enclosing length limit.
      // Repeated occurrences of a field overwrite earlier ones.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognized tags are consumed and dropped. This includes a known field number sent
            // with the wrong wire type, because cases match the full tag value.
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
            // Read as zigzag, to match WriteSInt32 in WriteTo.
            Etype = input.ReadSInt32();
            break;
          }
          case 42: {
            Uuid = input.ReadBytes();
            break;
          }
          case 48: {
            OldPsetId = input.ReadInt32();
            break;
          }
          case 58: {
            OldPsetName = input.ReadString();
            break;
          }
          case 64: {
            NewPsetId = input.ReadInt32();
            break;
          }
          case 74: {
            // Parsed as UTF-8 text, unlike field 9 of ModifyPropvalActivityMessage, which is raw
            // bytes under the same tag.
            NewPsetName = input.ReadString();
            break;
          }
        }
      }
    }

  }

}

#endregion
