/*
 * Lets a protobuf response carry a reference value that may be null by wrapping it as a single
 * field; Create and the extension method build the wrapper.
 */
using ProtoBuf;
using cyroRel.Utils;

namespace cyroRel.Common.GRPC;

public class NullableResponse
{
    public static NullableResponse<T> Create<T>(T value)
        where T : class
    {
        return new NullableResponse<T>(value);
    }
}

[ProtoContract]
public class NullableResponse<T>
    where T : class
{
    public NullableResponse(T value)
    {
        Value = value;
    }

    public NullableResponse()
    {
        Value = null;
    }

    [ProtoMember(1)]
    public T? Value { get; set; }

    public static implicit operator T?(NullableResponse<T>? v) => v!.Value;
    /// <summary>
    /// A null value becomes a wrapper holding null, never a null wrapper.
    /// </summary>
    public static implicit operator NullableResponse<T>(T? v) => new NullableResponse<T>(v);
    public override string ToString() => $"{nameof(NullableResponse<T>)}<{typeof(T)}>({Value.FormatValue()})";
}

public static class NullableResponseExtension
{
    public static NullableResponse<T> ToNullableResponse<T>(this T? value)
        where T : class
    {
        return new NullableResponse<T>(value);
    }
}
