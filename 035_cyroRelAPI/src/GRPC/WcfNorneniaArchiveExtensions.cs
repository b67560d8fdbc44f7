/*
 * Converts values between the service contract types and the archive and common types. Enums are
 * matched by member name through ToEnumOrError, RetrieveOptions are rebuilt from RawMode, and
 * NameValue items and lists are copied one element at a time, with null entries kept. The
 * NameValue helpers take and return the same type, so they produce new objects with the same Name
 * and Value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Nornenia.Unify.CommonItemURI;
using cyroRel.Archive_copy.API;
using Nornenia.Unify.Common;
using cyroRel.Utils;

namespace cyroRel.API.GRPC;

public static class WcfNorneniaArchiveExtensions
{
    /// <summary>
    /// Shorthand for TaskResult.ConvertTo.
    /// </summary>
    public static TaskResult<Q> conv<T, Q>(this TaskResult<T> taskResult, Func<T, Q> convert) => taskResult.ConvertTo(convert);

    /// <summary>
    /// The mapping is by name, so both enums must keep matching member names. A value with no
    /// same-named member throws InvalidOperationException.
    /// </summary>
    public static cyroRel.API.Service.LinkType ToWcfLinkType(this Nornenia.Archive.API.LinkType linkType) => linkType.ToEnumOrError<cyroRel.API.Service.LinkType>();

    public static Nornenia.Archive.API.LinkType FromWcfLinkType(this cyroRel.API.Service.LinkType linkType) => linkType.ToEnumOrError<Nornenia.Archive.API.LinkType>();

    public static RetrieveOptions FromWcfRetrieveOptions(this cyroRel.API.Service.RetrieveOptions options)
    {
        // RawMode is the only option carried across.
        return new RetrieveOptions { RawMode = options.RawMode, };
    }

    public static cyroRel.API.Service.RetrieveOptions ToWcfRetrieveOptions(this RetrieveOptions options)
    {
        return new cyroRel.API.Service.RetrieveOptions { RawMode = options.RawMode, };
    }

    #region NameValue

    public static NameValue ToWcfNameValue(this NameValue nameValue)
    => new NameValue { Name = nameValue.Name, Value = nameValue.Value, };
    public static NameValue FromWcfNameValue(this NameValue nameValue)
    => new NameValue { Name = nameValue.Name, Value = nameValue.Value, };

    /// <summary>
    /// Null in gives null out. The attribute tells nullable analysis that a non-null list gives a
    /// non-null result.
    /// </summary>
    [return: NotNullIfNotNull("nameValue")]
    public static List<NameValue> ToWcfNameValuesOrNull(this List<NameValue> nameValue)
    {
        if (nameValue == null)
            return null;

        return nameValue.ToWcfNameValues();
    }

    /// <summary>
    /// Null items stay null at the same index. ConvertAll already builds a new list, and ToList
    /// copies it once more.
    /// </summary>
    public static List<NameValue> ToWcfNameValues(this List<NameValue> nameValue)
    => nameValue.ConvertAll(a => a is null ? null : a.ToWcfNameValue()).ToList();

    [return: NotNullIfNotNull("nameValue")]
    public static List<NameValue> FromWcfNameValuesOrNull(this List<NameValue> nameValue)
    {
        // Same null pass-through as ToWcfNameValuesOrNull, for the opposite direction.
        if (nameValue == null)
            return null;

        return nameValue.FromWcfNameValues();
    }

    public static List<NameValue> FromWcfNameValues(this List<NameValue> nameValue)
    => nameValue.ConvertAll(a => a is null ? null : a.FromWcfNameValue()).ToList();

    #endregion

    /// <summary>
    /// The value is turned into a string by interpolation and parsed into T. When TryParseEnum
    /// gives no value, the exception message names both types and the source value.
    /// </summary>
    public static T ToEnumOrError<T>(this object otherEnum)
        where T : struct
    =>
        $"{otherEnum}".TryParseEnum<T>()
        ?? throw new InvalidOperationException($"Error converting {otherEnum.GetType()} into {typeof(T)}: '{otherEnum}'");
}
