/*
 * Names the system WebDAV areas, from global site to recycle bin.
 */
namespace cyroRel.Web.Domain.ConfigDTO;

public enum SystemWebDavNames
{
    GLOBALSITE,
    MYSITE,
    SHARESITE,
    MAILBOX,
    RECYCLEBIN
}
