using System.Diagnostics;

namespace cyroRel.Common.Drive;

/// <summary>
/// <br/> Identifies ONE <see cref="DriveItem"/> using <see cref="ItemUri"/> or (one of) <see cref="IDriveItemId.StorageId"/> xor <see cref="IDriveItemId.ItemUri"/>
/// </summary>
[DebuggerDisplay("itemUri:{ItemUri}, breadcrumb:{Breadcrumb}")]
public class DriveItemUri : 
    IDriveItemUri, IDriveBreadcrumb
{
    public string ItemUri   { get; }
    public string Breadcrumb { get; }

    /// <summary>
    /// Both values are stored unchecked.
    /// </summary>
    public DriveItemUri(string itemUri, string breadcrumb)
    {
        ItemUri     = itemUri;
        Breadcrumb  = breadcrumb;
    }
    public override string ToString() => $"{{itemUri:{ItemUri}, breadcrumb:{Breadcrumb}}}";

    /// <summary>
    /// This shares its root item URI and breadcrumb constants with DriveItemId.Root.
    /// </summary>
    public static DriveItemUri Root { get; } = new(DriveStorageIdTools.RootItemUri, breadcrumb: DriveStorageIdTools.RootBreadcrumb);
}
