/*
 * Asynchronously lists AllowedCulture entries; the cancellation token is optional and defaults to
 * CancellationToken.None.
 */
using cyroRel.WF.Abstractions.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Services
{
    public interface ICultureService
    {
        Task<IEnumerable<AllowedCulture>> GetAllowedCultures(CancellationToken cancellationToken = default);
    }
}
