namespace cyroRel.Common.Drive
{
    /// <summary>Identifies one drive item by item URI, storage id or breadcrumb.</summary>
    public interface IDriveItemId : IDriveStorageId, IDriveItemUri
    {
    }
}
