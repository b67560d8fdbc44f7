/*
 * Returns a sequence of sidebar items and takes no input but cancellation.
 */
using cyroRel.Web.Domain.ConfigDTO;

namespace cyroRel.Web.Domain.Services
{
    public interface ISidebarItemService
    {
        Task<IEnumerable<SidebarItemDTO>> GetItems(CancellationToken cancellationToken = default);
    }
}
