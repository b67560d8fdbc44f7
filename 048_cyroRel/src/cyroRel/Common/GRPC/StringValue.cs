/*
 * Wraps a string for protobuf so that null, empty and other text survive as distinct states. Value
 * sets the IsNull and IsEmpty flags. Encoded, the only serialized member, turns that state into a
 * tagged string and back.
 */
using ProtoBuf;
using cyroRel.Utils;

namespace cyroRel.Common.GRPC;

[ProtoContract]
// implementation follows ProtoBufs wrapper type pattern
// see: https://github.com/protocolbuffers/protobuf/blob/main/src/google/protobuf/wrappers.proto
public class StringValue
{
    private string? _value;

    //--------
    public StringValue()
        : this(null)
    {
    }

    public StringValue(string? value)
    {
        Value = value;
    }

    //--------
    public string? Value
    { 
        get => GetValue(this);
        set
        {
            _value = value;
            // Both flags are set for null, since string.IsNullOrEmpty counts null as empty.
            IsEmpty = string.IsNullOrEmpty(value);
            IsNull = value == null;
        }
    }

    /// <summary>
    /// The flags are checked before the stored text, so null wins over empty.
    /// </summary>
    static string? GetValue(StringValue? v)
    {
        if (v == null)
            return null;

        if (v.IsNull)
            return null;

        if (v.IsEmpty)
            return string.Empty;

        return v._value;
    }

    public bool IsEmpty { get; private set; }
    public bool IsNull { get; private set; }

    [ProtoMember(1)]
    public string Encoded
    {
        get
        {
            // Null encodes as "n" and empty as "e"; other text gets a leading "v", so "abc"
            // becomes "vabc".
            if (IsNull)
                return "n";

            if (IsEmpty)
                return "e";

            return "v" + _value;
        }
        set
        {
            if (value == null || value == "n")
            {
                IsNull = true;
                IsEmpty = false;
                _value = null;
            }
            else if (value == "e")
            {
                IsNull = false;
                IsEmpty = true;
                _value = string.Empty;
            }
            else if (value.StartsWith("v", StringComparison.Ordinal))
            {
                IsNull = false;
                IsEmpty = false;
                // Dropping the tag restores the text; a bare "v" gives an empty string with
                // IsEmpty left false.
                _value = value.Substring(1);
            }
            else
                throw new ArgumentException("Invalid encoded string value: " + value);
        }
    }

    //--------
    public static implicit operator string?(StringValue? v) => v == null ? null : GetValue(v);
    public static implicit operator StringValue?(string? v) => new StringValue(v);
    public override string ToString() => $"{nameof(StringValue)}(" + new[] { IsEmpty ? "<empty>" : null, IsNull ? "<null>" : null, Value.FormatValue() }.JoinNotNullOrEmpty(", ") + ")";
}
