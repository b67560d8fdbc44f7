/*
 * One page of results, plus the ContinueId that goes with that page.
 */
using System.Collections.Generic;

namespace Nornenia.Archive.API.Paging
{
    public interface IPointerPagedResult<T>
    {
        IList<T> Data { get; set; }

        string ContinueId { get; set; }
    }
}
