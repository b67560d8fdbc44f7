namespace cyroRel.Common
{
    /// <summary>
    /// first request may contain a PageSize to restrict number of returned data items
    /// result data may have a continue id if data was cut
    /// next requests can restrict returned data items by PageSize and must contain the given ContinueId
    /// </summary>
    public interface IPointerPagedRequest
    {
        /// <summary>
        /// Leave this null on the first request. On later requests, pass the ContinueId from the
        /// previous result.
        /// </summary>
        string? ContinueId { get; set; }
        int? PageSize { get; set; }
    }
}
