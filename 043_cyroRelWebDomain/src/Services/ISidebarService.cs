/*
 * Gives main navigation items, which take a caller-supplied isWfEnabled flag, and the sidebar site
 * entries.
 */
using cyroRel.Web.Domain.ConfigDTO;

namespace cyroRel.Web.Domain.Services
{
    public interface ISidebarService
    {
        Task<IEnumerable<NavigationItemDTO>> GetMainNavigation(
            bool isWfEnabled,
            CancellationToken cancellationToken = default);
        Task<IEnumerable<SidebarItemDTO>> GetSites(
            CancellationToken cancellationToken = default);
    }

}
