/*
 * Defines two protobuf message classes for a file-deletion call: a request that carries a client
 * identifier string and a numeric id, and a response that carries a single done flag. Each class
 * keeps its values in private backing fields. WriteTo reaches InternalWriteTo to serialize them,
 * CalculateSize sizes them, and MergeFrom or the static Parser reaches InternalMergeFrom to read
 * them back. A field at its default value (empty string, zero, false) is skipped when writing,
 * hashing and merging, so it cannot be told apart from an unset field. Tags a class does not
 * recognise are kept in _unknownFields and written out again, so a round trip keeps them.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace HybridStore.API.GRPC {
#region Messages
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
internal sealed partial class HsDeleteFileRequest : pb::IMessage<HsDeleteFileRequest>
    , pb::IBufferMessage
{
  /// <summary>
  /// Holds wire fields whose tags this class does not handle. It stays null until one arrives, and
  /// Equals, GetHashCode, CalculateSize and InternalWriteTo all include it.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public HsDeleteFileRequest() {
    // OnConstruction is a partial hook; if no other part of the class implements it, the compiler
    // removes the call.
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public HsDeleteFileRequest(HsDeleteFileRequest other) : this() {
    // The string is immutable and the id is a value, so plain field copies are enough here, while
    // the unknown fields are cloned so that changes to the copy cannot reach the original's set.
    clientId_ = other.clientId_;
    id_ = other.id_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    OnConstruction();
  }
  /// <summary>
  /// One shared parser; its factory hands each parse a fresh empty instance for InternalMergeFrom
  /// to fill.
  /// </summary>
  private static readonly pb::MessageParser<HsDeleteFileRequest> _parser = new pb::MessageParser<HsDeleteFileRequest>(() => new HsDeleteFileRequest());
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<HsDeleteFileRequest> Parser { get { return _parser; } }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // Index 3 ties this class to the fourth entry in the descriptor's message list, so it must
    // stay in step with the declaration order of the messages.
    get { return global::HybridStore.API.GRPC.HybridStoreReflection.Descriptor.MessageTypes[3]; }
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public HsDeleteFileRequest Clone() {
    return new HsDeleteFileRequest(this);
  }

  /// <summary>
  /// Field number 1 with wire type 2 (length-delimited) gives the tag (1 &lt;&lt; 3) | 2 = 10,
  /// which InternalWriteTo writes and InternalMergeFrom matches.
  /// </summary>
  public const int ClientIdFieldNumber = 1;
  private string clientId_ = "";
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public string ClientId {
    get { return clientId_; }
    set {
      // Null is rejected here, so every reader can call ClientId.Length without a check; the empty
      // string stands for "not set".
      clientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>
  /// Field number 2 with wire type 0 (varint) gives the tag (2 &lt;&lt; 3) | 0 = 16.
  /// </summary>
  public const int IdFieldNumber = 2;
  private long id_;
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public long Id {
    get { return id_; }
    set {
      id_ = value;
    }
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    // The cast yields null for any other type, and the typed overload returns false on null.
    return Equals(other as HsDeleteFileRequest);
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(HsDeleteFileRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Fields are compared first and then the unknown fields, so two messages that differ only in
    // unrecognised data are not equal.
    if (ClientId != other.ClientId) return false;
    if (Id != other.Id) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    // Default-valued fields are left out of the hash. This matches Equals, where a default field
    // compares equal whether it was set or not.
    if (ClientId.Length != 0) hash ^= ClientId.GetHashCode();
    if (Id != 0L) hash ^= Id.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    // WriteRawMessage routes to InternalWriteTo below, which is where the wire layout is defined.
    output.WriteRawMessage(this);
  }
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Fields are written in field-number order and only when non-default, so an all-default
    // message with no unknown fields serializes to zero bytes.
    if (ClientId.Length != 0) {
      output.WriteRawTag(10);
      output.WriteString(ClientId);
    }
    if (Id != 0L) {
      output.WriteRawTag(16);
      output.WriteInt64(Id);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (ClientId.Length != 0) {
      // This adds one byte for tag 10 plus the length prefix and the UTF-8 bytes; for example,
      // ClientId "abc" costs 1 + (1 + 3) = 5 bytes. The count must match exactly what
      // InternalWriteTo writes.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientId);
    }
    if (Id != 0L) {
      // Id is a varint; negative int64 values are sign-extended and take ten bytes.
      size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(HsDeleteFileRequest other) {
    if (other == null) {
      return;
    }
    // Only non-default values from other overwrite this message, so a zero Id or an empty ClientId
    // in other never clears a value already here.
    if (other.ClientId.Length != 0) {
      ClientId = other.ClientId;
    }
    if (other.Id != 0L) {
      Id = other.Id;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    // ReadRawMessage routes into InternalMergeFrom; current values stay unless the input sets
    // them.
    input.ReadRawMessage(this);
  }
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of the input or of the current length-limited segment, which
    // ends the loop.
    while ((tag = input.ReadTag()) != 0) {
    // The low three bits are the wire type; 4 marks the end of an enclosing group when this
    // message is nested inside one.
    if ((tag & 7) == 4) {
      // Abort on any end group tag.
      return;
    }
    switch(tag) {
        default:
          // Any other tag, including a known field number that arrives with an unexpected wire
          // type, is kept as unknown rather than rejected.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          // If the field appears more than once in the input, the last value wins.
          ClientId = input.ReadString();
          break;
        }
        case 16: {
          Id = input.ReadInt64();
          break;
        }
      }
    }
  }
}

[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
internal sealed partial class HsDeleteFileResponse : pb::IMessage<HsDeleteFileResponse>
    , pb::IBufferMessage
{
  /// <summary>
  /// Holds unrecognised wire fields, the same way as in the request class.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public HsDeleteFileResponse() {
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public HsDeleteFileResponse(HsDeleteFileResponse other) : this() {
    // A bool copies by value, and the unknown fields are cloned so the two instances stay
    // independent.
    done_ = other.done_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    OnConstruction();
  }
  private static readonly pb::MessageParser<HsDeleteFileResponse> _parser = new pb::MessageParser<HsDeleteFileResponse>(() => new HsDeleteFileResponse());
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<HsDeleteFileResponse> Parser { get { return _parser; } }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // Index 4 is the entry after the request's index 3 in the same descriptor list.
    get { return global::HybridStore.API.GRPC.HybridStoreReflection.Descriptor.MessageTypes[4]; }
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public HsDeleteFileResponse Clone() {
    return new HsDeleteFileResponse(this);
  }

  /// <summary>
  /// Field 1 as a varint gives the tag (1 &lt;&lt; 3) | 0 = 8.
  /// </summary>
  public const int DoneFieldNumber = 1;
  private bool done_;
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Done {
    get { return done_; }
    set {
      done_ = value;
    }
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as HsDeleteFileResponse);
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(HsDeleteFileResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Done != other.Done) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    // False is the default, so it is left out of the hash just as it is treated as unset
    // everywhere else.
    if (Done != false) hash ^= Done.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Done is written only when true, so a false response with no unknown fields is empty on the
    // wire.
    if (Done != false) {
      output.WriteRawTag(8);
      output.WriteBool(Done);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (Done != false) {
      // One tag byte plus one varint byte, since a true bool encodes as the single byte 1.
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(HsDeleteFileResponse other) {
    if (other == null) {
      return;
    }
    // A merge can set Done to true but can never reset it to false.
    if (other.Done != false) {
      Done = other.Done;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  [global::System.Diagnostics.DebuggerNonUserCode]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    if ((tag & 7) == 4) {
      // Abort on any end group tag.
      return;
    }
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        // ReadBool treats any nonzero varint as true.
        case 8: {
          Done = input.ReadBool();
          break;
        }
      }
    }
  }
}

#endregion

}

#endregion Designer generated code
