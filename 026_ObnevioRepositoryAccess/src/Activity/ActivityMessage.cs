/*
 * Holds one activity record as a protocol buffer message: seven scalar fields plus at most one
 * detail sub-message chosen from thirteen kinds, and converts it to and from the protobuf wire
 * format. The detail lives in a single object slot, details_, whose type is given by detailsCase_;
 * every detail setter writes both, and every detail getter checks the case before casting. Output
 * goes through CalculateSize and WriteTo, which skip scalars equal to zero or empty and emit only
 * the active detail; input goes through the static Parser or MergeFrom(CodedInputStream), which
 * reads tags until the input ends. Clone deep-copies the active detail, while
 * MergeFrom(ActivityMessage) copies non-default scalars and takes over the other message's detail
 * reference.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obnevio.RepositoryAccess.Activity {

  /// <summary>
  /// 
  ///  The representative of activity message stored in activities
  ///  It contains all the information of an activity message plus an activity details message
  ///  depends on the specific type of the activity.
  /// 
  /// </summary>
  public sealed class ActivityMessage : pb::IMessage<ActivityMessage> {
    /// <summary>
    /// The parser's factory supplies an empty ActivityMessage that parsing then fills through
    /// MergeFrom(CodedInputStream). One instance is shared by all callers through the Parser
    /// property.
    /// </summary>
    private static readonly pb::MessageParser<ActivityMessage> _parser = new pb::MessageParser<ActivityMessage>(() => new ActivityMessage());

    /// <summary>Field number for the "asn" field.</summary>
    public const int AsnFieldNumber = 1;
    /// <summary>
    /// Zero is the proto3 default for this int64, so a zero value is neither written by WriteTo nor
    /// copied by MergeFrom(ActivityMessage).
    /// </summary>
    private long asn_;

    /// <summary>Field number for the "when" field.</summary>
    public const int WhenFieldNumber = 2;
    private long when_;

    /// <summary>Field number for the "activity_type" field.</summary>
    public const int ActivityTypeFieldNumber = 3;
    private int activityType_;

    /// <summary>Field number for the "user_sid" field.</summary>
    public const int UserSidFieldNumber = 4;
    /// <summary>
    /// Starts as ByteString.Empty and the UserSid setter rejects null, so this field is never null
    /// and code can read UserSid.Length without a null check.
    /// </summary>
    private pb::ByteString userSid_ = pb::ByteString.Empty;

    /// <summary>Field number for the "session_id" field.</summary>
    public const int SessionIdFieldNumber = 5;
    private int sessionId_;

    /// <summary>Field number for the "application" field.</summary>
    public const int ApplicationFieldNumber = 6;
    private int application_;
    /// <summary>Field number for the "when_nano" field.</summary>
    public const int WhenNanoFieldNumber = 7;
    /// <summary>
    /// Written as fixed32, so a non-zero value always costs exactly four bytes on the wire,
    /// whatever its size.
    /// </summary>
    private uint whenNano_;

    /// <summary>Field number for the "entry_ns" field.</summary>
    public const int EntryNsFieldNumber = 10;

    /// <summary>Field number for the "migrate_entry" field.</summary>
    public const int MigrateEntryFieldNumber = 11;

    /// <summary>Field number for the "write_entry" field.</summary>
    public const int WriteEntryFieldNumber = 12;

    /// <summary>Field number for the "modify_propval" field.</summary>
    public const int ModifyPropvalFieldNumber = 13;

    /// <summary>Field number for the "set_propset" field.</summary>
    public const int SetPropsetFieldNumber = 14;

    /// <summary>Field number for the "tag_entry" field.</summary>
    public const int TagEntryFieldNumber = 15;

    /// <summary>Field number for the "modify_propdef" field.</summary>
    public const int ModifyPropdefFieldNumber = 16;

    /// <summary>Field number for the "dboption" field.</summary>
    public const int DboptionFieldNumber = 17;

    /// <summary>Field number for the "release" field.</summary>
    public const int ReleaseFieldNumber = 18;

    /// <summary>Field number for the "digital_signature" field.</summary>
    public const int DigitalSignatureFieldNumber = 19;

    /// <summary>Field number for the "versioning" field.</summary>
    public const int VersioningFieldNumber = 20;

    /// <summary>Field number for the "link_entry" field.</summary>
    public const int LinkEntryFieldNumber = 21;

    /// <summary>Field number for the "lock_entry" field.</summary>
    public const int LockEntryFieldNumber = 22;
    /// <summary>
    /// Holds the one active detail sub-message, or null when none is set. It must only be changed
    /// together with detailsCase_, because each getter casts it to the type that detailsCase_
    /// names.
    /// </summary>
    private object details_;
    /// <summary>Enum of possible cases for the "details" oneof.</summary>
    public enum DetailsOneofCase {
      /// <summary>
      /// None means no detail is set and details_ is null.
      /// </summary>
      None = 0,
      /// <summary>
      /// Each case value equals the field number of its detail, which is why GetHashCode can fold
      /// the case into the hash as a plain integer and why the values jump from 0 to 10.
      /// </summary>
      EntryNs = 10,
      MigrateEntry = 11,
      WriteEntry = 12,
      ModifyPropval = 13,
      SetPropset = 14,
      TagEntry = 15,
      ModifyPropdef = 16,
      Dboption = 17,
      Release = 18,
      DigitalSignature = 19,
      Versioning = 20,
      LinkEntry = 21,
      LockEntry = 22,
    }
    /// <summary>
    /// Decides which detail getter returns details_; all other detail getters return null.
    /// </summary>
    private DetailsOneofCase detailsCase_ = DetailsOneofCase.None;

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<ActivityMessage> Parser { get { return _parser; } }

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // The index must match this message's position in the message type list of the
      // ActivitiesReflection file descriptor, or reflection would describe a different message.
      get { return global::Obnevio.RepositoryAccess.Activity.ActivitiesReflection.Descriptor.MessageTypes[13]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Lets code that only holds the IMessage interface reach the same static descriptor.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ActivityMessage() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ActivityMessage(ActivityMessage other) : this() {
      // Scalars are copied by value; ByteString is immutable, so sharing the userSid_ instance
      // between the two messages cannot let one change the other.
      asn_ = other.asn_;
      when_ = other.when_;
      activityType_ = other.activityType_;
      userSid_ = other.userSid_;
      sessionId_ = other.sessionId_;
      application_ = other.application_;
      whenNano_ = other.whenNano_;
      // Only the active detail is cloned, which keeps the copy independent of the source. When the
      // source case is None no branch runs and the copy keeps its default None with a null
      // details_.
      switch (other.DetailsCase) {
        case DetailsOneofCase.EntryNs:
          EntryNs = other.EntryNs.Clone();
          break;
        case DetailsOneofCase.MigrateEntry:
          MigrateEntry = other.MigrateEntry.Clone();
          break;
        case DetailsOneofCase.WriteEntry:
          WriteEntry = other.WriteEntry.Clone();
          break;
        case DetailsOneofCase.ModifyPropval:
          ModifyPropval = other.ModifyPropval.Clone();
          break;
        case DetailsOneofCase.SetPropset:
          SetPropset = other.SetPropset.Clone();
          break;
        case DetailsOneofCase.TagEntry:
          TagEntry = other.TagEntry.Clone();
          break;
        case DetailsOneofCase.ModifyPropdef:
          ModifyPropdef = other.ModifyPropdef.Clone();
          break;
        case DetailsOneofCase.Dboption:
          Dboption = other.Dboption.Clone();
          break;
        case DetailsOneofCase.Release:
          Release = other.Release.Clone();
          break;
        case DetailsOneofCase.DigitalSignature:
          DigitalSignature = other.DigitalSignature.Clone();
          break;
        case DetailsOneofCase.Versioning:
          Versioning = other.Versioning.Clone();
          break;
        case DetailsOneofCase.LinkEntry:
          LinkEntry = other.LinkEntry.Clone();
          break;
        case DetailsOneofCase.LockEntry:
          LockEntry = other.LockEntry.Clone();
          break;
      }

    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ActivityMessage Clone() {
      // A deep copy through the copy constructor; edits to the clone's detail do not reach this
      // message.
      return new ActivityMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long Asn {
      get { return asn_; }
      set {
        asn_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long When {
      get { return when_; }
      set {
        when_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int ActivityType {
      get { return activityType_; }
      set {
        activityType_ = value;
      }
    }

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pb::ByteString UserSid {
      get { return userSid_; }
      set {
        // Assigning null throws here instead of storing it, keeping the never-null rule for
        // userSid_.
        userSid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int SessionId {
      get { return sessionId_; }
      set {
        sessionId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int Application {
      get { return application_; }
      set {
        application_ = value;
      }
    }

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public uint WhenNano {
      get { return whenNano_; }
      set {
        whenNano_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Obnevio.RepositoryAccess.Activity.EntryNamespaceActivityMessage EntryNs {
      // Returns null when another detail, or none, is active, so callers must check DetailsCase or
      // test for null before using the result.
      get { return detailsCase_ == DetailsOneofCase.EntryNs ? (global::Obnevio.RepositoryAccess.Activity.EntryNamespaceActivityMessage) details_ : null; }
      set {
        details_ = value;
        // Setting any detail replaces whatever detail was active before. Assigning null clears the
        // detail no matter which case was set: after WriteEntry = x and then EntryNs = null,
        // DetailsCase is None and the WriteEntry value is gone.
        detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.EntryNs;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Obnevio.RepositoryAccess.Activity.MigrateEntryActivityMessage MigrateEntry {
      // Same check-then-cast as EntryNs; a MigrateEntry read while, say, TagEntry is active gives
      // null rather than an invalid cast.
      get { return detailsCase_ == DetailsOneofCase.MigrateEntry ? (global::Obnevio.RepositoryAccess.Activity.MigrateEntryActivityMessage) details_ : null; }
      set {
        details_ = value;
        detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.MigrateEntry;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Obnevio.RepositoryAccess.Activity.WriteEntryActivityMessage WriteEntry {
      get { return detailsCase_ == DetailsOneofCase.WriteEntry ? (global::Obnevio.RepositoryAccess.Activity.WriteEntryActivityMessage) details_ : null; }
      set {
        details_ = value;
        detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.WriteEntry;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Obnevio.RepositoryAccess.Activity.ModifyPropvalActivityMessage ModifyPropval {
      get { return detailsCase_ == DetailsOneofCase.ModifyPropval ? (global::Obnevio.RepositoryAccess.Activity.ModifyPropvalActivityMessage) details_ : null; }
      set {
        details_ = value;
        detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.ModifyPropval;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Obnevio.RepositoryAccess.Activity.SetEntryPropsetActivityMessage SetPropset {
      get { return detailsCase_ == DetailsOneofCase.SetPropset ? (global::Obnevio.RepositoryAccess.Activity.SetEntryPropsetActivityMessage) details_ : null; }
      set {
        details_ = value;
        detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.SetPropset;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Obnevio.RepositoryAccess.Activity.TagEntryActivityMessage TagEntry {
      get { return detailsCase_ == DetailsOneofCase.TagEntry ? (global::Obnevio.RepositoryAccess.Activity.TagEntryActivityMessage) details_ : null; }
      set {
        details_ = value;
        detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.TagEntry;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Obnevio.RepositoryAccess.Activity.ModifyPropdefActivityMessage ModifyPropdef {
      get { return detailsCase_ == DetailsOneofCase.ModifyPropdef ? (global::Obnevio.RepositoryAccess.Activity.ModifyPropdefActivityMessage) details_ : null; }
      set {
        details_ = value;
        detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.ModifyPropdef;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Obnevio.RepositoryAccess.Activity.SetDBOptionActivityMessage Dboption {
      get { return detailsCase_ == DetailsOneofCase.Dboption ? (global::Obnevio.RepositoryAccess.Activity.SetDBOptionActivityMessage) details_ : null; }
      set {
        details_ = value;
        detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.Dboption;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Obnevio.RepositoryAccess.Activity.ReleaseEntryActivityMessage Release {
      // Returns null unless DetailsCase is Release; the setter below follows the same
      // replace-or-clear rule as EntryNs.
      get { return detailsCase_ == DetailsOneofCase.Release ? (global::Obnevio.RepositoryAccess.Activity.ReleaseEntryActivityMessage) details_ : null; }
      set {
        details_ = value;
        detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.Release;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Obnevio.RepositoryAccess.Activity.DigitalSignatureActivityMessage DigitalSignature {
      get { return detailsCase_ == DetailsOneofCase.DigitalSignature ? (global::Obnevio.RepositoryAccess.Activity.DigitalSignatureActivityMessage) details_ : null; }
      set {
        details_ = value;
        detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.DigitalSignature;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Obnevio.RepositoryAccess.Activity.VersioningActivityMessage Versioning {
      get { return detailsCase_ == DetailsOneofCase.Versioning ? (global::Obnevio.RepositoryAccess.Activity.VersioningActivityMessage) details_ : null; }
      set {
        details_ = value;
        detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.Versioning;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Obnevio.RepositoryAccess.Activity.LinkEntryActivityMessage LinkEntry {
      get { return detailsCase_ == DetailsOneofCase.LinkEntry ? (global::Obnevio.RepositoryAccess.Activity.LinkEntryActivityMessage) details_ : null; }
      set {
        details_ = value;
        detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.LinkEntry;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Obnevio.RepositoryAccess.Activity.LockEntryActivityMessage LockEntry {
      // Last of the thirteen detail properties; all of them share the details_ slot, so at most
      // one can be non-null at a time.
      get { return detailsCase_ == DetailsOneofCase.LockEntry ? (global::Obnevio.RepositoryAccess.Activity.LockEntryActivityMessage) details_ : null; }
      set {
        details_ = value;
        detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.LockEntry;
      }
    }

    /// <summary>Gets which detail message option is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public DetailsOneofCase DetailsCase {
      // Read this before calling a detail getter to learn which of the thirteen getters will
      // return a value.
      get { return detailsCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearDetails() {
      // Resets both halves of the detail state together so no getter can later cast a stale
      // details_ object.
      detailsCase_ = DetailsOneofCase.None;
      details_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // A non-ActivityMessage argument becomes null through the as cast, so the typed overload
      // returns false for it.
      return Equals(other as ActivityMessage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(ActivityMessage other) {
      // Null is never equal; the reference check below short-cuts comparing a message with itself.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Asn != other.Asn) return false;
      if (When != other.When) return false;
      if (ActivityType != other.ActivityType) return false;
      // ByteString's equality operator is used for the bytes field, so two separate instances
      // holding equal bytes compare as equal.
      if (UserSid != other.UserSid) return false;
      if (SessionId != other.SessionId) return false;
      if (Application != other.Application) return false;
      if (WhenNano != other.WhenNano) return false;
      // For each inactive case both getters return null and object.Equals(null, null) is true, so
      // in effect only the active detail is compared through its own Equals.
      if (!object.Equals(EntryNs, other.EntryNs)) return false;
      if (!object.Equals(MigrateEntry, other.MigrateEntry)) return false;
      if (!object.Equals(WriteEntry, other.WriteEntry)) return false;
      if (!object.Equals(ModifyPropval, other.ModifyPropval)) return false;
      if (!object.Equals(SetPropset, other.SetPropset)) return false;
      if (!object.Equals(TagEntry, other.TagEntry)) return false;
      if (!object.Equals(ModifyPropdef, other.ModifyPropdef)) return false;
      if (!object.Equals(Dboption, other.Dboption)) return false;
      if (!object.Equals(Release, other.Release)) return false;
      if (!object.Equals(DigitalSignature, other.DigitalSignature)) return false;
      if (!object.Equals(Versioning, other.Versioning)) return false;
      if (!object.Equals(LinkEntry, other.LinkEntry)) return false;
      if (!object.Equals(LockEntry, other.LockEntry)) return false;
      // Also requires both messages to have the same detail kind selected.
      if (DetailsCase != other.DetailsCase) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts from 1 and XORs in the hash of each non-default field. Example: with only Asn = 5
      // set, long 5 hashes to 5, so hash becomes 1 ^ 5 = 4, and the final XOR with case None (0)
      // leaves 4.
      int hash = 1;
      if (Asn != 0L) hash ^= Asn.GetHashCode();
      if (When != 0L) hash ^= When.GetHashCode();
      if (ActivityType != 0) hash ^= ActivityType.GetHashCode();
      // Empty bytes are skipped, matching WriteTo, so an empty and a default UserSid add nothing
      // to the hash.
      if (UserSid.Length != 0) hash ^= UserSid.GetHashCode();
      if (SessionId != 0) hash ^= SessionId.GetHashCode();
      if (Application != 0) hash ^= Application.GetHashCode();
      if (WhenNano != 0) hash ^= WhenNano.GetHashCode();
      // Only the active detail is hashed; the other getters would return null here and are never
      // called.
      if (detailsCase_ == DetailsOneofCase.EntryNs) hash ^= EntryNs.GetHashCode();
      if (detailsCase_ == DetailsOneofCase.MigrateEntry) hash ^= MigrateEntry.GetHashCode();
      if (detailsCase_ == DetailsOneofCase.WriteEntry) hash ^= WriteEntry.GetHashCode();
      if (detailsCase_ == DetailsOneofCase.ModifyPropval) hash ^= ModifyPropval.GetHashCode();
      if (detailsCase_ == DetailsOneofCase.SetPropset) hash ^= SetPropset.GetHashCode();
      if (detailsCase_ == DetailsOneofCase.TagEntry) hash ^= TagEntry.GetHashCode();
      if (detailsCase_ == DetailsOneofCase.ModifyPropdef) hash ^= ModifyPropdef.GetHashCode();
      if (detailsCase_ == DetailsOneofCase.Dboption) hash ^= Dboption.GetHashCode();
      if (detailsCase_ == DetailsOneofCase.Release) hash ^= Release.GetHashCode();
      if (detailsCase_ == DetailsOneofCase.DigitalSignature) hash ^= DigitalSignature.GetHashCode();
      if (detailsCase_ == DetailsOneofCase.Versioning) hash ^= Versioning.GetHashCode();
      if (detailsCase_ == DetailsOneofCase.LinkEntry) hash ^= LinkEntry.GetHashCode();
      if (detailsCase_ == DetailsOneofCase.LockEntry) hash ^= LockEntry.GetHashCode();
      // Mixes in the case number so that messages whose details hash alike but are of different
      // kinds still tend to differ.
      hash ^= (int) detailsCase_;
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Produces JSON text for logs and debugging through the protobuf JsonFormatter.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Zero values are left out, as proto3 does; a reader sees the default 0 for any missing
      // field. Fields are written in field number order.
      if (Asn != 0L) {
        // A protobuf tag is (field number << 3) | wire type: field 1 with varint type 0 gives 8,
        // and field 2 gives 16 just below.
        output.WriteRawTag(8);
        output.WriteInt64(Asn);
      }
      if (When != 0L) {
        output.WriteRawTag(16);
        output.WriteInt64(When);
      }
      if (ActivityType != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(ActivityType);
      }
      if (UserSid.Length != 0) {
        // 34 is (4 << 3) | 2, the length-delimited wire type; WriteBytes adds the length prefix
        // before the bytes.
        output.WriteRawTag(34);
        output.WriteBytes(UserSid);
      }
      if (SessionId != 0) {
        output.WriteRawTag(40);
        output.WriteInt32(SessionId);
      }
      if (Application != 0) {
        output.WriteRawTag(48);
        output.WriteInt32(Application);
      }
      if (WhenNano != 0) {
        // 61 is (7 << 3) | 5, the fixed32 wire type, which is why WhenNano is written with
        // WriteFixed32 rather than as a varint.
        output.WriteRawTag(61);
        output.WriteFixed32(WhenNano);
      }
      // Only the active detail is written, so a message with DetailsCase None carries no detail
      // fields at all.
      if (detailsCase_ == DetailsOneofCase.EntryNs) {
        // 82 is (10 << 3) | 2; WriteMessage writes the sub-message's length and then its own
        // fields.
        output.WriteRawTag(82);
        output.WriteMessage(EntryNs);
      }
      if (detailsCase_ == DetailsOneofCase.MigrateEntry) {
        output.WriteRawTag(90);
        output.WriteMessage(MigrateEntry);
      }
      if (detailsCase_ == DetailsOneofCase.WriteEntry) {
        output.WriteRawTag(98);
        output.WriteMessage(WriteEntry);
      }
      if (detailsCase_ == DetailsOneofCase.ModifyPropval) {
        output.WriteRawTag(106);
        output.WriteMessage(ModifyPropval);
      }
      if (detailsCase_ == DetailsOneofCase.SetPropset) {
        output.WriteRawTag(114);
        output.WriteMessage(SetPropset);
      }
      if (detailsCase_ == DetailsOneofCase.TagEntry) {
        output.WriteRawTag(122);
        output.WriteMessage(TagEntry);
      }
      if (detailsCase_ == DetailsOneofCase.ModifyPropdef) {
        // Field 16 gives tag (16 << 3) | 2 = 130, which is at least 128 and so needs a two-byte
        // varint: low seven bits 2 with the continuation bit set give 130, then 1. Likewise field
        // 22 gives 178, written as 178, 1.
        output.WriteRawTag(130, 1);
        output.WriteMessage(ModifyPropdef);
      }
      if (detailsCase_ == DetailsOneofCase.Dboption) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(Dboption);
      }
      if (detailsCase_ == DetailsOneofCase.Release) {
        output.WriteRawTag(146, 1);
        output.WriteMessage(Release);
      }
      if (detailsCase_ == DetailsOneofCase.DigitalSignature) {
        output.WriteRawTag(154, 1);
        output.WriteMessage(DigitalSignature);
      }
      if (detailsCase_ == DetailsOneofCase.Versioning) {
        output.WriteRawTag(162, 1);
        output.WriteMessage(Versioning);
      }
      if (detailsCase_ == DetailsOneofCase.LinkEntry) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(LinkEntry);
      }
      if (detailsCase_ == DetailsOneofCase.LockEntry) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(LockEntry);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must add up exactly what WriteTo emits, using the same skip rules, because the stream uses
      // this size for length prefixes.
      int size = 0;
      if (Asn != 0L) {
        // 1 is the one-byte tag; ComputeInt64Size gives the varint length of the value, up to ten
        // bytes for negative numbers.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Asn);
      }
      if (When != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(When);
      }
      if (ActivityType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ActivityType);
      }
      if (UserSid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(UserSid);
      }
      if (SessionId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(SessionId);
      }
      if (Application != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Application);
      }
      if (WhenNano != 0) {
        // One tag byte plus a fixed four-byte payload, whatever the value.
        size += 1 + 4;
      }
      if (detailsCase_ == DetailsOneofCase.EntryNs) {
        // ComputeMessageSize counts the sub-message's length prefix as well as its body.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(EntryNs);
      }
      if (detailsCase_ == DetailsOneofCase.MigrateEntry) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MigrateEntry);
      }
      if (detailsCase_ == DetailsOneofCase.WriteEntry) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(WriteEntry);
      }
      if (detailsCase_ == DetailsOneofCase.ModifyPropval) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ModifyPropval);
      }
      if (detailsCase_ == DetailsOneofCase.SetPropset) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetPropset);
      }
      if (detailsCase_ == DetailsOneofCase.TagEntry) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TagEntry);
      }
      if (detailsCase_ == DetailsOneofCase.ModifyPropdef) {
        // Field numbers 16 to 22 produce tags of 128 or more, so their tags take two bytes instead
        // of one.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ModifyPropdef);
      }
      if (detailsCase_ == DetailsOneofCase.Dboption) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Dboption);
      }
      if (detailsCase_ == DetailsOneofCase.Release) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Release);
      }
      if (detailsCase_ == DetailsOneofCase.DigitalSignature) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DigitalSignature);
      }
      if (detailsCase_ == DetailsOneofCase.Versioning) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Versioning);
      }
      if (detailsCase_ == DetailsOneofCase.LinkEntry) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(LinkEntry);
      }
      if (detailsCase_ == DetailsOneofCase.LockEntry) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(LockEntry);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(ActivityMessage other) {
      // Merging from null leaves this message unchanged.
      if (other == null) {
        return;
      }
      // A zero or empty value in other is treated as unset and does not overwrite this message, so
      // MergeFrom cannot reset a field back to zero.
      if (other.Asn != 0L) {
        Asn = other.Asn;
      }
      if (other.When != 0L) {
        When = other.When;
      }
      if (other.ActivityType != 0) {
        ActivityType = other.ActivityType;
      }
      if (other.UserSid.Length != 0) {
        UserSid = other.UserSid;
      }
      if (other.SessionId != 0) {
        SessionId = other.SessionId;
      }
      if (other.Application != 0) {
        Application = other.Application;
      }
      if (other.WhenNano != 0) {
        WhenNano = other.WhenNano;
      }
      // The other message's detail object is assigned by reference rather than cloned, so
      // afterward both messages hold the same instance. It replaces this message's detail even
      // when the kinds differ; when other has None the current detail is kept.
      switch (other.DetailsCase) {
        case DetailsOneofCase.EntryNs:
          EntryNs = other.EntryNs;
          break;
        case DetailsOneofCase.MigrateEntry:
          MigrateEntry = other.MigrateEntry;
          break;
        case DetailsOneofCase.WriteEntry:
          WriteEntry = other.WriteEntry;
          break;
        case DetailsOneofCase.ModifyPropval:
          ModifyPropval = other.ModifyPropval;
          break;
        case DetailsOneofCase.SetPropset:
          SetPropset = other.SetPropset;
          break;
        case DetailsOneofCase.TagEntry:
          TagEntry = other.TagEntry;
          break;
        case DetailsOneofCase.ModifyPropdef:
          ModifyPropdef = other.ModifyPropdef;
          break;
        case DetailsOneofCase.Dboption:
          Dboption = other.Dboption;
          break;
        case DetailsOneofCase.Release:
          Release = other.Release;
          break;
        case DetailsOneofCase.DigitalSignature:
          DigitalSignature = other.DigitalSignature;
          break;
        case DetailsOneofCase.Versioning:
          Versioning = other.Versioning;
          break;
        case DetailsOneofCase.LinkEntry:
          LinkEntry = other.LinkEntry;
          break;
        case DetailsOneofCase.LockEntry:
          LockEntry = other.LockEntry;
          break;
      }

    }

    [global::System.CLSCompliant(false)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 once the input is exhausted, which ends the loop; a scalar that appears
      // more than once keeps its last value.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Tags not listed below are skipped and dropped, so unknown fields are not kept and
            // will be missing if the message is written back out.
            input.SkipLastField();
            break;
          // The cases match whole tag values, field number and wire type together; a known field
          // number arriving with a different wire type goes to the default branch.
          case 8: {
            Asn = input.ReadInt64();
            break;
          }
          case 16: {
            When = input.ReadInt64();
            break;
          }
          case 24: {
            ActivityType = input.ReadInt32();
            break;
          }
          case 34: {
            // Replaces any earlier UserSid outright; bytes fields are not concatenated.
            UserSid = input.ReadBytes();
            break;
          }
          case 40: {
            SessionId = input.ReadInt32();
            break;
          }
          case 48: {
            Application = input.ReadInt32();
            break;
          }
          case 61: {
            // Must match the fixed32 wire type that tag 61 declares; any other wire type for field
            // 7 has a different tag and is skipped.
            WhenNano = input.ReadFixed32();
            break;
          }
          case 82: {
            // A fresh sub-message is built for each occurrence of the field rather than reading
            // straight into the current detail.
            global::Obnevio.RepositoryAccess.Activity.EntryNamespaceActivityMessage subBuilder = new global::Obnevio.RepositoryAccess.Activity.EntryNamespaceActivityMessage();
            // If the same detail kind is already active, its contents are merged in first, so
            // repeated occurrences of one detail field combine; a different active kind is
            // discarded.
            if (detailsCase_ == DetailsOneofCase.EntryNs) {
              subBuilder.MergeFrom(EntryNs);
            }
            // ReadMessage reads the length prefix and then fills subBuilder from exactly that many
            // bytes.
            input.ReadMessage(subBuilder);
            // Assigning through the property switches detailsCase_ as well, so the last detail
            // field in the input decides the final case.
            EntryNs = subBuilder;
            break;
          }
          case 90: {
            global::Obnevio.RepositoryAccess.Activity.MigrateEntryActivityMessage subBuilder = new global::Obnevio.RepositoryAccess.Activity.MigrateEntryActivityMessage();
            if (detailsCase_ == DetailsOneofCase.MigrateEntry) {
              subBuilder.MergeFrom(MigrateEntry);
            }
            input.ReadMessage(subBuilder);
            MigrateEntry = subBuilder;
            break;
          }
          case 98: {
            global::Obnevio.RepositoryAccess.Activity.WriteEntryActivityMessage subBuilder = new global::Obnevio.RepositoryAccess.Activity.WriteEntryActivityMessage();
            if (detailsCase_ == DetailsOneofCase.WriteEntry) {
              subBuilder.MergeFrom(WriteEntry);
            }
            input.ReadMessage(subBuilder);
            WriteEntry = subBuilder;
            break;
          }
          case 106: {
            global::Obnevio.RepositoryAccess.Activity.ModifyPropvalActivityMessage subBuilder = new global::Obnevio.RepositoryAccess.Activity.ModifyPropvalActivityMessage();
            if (detailsCase_ == DetailsOneofCase.ModifyPropval) {
              subBuilder.MergeFrom(ModifyPropval);
            }
            input.ReadMessage(subBuilder);
            ModifyPropval = subBuilder;
            break;
          }
          case 114: {
            global::Obnevio.RepositoryAccess.Activity.SetEntryPropsetActivityMessage subBuilder = new global::Obnevio.RepositoryAccess.Activity.SetEntryPropsetActivityMessage();
            if (detailsCase_ == DetailsOneofCase.SetPropset) {
              subBuilder.MergeFrom(SetPropset);
            }
            input.ReadMessage(subBuilder);
            SetPropset = subBuilder;
            break;
          }
          case 122: {
            global::Obnevio.RepositoryAccess.Activity.TagEntryActivityMessage subBuilder = new global::Obnevio.RepositoryAccess.Activity.TagEntryActivityMessage();
            if (detailsCase_ == DetailsOneofCase.TagEntry) {
              subBuilder.MergeFrom(TagEntry);
            }
            input.ReadMessage(subBuilder);
            TagEntry = subBuilder;
            break;
          }
          // ReadTag returns the decoded varint, so the two bytes 130, 1 written by WriteTo arrive
          // here as the single value 130.
          case 130: {
            global::Obnevio.RepositoryAccess.Activity.ModifyPropdefActivityMessage subBuilder = new global::Obnevio.RepositoryAccess.Activity.ModifyPropdefActivityMessage();
            if (detailsCase_ == DetailsOneofCase.ModifyPropdef) {
              subBuilder.MergeFrom(ModifyPropdef);
            }
            input.ReadMessage(subBuilder);
            ModifyPropdef = subBuilder;
            break;
          }
          case 138: {
            global::Obnevio.RepositoryAccess.Activity.SetDBOptionActivityMessage subBuilder = new global::Obnevio.RepositoryAccess.Activity.SetDBOptionActivityMessage();
            if (detailsCase_ == DetailsOneofCase.Dboption) {
              subBuilder.MergeFrom(Dboption);
            }
            input.ReadMessage(subBuilder);
            Dboption = subBuilder;
            break;
          }
          case 146: {
            global::Obnevio.RepositoryAccess.Activity.ReleaseEntryActivityMessage subBuilder = new global::Obnevio.RepositoryAccess.Activity.ReleaseEntryActivityMessage();
            if (detailsCase_ == DetailsOneofCase.Release) {
              subBuilder.MergeFrom(Release);
            }
            input.ReadMessage(subBuilder);
            Release = subBuilder;
            break;
          }
          case 154: {
            global::Obnevio.RepositoryAccess.Activity.DigitalSignatureActivityMessage subBuilder = new global::Obnevio.RepositoryAccess.Activity.DigitalSignatureActivityMessage();
            if (detailsCase_ == DetailsOneofCase.DigitalSignature) {
              subBuilder.MergeFrom(DigitalSignature);
            }
            input.ReadMessage(subBuilder);
            DigitalSignature = subBuilder;
            break;
          }
          case 162: {
            global::Obnevio.RepositoryAccess.Activity.VersioningActivityMessage subBuilder = new global::Obnevio.RepositoryAccess.Activity.VersioningActivityMessage();
            if (detailsCase_ == DetailsOneofCase.Versioning) {
              subBuilder.MergeFrom(Versioning);
            }
            input.ReadMessage(subBuilder);
            Versioning = subBuilder;
            break;
          }
          case 170: {
            global::Obnevio.RepositoryAccess.Activity.LinkEntryActivityMessage subBuilder = new global::Obnevio.RepositoryAccess.Activity.LinkEntryActivityMessage();
            if (detailsCase_ == DetailsOneofCase.LinkEntry) {
              subBuilder.MergeFrom(LinkEntry);
            }
            input.ReadMessage(subBuilder);
            LinkEntry = subBuilder;
            break;
          }
          // 178 is (22 << 3) | 2, the highest detail tag; the merge-then-read steps match the
          // other detail cases.
          case 178: {
            global::Obnevio.RepositoryAccess.Activity.LockEntryActivityMessage subBuilder = new global::Obnevio.RepositoryAccess.Activity.LockEntryActivityMessage();
            if (detailsCase_ == DetailsOneofCase.LockEntry) {
              subBuilder.MergeFrom(LockEntry);
            }
            input.ReadMessage(subBuilder);
            LockEntry = subBuilder;
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
