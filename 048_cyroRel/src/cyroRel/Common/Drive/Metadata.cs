/*
 * Defines the protobuf contract shared by file and folder metadata, plus extension methods that
 * fill it and read typed values from its property dictionary. Each Initialize method sets one
 * group of fields and returns the same instance, so calls can be chained. Times are clamped into a
 * fixed range before conversion to ProtoDateTimeOffset, and each missing time gets a fallback
 * chosen per field. The readers return a default instead of throwing when a property is absent,
 * and log the lookup at debug level.
 */
using System;
using System.IO;
using cyroRel.Utils;

using cyroRel.Common.GRPC;

using ProtoBuf;

using Serilog;

namespace cyroRel.Common.Drive;

/// <summary>
/// ProtoInclude tags 101 and 102 record the concrete subtype on the wire, so deserialization
/// recreates FolderMetadata or FileMetadata. These tags and the member numbers below must stay
/// stable for stored data to read back.
/// </summary>
[ProtoContract]
[ProtoInclude(101, typeof(FolderMetadata))]
[ProtoInclude(102, typeof(FileMetadata))]
public abstract class Metadata
{
    [ProtoMember(1)]
    public byte[]? StorageId { get; set; }
    [ProtoMember(2)]
    public byte[]? ParentStorageId { get; set; }

    [ProtoMember(3)]
    public string? Name { get; set; }

    [ProtoMember(4)]
    public FileAttributes? Attributes { get; set; }

    [ProtoMember(5)]
    // ReSharper disable once InconsistentNaming
    public ProtoDateTimeOffset? CreationTime { get; set; }
    [ProtoMember(6)]
    // ReSharper disable once InconsistentNaming
    public ProtoDateTimeOffset? LastWriteTime { get; set; }
    [ProtoMember(7)]
    // ReSharper disable once InconsistentNaming
    public ProtoDateTimeOffset? LastAccessTime { get; set; }
    [ProtoMember(8)]
    // ReSharper disable once InconsistentNaming
    public ProtoDateTimeOffset? ChangeTime { get; set; }

    [ProtoMember(9)]
    public string? MetadataETag { get; set; }

    [ProtoMember(10)]
    public PropertiesDictionary? Properties { get; set; }

}

public class PropertiesDictionary : System.Collections.Generic.Dictionary<string, AnyType>
{
}

public static class MetadataExtensions
{
    private static readonly ILogger _log = Serilog.Log.ForContext(typeof(MetadataExtensions));

    /// <summary>
    /// Bounds used by ClampTime; a value outside them is replaced by the bound and logged as a
    /// warning.
    /// </summary>
    public static readonly DateTimeOffset MinSafeTime = new DateTimeOffset(1601, 1, 1, 0, 0, 0, TimeSpan.Zero);
    public static readonly DateTimeOffset MaxSafeTime = new DateTimeOffset(9999, 12, 31, 23, 59, 59, TimeSpan.Zero);

    /// <summary>
    /// Sets only the identity and naming fields; times, file data and custom properties are set by
    /// the other Initialize methods.
    /// </summary>
    public static T Initialize<T>(this T metadata,
        byte[]? storageId,
        byte[]? parentStorageId,
        string? name,
        FileAttributes attributes,
        string? metadataETag)
        where T : Metadata
    {
        metadata.StorageId = storageId;
        metadata.ParentStorageId = parentStorageId;
        metadata.Name = name;
        metadata.Attributes = attributes;
        metadata.MetadataETag = metadataETag;
        return metadata;
    }

    /// <summary>
    /// Returns fallback for null and otherwise clamps into the safe range. Example: a value in the
    /// year 1500 returns MinSafeTime with a warning, while one in 2020 is returned unchanged.
    /// </summary>
    private static DateTimeOffset ClampTime(DateTimeOffset? value, DateTimeOffset fallback)
    {
        if (!value.HasValue)
        {
            return fallback;
        }

        if (value < MinSafeTime)
        {
            _log.Warning("Clamped DateTimeOffset {Value} to {Min}", value, MinSafeTime);
            return MinSafeTime;
        }

        if (value > MaxSafeTime)
        {
            _log.Warning("Clamped DateTimeOffset {Value} to {Max}", value, MaxSafeTime);
            return MaxSafeTime;
        }
        return value.Value;
    }

