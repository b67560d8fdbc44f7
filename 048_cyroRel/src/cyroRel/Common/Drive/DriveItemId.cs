using ProtoBuf;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using Nornenia.Unify.Common;

namespace cyroRel.Common.Drive;

/// <summary>
/// <br/> Identifies ONE <see cref="DriveItem"/> using (one of) <see cref="ItemUri"/> xor <see cref="StorageId"/> xor <see cref="Breadcrumb"/>  
/// </summary>
[DebuggerDisplay("itemUri:{ItemUri}, storageId:{StorageId}, breadcrumb:{Breadcrumb}")]
[ProtoContract]
public sealed class DriveItemId :
    IDriveItemId, IDriveStorageId, IDriveBreadcrumb, IDriveItemUri
{
    /// <summary>
    /// <inheritdoc cref="DriveItemIdMetadataOfCustomColumn"/>
    /// </summary>
    [ProtoMember(1)] public string? ItemUri { get; set; }
    /// <summary>
    /// <inheritdoc cref="DriveItemIdMetadataOfCustomColumn"/>
    /// </summary>
    [ProtoMember(2)] public byte[]? StorageId { get; set; }

    /// <summary>
    /// <inheritdoc cref="DriveItemIdMetadataOfCustomColumn"/>
    /// </summary>
    [ProtoMember(3)] public string? Breadcrumb { get; set; }

    /// <summary><see cref="ItemUri"/> is not null or empty</summary>
    [MemberNotNullWhen(returnValue: true, nameof(ItemUri))]
    [System.Text.Json.Serialization.JsonIgnore] // ignore in any responses!
    [Newtonsoft.Json.JsonIgnore]                           // ignore in any responses!
    public bool HasItemUri => ItemUri != null && !string.IsNullOrEmpty(ItemUri);
    
    /// <summary><see cref="StorageId"/> is not null and not empty</summary>
    [MemberNotNullWhen(returnValue: true, nameof(StorageId))]
    [System.Text.Json.Serialization.JsonIgnore] // ignore in any responses!
    [Newtonsoft.Json.JsonIgnore]                        // ignore in any responses!
    public bool HasStorageId => StorageId != null && StorageId.Length>0;

    /// <summary><see cref="Breadcrumb"/> is not null and not empty</summary>
    [MemberNotNullWhen(returnValue: true, nameof(Breadcrumb))]
    [System.Text.Json.Serialization.JsonIgnore] // ignore in any responses!
    [Newtonsoft.Json.JsonIgnore]                        // ignore in any responses!
    public bool HasBreadcrumb => Breadcrumb != null && !string.IsNullOrEmpty(Breadcrumb);

    /// <summary><see cref="ItemUri"/> xor <see cref="StorageId"/> xor <see cref="Breadcrumb"/>, is not null or empty</summary>
    [System.Text.Json.Serialization.JsonIgnore] // ignore in any responses!
    [Newtonsoft.Json.JsonIgnore]                        // ignore in any responses!
    public bool HasValues => HasItemUri || HasStorageId || HasBreadcrumb;

    /// <summary>
    /// True only when all three identifiers are set, as opposed to HasValues, which needs any one.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore] // ignore in any responses!
    [Newtonsoft.Json.JsonIgnore]                            // ignore in any responses!
    public bool HasAllValues => HasItemUri && HasStorageId && HasBreadcrumb;

    /// <summary>
    /// Sets <see cref="StorageId"/> to <see cref="Array.Empty{T}"/> (aka no folder/file)<br/>
    /// Sets <see cref="ItemUri"/> to <see cref="string.Empty"/><br/>
    /// Sets <see cref="Breadcrumb"/> to <see cref="string.Empty"/><br/>
    /// if null
    /// </summary>
    public DriveItemId EnsureNotNull() 
    {
        // The shared empty array doubles as "no folder/file"; HasStorageId is false for it.
        StorageId   ??= Array.Empty<byte>();
        ItemUri     ??= string.Empty;
        Breadcrumb  ??= string.Empty;
        return this;
    }

    /// <summary>
    /// This describes a "nice debug string" as output for easier trouble shooting.
    /// </summary>
    /// <returns></returns>
    [SuppressMessage("Style",                "RCS1205:Order named arguments according to the order of parameters.",  Justification = "Like this it is better readable")]
    public override string ToString()
    {
        var list = new List<string>();
        // The Length pattern skips both null and empty storage ids.
        if (StorageId   is { Length:>0 }) list.Add("storageId:" + DriveStorageIdTools.StorageIdToString(StorageId));
        if (!string.IsNullOrEmpty(ItemUri   )) list.Add("itemUri:"   + ItemUri   );
        if (!string.IsNullOrEmpty(Breadcrumb)) list.Add("breadcrumb:" + Breadcrumb);
        return list.Count <= 0 ? string.Empty : "{" + string.Join(", ", list) + "}";
    }

    /// <summary>
    /// The shared root instance is mutable, because its setters and EnsureNotNull are public.
    /// </summary>
    public static DriveItemId Root { get; } = new(storageId: DriveStorageIdTools.RootStorageId, itemUri: DriveStorageIdTools.RootItemUri, breadcrumb: DriveStorageIdTools.RootBreadcrumb);

    /// <summary>
    /// Same as "<see cref="DriveItemId"/>(<see cref="Array.Empty{T}"/>())"
    /// </summary>
    public DriveItemId() : this(Array.Empty<byte>(), string.Empty, string.Empty)
    {
    }

    /// <summary>
    /// Same as "<see cref="DriveItemId"/>(<see cref="Array.Empty{T}"/>(), itemUri)"
    /// </summary>
    public DriveItemId(string itemUri) : this(Array.Empty<byte>(), itemUri, string.Empty)
    {
    }

    /// <summary>
    /// Same as "<see cref="DriveItemId"/>(storageId, <see cref="string.Empty"/>)"
    /// </summary>
    public DriveItemId(byte[] storageId) : this(storageId, string.Empty, string.Empty)
    {
    }

    /// <summary>
    /// Same as "<see cref="DriveItemId"/>(storageId, itemUri)"
    /// </summary>
    public DriveItemId(byte[] storageId, string itemUri, string breadcrumb)
    {
        // Arguments are stored as given, with no null check or copy.
        StorageId   = storageId ;
        ItemUri     = itemUri   ;
        Breadcrumb  = breadcrumb;
    }


    /// <summary>
    /// ItemUri is upper-cased to stay consistent with the ItemUri comparison in Equals. Null and
    /// empty storage ids hash the same, matching Equals.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(ItemUri?.ToUpperInvariant());
        hash.Add(Breadcrumb);

        if (StorageId != null)
        {
            foreach (var b in StorageId)
                hash.Add(b);
        }

        return hash.ToHashCode();
    }

    public override bool Equals(object? obj) => obj is DriveItemId id && Equals(id);

    public bool Equals(IDriveItemId? other)
    {
        if (other == null) return false;
        // Null is compared as empty on each field, so a null field and an empty one are equal.
        if (!(ItemUri ?? string.Empty).EqualsItemUri(other.ItemUri ?? string.Empty)) return false;
        if (!(Breadcrumb ?? string.Empty).Equals(other.Breadcrumb ?? string.Empty)) return false;
        if (!(StorageId ?? Array.Empty<byte>()).SequenceEqual(other.StorageId ?? Array.Empty<byte>())) return false;
        return true;
    }
}
