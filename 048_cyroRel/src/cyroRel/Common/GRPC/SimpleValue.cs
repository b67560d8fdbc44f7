/*
 * Wraps one value-type value as a protobuf message; converting a null wrapper back gives
 * default(T), so it can't be told apart from a stored default.
 */
using ProtoBuf;
using cyroRel.Utils;

namespace cyroRel.Common.GRPC;

[ProtoContract]
public class SimpleValue<T> where T : struct
{
    //--------
    public SimpleValue()
    {
    }

    public SimpleValue(T value)
    {
        Value = value;
    }

    //--------
    [ProtoMember(1)]
    public T Value { get; set; }

    //--------
    public static implicit operator T(SimpleValue<T>? v) => v == null ? default : v.Value;
    public static implicit operator SimpleValue<T>(T v) => new SimpleValue<T> { Value = v };
    public override string ToString() => $"{nameof(SimpleValue<T>)}<{typeof(T)}>({Value.FormatValue()})";
}
