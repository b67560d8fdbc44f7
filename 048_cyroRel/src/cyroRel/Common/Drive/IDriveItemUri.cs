/*
 * Pairs the inherited drive breadcrumb with the item's URI string.
 */
namespace cyroRel.Common.Drive
{
    public interface IDriveItemUri : IDriveBreadcrumb
    {
        string ItemUri { get; }
    }
}
