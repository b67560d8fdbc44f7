namespace cyroRel.Common.Drive
{
    // extended version of it at DriveItemId.APIDataModel ~220
    public interface IDriveStorageId : IDriveBreadcrumb
    {
        // SecureDriveStorageId ===> UNSIGNED!
        byte[] StorageId { get; }
    }
}
