/*
 * Returns archive targets as card items, taking an offline flag.
 */
using cyroRel.Web.Domain.ConfigDTO;

namespace cyroRel.Web.Domain.Services;

public interface IArchiveTargetService
{
    Task<IList<CardItemResultDTO>> GetArchiveTargets(bool offline, CancellationToken cancellationToken = default);
}
