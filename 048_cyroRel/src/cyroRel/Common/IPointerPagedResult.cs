using System.Collections.Generic;

namespace cyroRel.Common
{
    /// <summary>
    /// first request may contain a PageSize to restrict number of returned data items
    /// result data may have a continue id if data was cut
    /// next requests can restrict returned data items by PageSize and must contain the given ContinueId
    /// </summary>
    public interface IPointerPagedResult<T>
    {
        /// <summary>
        /// A null ContinueId means there are no more pages.
        /// </summary>
        IList<T>? Data { get; set; }
        string? ContinueId { get; set; }
    }
}
