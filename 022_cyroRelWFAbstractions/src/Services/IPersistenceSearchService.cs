/*
 * Paged search of persisted workflow instances for one definition, returning the total count
 * together with the page of instances; it also exposes a DefaultSorting value.
 */
using cyroRel.WF.Abstractions.DTO;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Services
{
    public interface IPersistenceSearchService
    {
        PersistenceSortValueDTO DefaultSorting { get; }

        /// <summary>
        /// T appears in no parameter, so callers must name it explicitly; skip 0 and take 20 apply
        /// when those arguments are omitted.
        /// </summary>
        Task<(long TotalCount, IEnumerable<PersistenceWorkflowInstance<object>> Schedules)> Search<T>(string definitionId, IEnumerable<PersistenceSearchValueDTO> filter, IEnumerable<PersistenceSortValueDTO> sort, int skip = 0, int take = 20, CancellationToken cancellationToken = default);
    }
}
