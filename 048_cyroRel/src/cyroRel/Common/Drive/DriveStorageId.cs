using System.Diagnostics;

namespace cyroRel.Common.Drive;

/// <summary>
/// <br/> Identifies ONE <see cref="DriveItem"/> using <see cref="StorageId"/> or (one of) <see cref="IDriveItemId.StorageId"/> xor <see cref="IDriveItemId.ItemUri"/>
/// </summary>
[DebuggerDisplay("storageId:{StorageId}, breadcrumb:{Breadcrumb}")]
public class DriveStorageId : 
    IDriveStorageId, IDriveBreadcrumb
{
    /// <summary>
    /// These values are not validated, so null can still be passed despite the non-nullable types.
    /// </summary>
    public byte[]   StorageId   { get; }
    public string   Breadcrumb  { get; }

    public DriveStorageId(byte[] storageId, string breadcrumb)
    {
        StorageId   = storageId ;
        Breadcrumb  = breadcrumb;
    }
    public override string ToString() => $"{{storageId:{DriveStorageIdTools.StorageIdToString(StorageId)}, breadcrumb:{Breadcrumb}}}";

    /// <summary>
    /// This uses the same root constants as DriveItemId.Root, so the two forms of root stay
    /// aligned.
    /// </summary>
    public static DriveStorageId Root   { get; } = new(DriveStorageIdTools.RootStorageId, breadcrumb: DriveStorageIdTools.RootBreadcrumb);
}
