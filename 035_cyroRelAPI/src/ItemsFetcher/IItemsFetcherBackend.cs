using System;

namespace cyroRel.API.ItemsFetcher
{
  /// <summary>
  /// Hooks the host supplies to the items fetcher. The QueryAbort callbacks receive the failing
  /// page number, the page size and the exception, and return whether to abort, skip the page or
  /// retry it.
  /// </summary>
  public interface IItemsFetcherBackend
  {
    /// <summary>
    /// Callback function to customize retry availability when fetching documents fails
    /// </summary>
    QueryAbortResult QueryAbortDocument(int pageNum, int pageSize, Exception exception);
    /// <summary>
    /// Callback function to customize retry availability when fetching elements fails
    /// </summary>
    QueryAbortResult QueryAbortElement(int pageNum, int pageSize, Exception exception);
    /// <summary>
    /// Callback function to call when items fetch state has been changed.
    /// </summary>
    /// <param name="fetched">Current items fetch state</param>
    void SetProgressStatus(FetchedInfo fetched);
    /// <summary>
    /// Callback function for logging different events from ItemsFetcher
    /// </summary>
    /// <param name="message">Log message</param>
    /// <param name="isError">True if event represents an error</param>
    /// <param name="ex">Additional Exception that caused the error</param>
    void InternalLog(string message, bool isError = false, Exception ex = null);
  }
}
