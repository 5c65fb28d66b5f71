/*
 * Holds one write-entry activity record as a Protocol Buffers message and converts it to and from
 * the binary wire format. Twenty-one int, long, string and ByteString fields, numbered 1 to 21,
 * each sit in a private backing field behind a property. String and ByteString setters reject
 * null. WriteTo and CalculateSize walk the fields in the same order with the same non-default
 * tests, so the reported size matches the bytes written. The static Parser creates an empty
 * instance and fills it through MergeFrom(CodedInputStream). MergeFrom(message), Equals and
 * GetHashCode treat zero and empty values the same way as the wire format does: as absent.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obnevio.RepositoryAccess.Activity {

  #region Messages
  /// <summary>
  /// Instances are mutable and no member takes a lock, so a message shared between threads needs
  /// outside coordination while any setter or MergeFrom runs.
  /// </summary>
  public sealed class WriteEntryActivityMessage : pb::IMessage<WriteEntryActivityMessage> {
    /// <summary>
    /// One parser serves the whole type. Its factory lambda creates a fresh empty message for each
    /// parse, and the parser then fills that message through MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<WriteEntryActivityMessage> _parser = new pb::MessageParser<WriteEntryActivityMessage>(() => new WriteEntryActivityMessage());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CLSCompliant(false)]
    public static pb::MessageParser<WriteEntryActivityMessage> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CLSCompliant(false)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 2 selects the third message type listed in ActivitiesReflection.Descriptor, so this
      // index must keep matching that message's position there.
      get { return global::Obnevio.RepositoryAccess.Activity.ActivitiesReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // The explicit interface member forwards to the static descriptor, so code holding only an
      // IMessage reference sees the same descriptor as code using the type directly.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public WriteEntryActivityMessage() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public WriteEntryActivityMessage(WriteEntryActivityMessage other) : this() {
      // Strings and ByteStrings are immutable, so sharing their references still yields an
      // independent copy: setting a property on either message later replaces the reference rather
      // than changing shared data.
      path_ = other.path_;
      entryId_ = other.entryId_;
      parentId_ = other.parentId_;
      etype_ = other.etype_;
      uuid_ = other.uuid_;
      pageId_ = other.pageId_;
      pageNumber_ = other.pageNumber_;
      rangeStart_ = other.rangeStart_;
      rangeEnd_ = other.rangeEnd_;
      pagePart_ = other.pagePart_;
      annotationId_ = other.annotationId_;
      itemId_ = other.itemId_;
      stampId_ = other.stampId_;
      annotationType_ = other.annotationType_;
      destPageId_ = other.destPageId_;
      destItemId_ = other.destItemId_;
      destPageNumber_ = other.destPageNumber_;
      streamName_ = other.streamName_;
      sourceEntryId_ = other.sourceEntryId_;
      sourceUuid_ = other.sourceUuid_;
      sourcePath_ = other.sourcePath_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public WriteEntryActivityMessage Clone() {
      // Clone goes through the copy constructor, so every field is carried over, including zero
      // and empty values.
      return new WriteEntryActivityMessage(this);
    }

    /// <summary>Field number for the "Path" field.</summary>
    public const int PathFieldNumber = 1;
    /// <summary>
    /// The field starts as an empty string rather than null, and the setter forbids null. Because
    /// of that, the Path.Length tests in WriteTo, CalculateSize, GetHashCode and MergeFrom never
    /// meet a null.
    /// </summary>
    private string path_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Path {
      get { return path_; }
      set {
        // CheckNotNull throws ArgumentNullException on null. An empty string is accepted but is
        // left out when serializing, so after a round trip it reads back as the default.
        path_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "EntryId" field.</summary>
    public const int EntryIdFieldNumber = 2;
    private int entryId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int EntryId {
      get { return entryId_; }
      set {
        entryId_ = value;
      }
    }

    /// <summary>Field number for the "ParentId" field.</summary>
    public const int ParentIdFieldNumber = 3;
    private int parentId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int ParentId {
      get { return parentId_; }
      set {
        parentId_ = value;
      }
    }

    /// <summary>Field number for the "Etype" field.</summary>
    public const int EtypeFieldNumber = 4;
    /// <summary>
    /// Unlike the other int fields, Etype is written with zigzag encoding, so small negative values
    /// stay short on the wire.
    /// </summary>
    private int etype_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int Etype {
      get { return etype_; }
      set {
        etype_ = value;
      }
    }

    /// <summary>Field number for the "Uuid" field.</summary>
    public const int UuidFieldNumber = 5;
    /// <summary>
    /// ByteString.Empty is the default, and Length 0 means the field is left out of the wire data,
    /// the hash and merges.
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

    /// <summary>Field number for the "PageId" field.</summary>
    public const int PageIdFieldNumber = 6;
    /// <summary>
    /// PageId and DestPageId are the only 64-bit fields. They are written as varint int64, so a
    /// negative value takes ten bytes.
    /// </summary>
    private long pageId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long PageId {
      get { return pageId_; }
      set {
        pageId_ = value;
      }
    }

    /// <summary>Field number for the "PageNumber" field.</summary>
    public const int PageNumberFieldNumber = 7;
    private int pageNumber_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int PageNumber {
      get { return pageNumber_; }
      set {
        pageNumber_ = value;
      }
    }

    /// <summary>Field number for the "RangeStart" field.</summary>
    public const int RangeStartFieldNumber = 8;
    private int rangeStart_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int RangeStart {
      get { return rangeStart_; }
      set {
        rangeStart_ = value;
      }
    }

    /// <summary>Field number for the "RangeEnd" field.</summary>
    public const int RangeEndFieldNumber = 9;
    private int rangeEnd_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int RangeEnd {
      get { return rangeEnd_; }
      set {
        rangeEnd_ = value;
      }
    }

    /// <summary>Field number for the "PagePart" field.</summary>
    public const int PagePartFieldNumber = 10;
    private int pagePart_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int PagePart {
      get { return pagePart_; }
      set {
        pagePart_ = value;
      }
    }

    /// <summary>Field number for the "AnnotationId" field.</summary>
    public const int AnnotationIdFieldNumber = 11;
    private int annotationId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int AnnotationId {
      get { return annotationId_; }
      set {
        annotationId_ = value;
      }
    }

    /// <summary>Field number for the "ItemId" field.</summary>
    public const int ItemIdFieldNumber = 12;
    private int itemId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int ItemId {
      get { return itemId_; }
      set {
        itemId_ = value;
      }
    }

    /// <summary>Field number for the "StampId" field.</summary>
    public const int StampIdFieldNumber = 13;
    private int stampId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int StampId {
      get { return stampId_; }
      set {
        stampId_ = value;
      }
    }

    /// <summary>Field number for the "AnnotationType" field.</summary>
    public const int AnnotationTypeFieldNumber = 14;
    private int annotationType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int AnnotationType {
      get { return annotationType_; }
      set {
        annotationType_ = value;
      }
    }

    /// <summary>Field number for the "DestPageId" field.</summary>
    public const int DestPageIdFieldNumber = 15;
    private long destPageId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long DestPageId {
      get { return destPageId_; }
      set {
        destPageId_ = value;
      }
    }

    /// <summary>Field number for the "DestItemId" field.</summary>
    public const int DestItemIdFieldNumber = 16;
    private int destItemId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int DestItemId {
      get { return destItemId_; }
      set {
        destItemId_ = value;
      }
    }

    /// <summary>Field number for the "DestPageNumber" field.</summary>
    public const int DestPageNumberFieldNumber = 17;
    private int destPageNumber_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int DestPageNumber {
      get { return destPageNumber_; }
      set {
        destPageNumber_ = value;
      }
    }

    /// <summary>Field number for the "StreamName" field.</summary>
    public const int StreamNameFieldNumber = 18;
    private string streamName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string StreamName {
      get { return streamName_; }
      set {
        streamName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "SourceEntryId" field.</summary>
    public const int SourceEntryIdFieldNumber = 19;
    private int sourceEntryId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CLSCompliant(false)]
    public int SourceEntryId {
      get { return sourceEntryId_; }
      set {
        sourceEntryId_ = value;
      }
    }

    /// <summary>Field number for the "SourceUuid" field.</summary>
    public const int SourceUuidFieldNumber = 20;
    private pb::ByteString sourceUuid_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CLSCompliant(false)]
    public pb::ByteString SourceUuid {
      get { return sourceUuid_; }
      set {
        sourceUuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "SourcePath" field.</summary>
    public const int SourcePathFieldNumber = 21;
    private string sourcePath_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string SourcePath {
      get { return sourcePath_; }
      set {
        sourcePath_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as WriteEntryActivityMessage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(WriteEntryActivityMessage other) {
      // A null argument, including a value of another type passed in through Equals(object),
      // compares unequal.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // The same instance is equal to itself, which skips all the field comparisons.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // String != compares by ordinal character content, not by reference.
      if (Path != other.Path) return false;
      if (EntryId != other.EntryId) return false;
      if (ParentId != other.ParentId) return false;
      if (Etype != other.Etype) return false;
      // ByteString's != operator compares the byte contents, so two separately built ByteStrings
      // with the same bytes count as equal.
      if (Uuid != other.Uuid) return false;
      if (PageId != other.PageId) return false;
      if (PageNumber != other.PageNumber) return false;
      if (RangeStart != other.RangeStart) return false;
      if (RangeEnd != other.RangeEnd) return false;
      if (PagePart != other.PagePart) return false;
      if (AnnotationId != other.AnnotationId) return false;
      if (ItemId != other.ItemId) return false;
      if (StampId != other.StampId) return false;
      if (AnnotationType != other.AnnotationType) return false;
      if (DestPageId != other.DestPageId) return false;
      if (DestItemId != other.DestItemId) return false;
      if (DestPageNumber != other.DestPageNumber) return false;
      if (StreamName != other.StreamName) return false;
      if (SourceEntryId != other.SourceEntryId) return false;
      if (SourceUuid != other.SourceUuid) return false;
      if (SourcePath != other.SourcePath) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // The hash starts at 1 and XORs in only non-default fields. A field that Equals would see as
      // zero or empty therefore leaves the hash unchanged, which keeps equal messages at equal
      // hashes.
      int hash = 1;
      if (Path.Length != 0) hash ^= Path.GetHashCode();
      if (EntryId != 0) hash ^= EntryId.GetHashCode();
      if (ParentId != 0) hash ^= ParentId.GetHashCode();
      if (Etype != 0) hash ^= Etype.GetHashCode();
      if (Uuid.Length != 0) hash ^= Uuid.GetHashCode();
      if (PageId != 0L) hash ^= PageId.GetHashCode();
      if (PageNumber != 0) hash ^= PageNumber.GetHashCode();
      if (RangeStart != 0) hash ^= RangeStart.GetHashCode();
      if (RangeEnd != 0) hash ^= RangeEnd.GetHashCode();
      if (PagePart != 0) hash ^= PagePart.GetHashCode();
      if (AnnotationId != 0) hash ^= AnnotationId.GetHashCode();
      if (ItemId != 0) hash ^= ItemId.GetHashCode();
      if (StampId != 0) hash ^= StampId.GetHashCode();
      if (AnnotationType != 0) hash ^= AnnotationType.GetHashCode();
      if (DestPageId != 0L) hash ^= DestPageId.GetHashCode();
      if (DestItemId != 0) hash ^= DestItemId.GetHashCode();
      if (DestPageNumber != 0) hash ^= DestPageNumber.GetHashCode();
      if (StreamName.Length != 0) hash ^= StreamName.GetHashCode();
      if (SourceEntryId != 0) hash ^= SourceEntryId.GetHashCode();
      if (SourceUuid.Length != 0) hash ^= SourceUuid.GetHashCode();
      if (SourcePath.Length != 0) hash ^= SourcePath.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // ToString returns the message as diagnostic JSON from JsonFormatter rather than the binary
      // form.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CLSCompliant(false)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Each field is written only when it differs from its default. A zero int or an empty string
      // produces no bytes at all, and a message with every field at its default serializes to zero
      // bytes.
      if (Path.Length != 0) {
        // The tag byte is the field number shifted left three bits, ORed with the wire type. For
        // Path that is 1<<3|2, which gives 10, where wire type 2 means length-delimited.
        output.WriteRawTag(10);
        output.WriteString(Path);
      }
      if (EntryId != 0) {
        // Here 2<<3|0 gives 16, where wire type 0 means varint. A negative int32 such as -1 is
        // sign-extended and takes ten bytes.
        output.WriteRawTag(16);
        output.WriteInt32(EntryId);
      }
      if (ParentId != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(ParentId);
      }
      if (Etype != 0) {
        output.WriteRawTag(32);
        // Zigzag maps -1 to 1 and 1 to 2, so Etype -1 takes one byte instead of ten. The tag is
        // 4<<3|0, which gives 32.
        output.WriteSInt32(Etype);
      }
      if (Uuid.Length != 0) {
        // 5<<3|2 gives 42. WriteBytes puts a length prefix in front of the raw bytes.
        output.WriteRawTag(42);
        output.WriteBytes(Uuid);
      }
      if (PageId != 0L) {
        output.WriteRawTag(48);
        output.WriteInt64(PageId);
      }
      if (PageNumber != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(PageNumber);
      }
      if (RangeStart != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(RangeStart);
      }
      if (RangeEnd != 0) {
        output.WriteRawTag(72);
        output.WriteInt32(RangeEnd);
      }
      if (PagePart != 0) {
        output.WriteRawTag(80);
        output.WriteInt32(PagePart);
      }
      if (AnnotationId != 0) {
        output.WriteRawTag(88);
        output.WriteInt32(AnnotationId);
      }
      if (ItemId != 0) {
        output.WriteRawTag(96);
        output.WriteInt32(ItemId);
      }
      if (StampId != 0) {
        output.WriteRawTag(104);
        output.WriteInt32(StampId);
      }
      if (AnnotationType != 0) {
        output.WriteRawTag(112);
        output.WriteInt32(AnnotationType);
      }
      if (DestPageId != 0L) {
        // 15<<3|0 gives 120, the largest tag that still fits in one byte. Fields 16 to 21 need two
        // tag bytes.
        output.WriteRawTag(120);
        output.WriteInt64(DestPageId);
      }
      if (DestItemId != 0) {
        // 16<<3|0 gives 128, which needs two varint bytes: the low seven bits, 0, with the
        // continuation bit set give 128, followed by 1.
        output.WriteRawTag(128, 1);
        output.WriteInt32(DestItemId);
      }
      if (DestPageNumber != 0) {
        output.WriteRawTag(136, 1);
        output.WriteInt32(DestPageNumber);
      }
      if (StreamName.Length != 0) {
        // 18<<3|2 gives 146. In varint form the low seven bits are 18, and 18 with the
        // continuation bit set is 146, followed by 1.
        output.WriteRawTag(146, 1);
        output.WriteString(StreamName);
      }
      if (SourceEntryId != 0) {
        output.WriteRawTag(152, 1);
        output.WriteInt32(SourceEntryId);
      }
      if (SourceUuid.Length != 0) {
        output.WriteRawTag(162, 1);
        output.WriteBytes(SourceUuid);
      }
      if (SourcePath.Length != 0) {
        // 21<<3|2 gives 170, written as the bytes 170 and 1 by the same seven-bit split.
        output.WriteRawTag(170, 1);
        output.WriteString(SourcePath);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Every condition and encoder here mirrors WriteTo, so this total equals the bytes WriteTo
      // produces. For example, a Path of "abc" adds 1 tag byte, 1 length byte and 3 bytes of text,
      // giving 5.
      int size = 0;
      if (Path.Length != 0) {
        // The leading 1 counts the one-byte tag that fields 1 to 15 use.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Path);
      }
      if (EntryId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(EntryId);
      }
      if (ParentId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ParentId);
      }
      if (Etype != 0) {
        // ComputeSInt32Size must match WriteSInt32. Sizing Etype as plain int32 would count ten
        // bytes for -1 while WriteTo writes one.
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(Etype);
      }
      if (Uuid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(Uuid);
      }
      if (PageId != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(PageId);
      }
      if (PageNumber != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PageNumber);
      }
      if (RangeStart != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(RangeStart);
      }
      if (RangeEnd != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(RangeEnd);
      }
      if (PagePart != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PagePart);
      }
      if (AnnotationId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(AnnotationId);
      }
      if (ItemId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ItemId);
      }
      if (StampId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(StampId);
      }
      if (AnnotationType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(AnnotationType);
      }
      if (DestPageId != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(DestPageId);
      }
      if (DestItemId != 0) {
        // Fields 16 to 21 add 2 for their two-byte tags.
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(DestItemId);
      }
      if (DestPageNumber != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(DestPageNumber);
      }
      if (StreamName.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(StreamName);
      }
      if (SourceEntryId != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(SourceEntryId);
      }
      if (SourceUuid.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeBytesSize(SourceUuid);
      }
      if (SourcePath.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(SourcePath);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(WriteEntryActivityMessage other) {
      // Merging from null leaves this message unchanged instead of throwing.
      if (other == null) {
        return;
      }
      // Only non-default values are copied over, so a merge can overwrite a field but can never
      // reset it back to zero or empty.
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
      if (other.PageId != 0L) {
        PageId = other.PageId;
      }
      if (other.PageNumber != 0) {
        PageNumber = other.PageNumber;
      }
      if (other.RangeStart != 0) {
        RangeStart = other.RangeStart;
      }
      if (other.RangeEnd != 0) {
        RangeEnd = other.RangeEnd;
      }
      if (other.PagePart != 0) {
        PagePart = other.PagePart;
      }
      if (other.AnnotationId != 0) {
        AnnotationId = other.AnnotationId;
      }
      if (other.ItemId != 0) {
        ItemId = other.ItemId;
      }
      if (other.StampId != 0) {
        StampId = other.StampId;
      }
      if (other.AnnotationType != 0) {
        AnnotationType = other.AnnotationType;
      }
      if (other.DestPageId != 0L) {
        DestPageId = other.DestPageId;
      }
      if (other.DestItemId != 0) {
        DestItemId = other.DestItemId;
      }
      if (other.DestPageNumber != 0) {
        DestPageNumber = other.DestPageNumber;
      }
      if (other.StreamName.Length != 0) {
        StreamName = other.StreamName;
      }
      if (other.SourceEntryId != 0) {
        SourceEntryId = other.SourceEntryId;
      }
      if (other.SourceUuid.Length != 0) {
        SourceUuid = other.SourceUuid;
      }
      if (other.SourcePath.Length != 0) {
        SourcePath = other.SourcePath;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CLSCompliant(false)]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop. Each field's bytes are
      // consumed before the next tag is read.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Tags not listed below, such as unknown field numbers or a known number with a
            // different wire type, are skipped and discarded, not kept for re-serialization.
            input.SkipLastField();
            break;
          case 10: {
            // If a field appears more than once, the later value overwrites the earlier one, so
            // the last occurrence wins.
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
            // Reading must use zigzag to match WriteSInt32. A sender that wrote Etype as plain
            // int32 would have a value of 2 read back here as 1.
            Etype = input.ReadSInt32();
            break;
          }
          case 42: {
            Uuid = input.ReadBytes();
            break;
          }
          case 48: {
            PageId = input.ReadInt64();
            break;
          }
          case 56: {
            PageNumber = input.ReadInt32();
            break;
          }
          case 64: {
            RangeStart = input.ReadInt32();
            break;
          }
          case 72: {
            RangeEnd = input.ReadInt32();
            break;
          }
          case 80: {
            PagePart = input.ReadInt32();
            break;
          }
          case 88: {
            AnnotationId = input.ReadInt32();
            break;
          }
          case 96: {
            ItemId = input.ReadInt32();
            break;
          }
          case 104: {
            StampId = input.ReadInt32();
            break;
          }
          case 112: {
            AnnotationType = input.ReadInt32();
            break;
          }
          case 120: {
            DestPageId = input.ReadInt64();
            break;
          }
          // ReadTag returns the decoded varint, so the two bytes 128 and 1 written for DestItemId
          // arrive here as the single value 128.
          case 128: {
            DestItemId = input.ReadInt32();
            break;
          }
          case 136: {
            DestPageNumber = input.ReadInt32();
            break;
          }
          case 146: {
            // 146 is the decoded tag for field 18 as a length-delimited string, matching the bytes
            // 146 and 1 that WriteTo emits.
            StreamName = input.ReadString();
            break;
          }
          case 152: {
            SourceEntryId = input.ReadInt32();
            break;
          }
          case 162: {
            SourceUuid = input.ReadBytes();
            break;
          }
          case 170: {
            // 170 is field 21 with wire type 2. The string's length prefix is read inside
            // ReadString.
            SourcePath = input.ReadString();
            break;
          }
        }
      }
    }

  }

  #endregion


}

#endregion Designer generated code
