/*
 * Describes one cache event passed through CacheUpdated: the kind of change, the resulting entry,
 * and the old key as a storage ID, an item URI or both. Instances come only from the static
 * factories, because the constructor is private.
 */
using System;

namespace cyroRel.Common.Drive;

[System.Diagnostics.DebuggerDisplay("Cache-{ChangeType}: ({OldItemUri}, {OldStorageId}) -> {NewId}")]
public class DriveStorageIdToolsCacheEventArgs : EventArgs
{
    public static DriveStorageIdToolsCacheEventArgs Cleared()
        => new DriveStorageIdToolsCacheEventArgs(ChangedType.Cleared);
    /// <summary>
    /// A read by item URI stores the URI as OldItemUri and the found entry as NewId, which is null
    /// on a miss.
    /// </summary>
    public static DriveStorageIdToolsCacheEventArgs Read(DriveItemId? read, string byItemUri)
        => new DriveStorageIdToolsCacheEventArgs(ChangedType.Read, @read, oldItemUri: byItemUri);
    public static DriveStorageIdToolsCacheEventArgs Read(DriveItemId? read, byte[] byStorageId)
        => new DriveStorageIdToolsCacheEventArgs(ChangedType.Read, @read, byStorageId);
    /// <summary>
    /// Splits the previous entry into its storage ID and item URI for the Old fields; a null key
    /// leaves both null.
    /// </summary>
    public static DriveStorageIdToolsCacheEventArgs Updated(DriveItemId update, DriveItemId key)
        => new DriveStorageIdToolsCacheEventArgs(ChangedType.Updated, update, key?.StorageId, key?.ItemUri);
    public static DriveStorageIdToolsCacheEventArgs Added(DriveItemId add)
        => new DriveStorageIdToolsCacheEventArgs(ChangedType.Added, add);

    public enum ChangedType
    {
        Read,
        Added,
        Updated,
        Removed,
        Cleared

    }

    private DriveStorageIdToolsCacheEventArgs(ChangedType changeType, DriveItemId? newId = null, byte[]? oldStorageId = null, string? oldItemUri = null)
    {
        ChangeType = changeType;
        NewId = newId;
        OldStorageId = oldStorageId;
        OldItemUri = oldItemUri;
    }

    public ChangedType ChangeType { get; }
    public DriveItemId? NewId { get; }
    public byte[]? OldStorageId { get; }
    public string? OldItemUri { get; }
    public override string ToString()
    {
        // Null old fields become empty values, so the old key always prints as a DriveItemId, even
        // for Cleared or Added events.
        return $"Cache-{ChangeType} {new DriveItemId(OldStorageId ?? [], OldItemUri ?? "", "")} => {NewId}";
    }
}
