/*
 * Enumerates the two actions on global site owners: creating or modifying a site.
 */
namespace cyroRel.Forms.Controls.AdminSite
{
    public enum GlobalSiteOwnersActionType
    {
        NewSite,
        ModifySite
    }
}
