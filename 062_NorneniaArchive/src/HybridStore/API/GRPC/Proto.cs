/*
 * Defines two protocol buffer messages for the gRPC API: a request carrying a client id, scheme,
 * retention timestamp, name and existing id, and a file metadata record. Each class keeps its
 * fields in private backing members, and the serialization path runs from WriteTo into
 * InternalWriteTo, while parsing runs from MergeFrom(CodedInputStream) or Parser into
 * InternalMergeFrom. CalculateSize must predict exactly the bytes InternalWriteTo emits, because
 * length-prefixed embedding relies on it. Fields still at their default value are skipped on the
 * wire, and tags the parser does not recognise are kept in _unknownFields, so they survive a read,
 * write or clone.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace HybridStore.API.GRPC {

  /// <summary>
  /// Message with five fields. A string or number field equal to "" or 0 counts as absent and is
  /// never written, so an explicitly set zero cannot be told apart from an unset one after a round
  /// trip.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  internal sealed class HsDuplicateRequest : pb::IMessage<HsDuplicateRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Holds wire fields whose tags this class does not know. It stays null until one is read, and
    /// every method checks for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public HsDuplicateRequest() {
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public HsDuplicateRequest(HsDuplicateRequest other) : this() {
      // Strings are immutable, so sharing references with the source is enough; only the mutable
      // Timestamp needs a deep copy.
      clientId_ = other.clientId_;
      scheme_ = other.scheme_;
      // The Timestamp is cloned so that later edits to the copy's RetentionDate cannot change the
      // source message; null is kept as null, meaning the field is absent.
      retentionDate_ = other.retentionDate_ != null ? other.retentionDate_.Clone() : null;
      name_ = other.name_;
      existingId_ = other.existingId_;
      // Unknown fields are cloned too, so a copy re-serializes the same extra tags as its source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// One shared parser whose factory builds a fresh empty message for each parse; parsed data
    /// never lands in a shared instance.
    /// </summary>
    private static readonly pb::MessageParser<HsDuplicateRequest> _parser = new pb::MessageParser<HsDuplicateRequest>(() => new HsDuplicateRequest());
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<HsDuplicateRequest> Parser { get { return _parser; } }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Position 5 in the generated file descriptor's message list; the index must match the
      // declaration order in the schema the reflection class was built from.
      get { return global::HybridStore.API.GRPC.HybridStoreReflection.Descriptor.MessageTypes[5]; }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public HsDuplicateRequest Clone() {
      return new HsDuplicateRequest(this);
    }

    /// <summary>Field number for the "ClientId" field.</summary>
    public const int ClientIdFieldNumber = 1;
    /// <summary>
    /// Starts as "" rather than null, so the Length checks in hashing, sizing and writing never
    /// need a null test.
    /// </summary>
    private string clientId_ = "";
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ClientId {
      get { return clientId_; }
      set {
        // Null is rejected with ArgumentNullException; to clear the field, assign "" instead.
        clientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Scheme" field.</summary>
    public const int SchemeFieldNumber = 2;
    private int scheme_;
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int Scheme {
      get { return scheme_; }
      set {
        scheme_ = value;
      }
    }

    /// <summary>Field number for the "RetentionDate" field.</summary>
    public const int RetentionDateFieldNumber = 3;
    /// <summary>
    /// Unlike the strings, null here is the absent state, and the setter accepts null to clear it.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp retentionDate_;
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Google.Protobuf.WellKnownTypes.Timestamp RetentionDate {
      get { return retentionDate_; }
      set {
        retentionDate_ = value;
      }
    }

    /// <summary>Field number for the "Name" field.</summary>
    public const int NameFieldNumber = 4;
    private string name_ = "";
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Name {
      get { return name_; }
      set {
        name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ExistingId" field.</summary>
    public const int ExistingIdFieldNumber = 5;
    private long existingId_;
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long ExistingId {
      get { return existingId_; }
      set {
        existingId_ = value;
      }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // Any non-HsDuplicateRequest argument becomes null through the as cast, and the typed
      // overload returns false for it.
      return Equals(other as HsDuplicateRequest);
    }
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(HsDuplicateRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ClientId != other.ClientId) return false;
      if (Scheme != other.Scheme) return false;
      // object.Equals compares the timestamps by value and treats two nulls as equal, one null as
      // unequal.
      if (!object.Equals(RetentionDate, other.RetentionDate)) return false;
      if (Name != other.Name) return false;
      if (ExistingId != other.ExistingId) return false;
      // Two messages with identical known fields still differ if they carry different unknown
      // tags.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-default fields, so messages that Equals calls equal,
      // including unset versus default, hash the same.
      int hash = 1;
      if (ClientId.Length != 0) hash ^= ClientId.GetHashCode();
      if (Scheme != 0) hash ^= Scheme.GetHashCode();
      if (retentionDate_ != null) hash ^= RetentionDate.GetHashCode();
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (ExistingId != 0L) hash ^= ExistingId.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Renders the message as JSON for debugging, which the DebuggerDisplay attribute also shows.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands off to the stream, which calls InternalWriteTo through IBufferMessage.
      output.WriteRawMessage(this);
    }
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Proto3 omits default values: an empty ClientId writes nothing at all.
      if (ClientId.Length != 0) {
        // The tag is field number shifted left by 3 plus wire type: 1<<3 | 2 (length-delimited) =
        // 10.
        output.WriteRawTag(10);
        output.WriteString(ClientId);
      }
      if (Scheme != 0) {
        // 2<<3 | 0 (varint) = 16.
        output.WriteRawTag(16);
        output.WriteInt32(Scheme);
      }
      if (retentionDate_ != null) {
        // 3<<3 | 2 = 26; the Timestamp is written as a length-prefixed nested message.
        output.WriteRawTag(26);
        output.WriteMessage(RetentionDate);
      }
      if (Name.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(Name);
      }
      if (ExistingId != 0L) {
        // 5<<3 | 0 = 40; a varint, so negative ids take ten bytes.
        output.WriteRawTag(40);
        output.WriteInt64(ExistingId);
      }
      // Unknown fields are appended after the known ones, keeping whatever was read in.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Each branch must mirror the matching branch in InternalWriteTo; a mismatch corrupts any
      // enclosing length prefix.
      int size = 0;
      if (ClientId.Length != 0) {
        // The 1 counts the tag byte, since every tag here is below 128 and fits in a single varint
        // byte; ComputeStringSize already includes the length prefix.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientId);
      }
      if (Scheme != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Scheme);
      }
      if (retentionDate_ != null) {
        // ComputeMessageSize adds the nested Timestamp's own length prefix to its body size.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(RetentionDate);
      }
      if (Name.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (ExistingId != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(ExistingId);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(HsDuplicateRequest other) {
      // Merging null is a no-op instead of an error.
      if (other == null) {
        return;
      }
      // Only non-default values from other overwrite this one, so merging can never reset a field
      // back to "" or 0.
      if (other.ClientId.Length != 0) {
        ClientId = other.ClientId;
      }
      if (other.Scheme != 0) {
        Scheme = other.Scheme;
      }
      // A Timestamp present in other is merged field by field into this one, creating it first if
      // absent, instead of replacing the reference.
      if (other.retentionDate_ != null) {
        if (retentionDate_ == null) {
          RetentionDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        RetentionDate.MergeFrom(other.RetentionDate);
      }
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      if (other.ExistingId != 0L) {
        ExistingId = other.ExistingId;
      }
      // Unknown fields from both messages are combined, not replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      // The stream drives parsing through InternalMergeFrom, which merges into the current values
      // rather than clearing them first.
      input.ReadRawMessage(this);
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks the end of a group; returning here lets an enclosing group parse resume.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Tags with unknown numbers, or known numbers with an unexpected wire type, are
            // stored, not dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClientId = input.ReadString();
            break;
          }
          case 16: {
            Scheme = input.ReadInt32();
            break;
          }
          case 26: {
            // A repeated occurrence of field 3 merges into the existing Timestamp, which matches
            // protobuf's rule for singular message fields.
            if (retentionDate_ == null) {
              RetentionDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(RetentionDate);
            break;
          }
          case 34: {
            Name = input.ReadString();
            break;
          }
          case 40: {
            ExistingId = input.ReadInt64();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Metadata message with seven fields, two of them timestamps and one an enum, following the same
  /// write, size, merge and parse pattern as the request class above.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  internal sealed class HsFileMetadata : pb::IMessage<HsFileMetadata>
      , pb::IBufferMessage
  {
    private pb::UnknownFieldSet _unknownFields;

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public HsFileMetadata() {
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public HsFileMetadata(HsFileMetadata other) : this() {
      scheme_ = other.scheme_;
      // Both timestamps are deep-copied independently; either may be null.
      retentionDate_ = other.retentionDate_ != null ? other.retentionDate_.Clone() : null;
      creationDate_ = other.creationDate_ != null ? other.creationDate_.Clone() : null;
      name_ = other.name_;
      size_ = other.size_;
      checkSum_ = other.checkSum_;
      fileType_ = other.fileType_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    private static readonly pb::MessageParser<HsFileMetadata> _parser = new pb::MessageParser<HsFileMetadata>(() => new HsFileMetadata());
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<HsFileMetadata> Parser { get { return _parser; } }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Position 6 in the file descriptor's message list, right after the request type at 5.
      get { return global::HybridStore.API.GRPC.HybridStoreReflection.Descriptor.MessageTypes[6]; }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public HsFileMetadata Clone() {
      return new HsFileMetadata(this);
    }

    /// <summary>Field number for the "Scheme" field.</summary>
    public const int SchemeFieldNumber = 1;
    private int scheme_;
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int Scheme {
      get { return scheme_; }
      set {
        scheme_ = value;
      }
    }

    /// <summary>Field number for the "RetentionDate" field.</summary>
    public const int RetentionDateFieldNumber = 2;
    private global::Google.Protobuf.WellKnownTypes.Timestamp retentionDate_;
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Google.Protobuf.WellKnownTypes.Timestamp RetentionDate {
      get { return retentionDate_; }
      set {
        retentionDate_ = value;
      }
    }

    /// <summary>Field number for the "CreationDate" field.</summary>
    public const int CreationDateFieldNumber = 3;
    private global::Google.Protobuf.WellKnownTypes.Timestamp creationDate_;
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Google.Protobuf.WellKnownTypes.Timestamp CreationDate {
      get { return creationDate_; }
      set {
        creationDate_ = value;
      }
    }

    /// <summary>Field number for the "Name" field.</summary>
    public const int NameFieldNumber = 4;
    private string name_ = "";
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Name {
      get { return name_; }
      set {
        name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Size" field.</summary>
    public const int SizeFieldNumber = 5;
    private long size_;
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long Size {
      get { return size_; }
      set {
        size_ = value;
      }
    }

    /// <summary>Field number for the "CheckSum" field.</summary>
    public const int CheckSumFieldNumber = 6;
    private string checkSum_ = "";
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string CheckSum {
      get { return checkSum_; }
      set {
        checkSum_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "FileType" field.</summary>
    public const int FileTypeFieldNumber = 7;
    /// <summary>
    /// World is the starting value, and the methods below treat it as the default: a FileType of
    /// World is never written, hashed or merged.
    /// </summary>
    private global::HybridStore.API.GRPC.HsFileType fileType_ = global::HybridStore.API.GRPC.HsFileType.World;
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::HybridStore.API.GRPC.HsFileType FileType {
      get { return fileType_; }
      set {
        fileType_ = value;
      }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as HsFileMetadata);
    }
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(HsFileMetadata other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Every field takes part, in declaration order, and the first mismatch returns false.
      if (Scheme != other.Scheme) return false;
      if (!object.Equals(RetentionDate, other.RetentionDate)) return false;
      if (!object.Equals(CreationDate, other.CreationDate)) return false;
      if (Name != other.Name) return false;
      if (Size != other.Size) return false;
      if (CheckSum != other.CheckSum) return false;
      if (FileType != other.FileType) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      if (Scheme != 0) hash ^= Scheme.GetHashCode();
      if (retentionDate_ != null) hash ^= RetentionDate.GetHashCode();
      if (creationDate_ != null) hash ^= CreationDate.GetHashCode();
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (Size != 0L) hash ^= Size.GetHashCode();
      if (CheckSum.Length != 0) hash ^= CheckSum.GetHashCode();
      // Hashing skips World for the same reason writing does, keeping unset and World consistent.
      if (FileType != global::HybridStore.API.GRPC.HsFileType.World) hash ^= FileType.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Scheme != 0) {
        // Field 1 as a varint: 1<<3 | 0 = 8.
        output.WriteRawTag(8);
        output.WriteInt32(Scheme);
      }
      if (retentionDate_ != null) {
        // 2<<3 | 2 = 18, a nested Timestamp message.
        output.WriteRawTag(18);
        output.WriteMessage(RetentionDate);
      }
      if (creationDate_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(CreationDate);
      }
      if (Name.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(Name);
      }
      if (Size != 0L) {
        output.WriteRawTag(40);
        output.WriteInt64(Size);
      }
      if (CheckSum.Length != 0) {
        // 6<<3 | 2 = 50, a length-prefixed string.
        output.WriteRawTag(50);
        output.WriteString(CheckSum);
      }
      // A FileType of World produces no bytes, so a reader sees the field as absent and falls back
      // to World again.
      if (FileType != global::HybridStore.API.GRPC.HsFileType.World) {
        // 7<<3 | 0 = 56; the enum goes out as its integer value in a varint.
        output.WriteRawTag(56);
        output.WriteEnum((int) FileType);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (Scheme != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Scheme);
      }
      if (retentionDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(RetentionDate);
      }
      if (creationDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(CreationDate);
      }
      if (Name.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (Size != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Size);
      }
      if (CheckSum.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(CheckSum);
      }
      if (FileType != global::HybridStore.API.GRPC.HsFileType.World) {
        // The enum is sized as its integer varint; a negative value would take ten bytes.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) FileType);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(HsFileMetadata other) {
      if (other == null) {
        return;
      }
      if (other.Scheme != 0) {
        Scheme = other.Scheme;
      }
      if (other.retentionDate_ != null) {
        if (retentionDate_ == null) {
          RetentionDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        RetentionDate.MergeFrom(other.RetentionDate);
      }
      // CreationDate is merged the same way as RetentionDate: deep merge into a fresh or existing
      // instance.
      if (other.creationDate_ != null) {
        if (creationDate_ == null) {
          CreationDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        CreationDate.MergeFrom(other.CreationDate);
      }
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      if (other.Size != 0L) {
        Size = other.Size;
      }
      if (other.CheckSum.Length != 0) {
        CheckSum = other.CheckSum;
      }
      // A World in other leaves this FileType unchanged, so merge cannot switch a value back to
      // World.
      if (other.FileType != global::HybridStore.API.GRPC.HsFileType.World) {
        FileType = other.FileType;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // Same end-group guard as in the request parser.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unrecognised tags are kept for re-serialization.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            Scheme = input.ReadInt32();
            break;
          }
          case 18: {
            if (retentionDate_ == null) {
              RetentionDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(RetentionDate);
            break;
          }
          case 26: {
            // The Timestamp is created only when absent, so a repeated tag merges into it.
            if (creationDate_ == null) {
              CreationDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(CreationDate);
            break;
          }
          case 34: {
            Name = input.ReadString();
            break;
          }
          case 40: {
            Size = input.ReadInt64();
            break;
          }
          case 50: {
            CheckSum = input.ReadString();
            break;
          }
          case 56: {
            // The integer is cast directly, so a number without a named HsFileType member is kept
            // as is and not rejected.
            FileType = (global::HybridStore.API.GRPC.HsFileType) input.ReadEnum();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
