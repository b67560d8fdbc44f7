/*
 * Lists the storage retention choices for global site owners, with UseStorageScheme pinned to the
 * value 3.
 */
namespace cyroRel.Forms.Controls.AdminSite
{
    public enum GlobalSiteOwnersStorageRetention
    {
        Default,
        Custom,
        Forever,
        // members cyroRel.Forms (003) names (GlobalSiteOwnersViewModel)
        UseStorageScheme = 3,
    }
}