    public static T InitializeTimes<T>(this T metadata,
        DateTimeOffset? creationTime,
        DateTimeOffset? lastWriteTime,
        DateTimeOffset? lastAccessTime,
        DateTimeOffset? changeTime)
        where T : Metadata
    {
        // A missing creation or write time becomes MinSafeTime, while a missing access or change
        // time becomes the current local time.
        metadata.CreationTime = (ProtoDateTimeOffset)ClampTime(creationTime, MinSafeTime);
        metadata.LastWriteTime = (ProtoDateTimeOffset)ClampTime(lastWriteTime, MinSafeTime);
        metadata.LastAccessTime = (ProtoDateTimeOffset)ClampTime(lastAccessTime, DateTimeOffset.Now);
        metadata.ChangeTime = (ProtoDateTimeOffset)ClampTime(changeTime, DateTimeOffset.Now);
        return metadata;
    }

    public static T InitializeFile<T>(this T metadata,
        string? contentETag,
        long length)
        where T : FileMetadata
    {
        metadata.ContentETag = contentETag;
        metadata.Length = length;
        return metadata;
    }

    /// <summary>
    /// Creates the dictionary if it is absent and overwrites the item-URI and breadcrumb entries,
    /// leaving any other properties in place.
    /// </summary>
    public static T InitializeCustomProperties<T>(this T metadata,
        string itemUri,
        string breadcrumb)
        where T : Metadata
    {
        metadata.Properties ??= new PropertiesDictionary();
        metadata.Properties[CustomColumn.ItemUri.Name] = new AnyType { Values = itemUri };
        metadata.Properties[CustomColumn.Breadcrumb.Name] = new AnyType { Values = breadcrumb };
        return metadata;
    }

    /// <summary>
    /// Returns an empty string when the properties, the entry or a string value is missing.
    /// </summary>
    public static string GetItemUri(this Metadata metadata, Func<string>? scope = null)
        => metadata.Properties?.GetColumnValue<string>(CustomColumn.ItemUri, scope) ?? string.Empty;

    public static string GetBreadcrumb(this Metadata metadata, Func<string>? scope = null)
        => metadata.Properties?.GetColumnValue<string>(CustomColumn.Breadcrumb, scope) ?? string.Empty;

    public static T? GetColumnValue<T>(this Metadata? metadata, CustomColumn column, Func<string>? scope = null)
        => GetColumnValue<T>(metadata?.Properties, column, scope);

    /// <summary>
    /// Returns the value only when the entry exists and its Values is a T. A missing entry and a
    /// type mismatch both fall through to the not-found log and return default. scope is called
    /// only inside the logging argument lambdas.
    /// </summary>
    public static T? GetColumnValue<T>(this PropertiesDictionary? properties, CustomColumn column, Func<string>? scope = null)
    {
        if (properties != null && properties.TryGetValue(column.Name, out AnyType? property))
        {
            object? value = property.Values;
            // A null Values never matches this pattern, so a stored null is reported as not found.
            if (value is T t)
            {
                if (scope != null)
                {
                    _log.WithDebug("Property {ColumnName}={Value} found in {Scope:l}")
                        .Args(() => new object?[] { column.Name, property, scope() })
                        .Log();
                }
                else
                {
                    _log.WithDebug("Property {ColumnName}={Value} found")
                        .Args(column.Name, property)
                        .Log();
                }
                return t;
            }
        }

        if (scope != null)
        {
            _log.WithDebug("Property {ColumnName} not found in {Scope:l}")
                .Args(() => new object?[] { column.Name, scope() })
                .Log();
        }
        else
        {
            _log.WithDebug("Property {ColumnName} not found")
                .Args(column.Name)
                .Log();
        }
        return default;
    }

    /// <summary>
    /// Unlike GetColumnValue, it returns the raw Values for any key that is present, with no type
    /// check, so a stored null comes back as null just as a missing key does.
    /// </summary>
    public static object? GetPropertyOrDefault<T>(this T? metadata, string key, Func<string>? scope = null)
        where T : Metadata
    {
        if (metadata?.Properties != null && metadata.Properties.TryGetValue(key, out AnyType? value))
        {
            object? v = value?.Values;
            if (scope != null)
            {
                _log.WithDebug("MetadataProperty {ColumnName}={Value} found in {Scope:l}")
                    .Args(() => new object?[] { key, v, scope() })
                    .Log();
            }
            else
            {
                _log.WithDebug("MetadataProperty {ColumnName}={Value} found")
                    .Args(key, v)
                    .Log();
            }
            return v;
        }
        if (scope != null)
        {
            _log.WithDebug("MetadataProperty {ColumnName} not found in {Scope:l}")
                .Args(() => new object?[] { key, scope() })
                .Log();
        }
        else
        {
            _log.WithDebug("MetadataProperty {ColumnName} not found")
                .Args(key)
                .Log();
        }
        return default;
    }
}
