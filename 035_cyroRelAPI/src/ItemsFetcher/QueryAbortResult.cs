namespace cyroRel.API.ItemsFetcher
{

  /// <summary>
  /// Defines if user wants to continue process when getting error from server
  /// </summary>
  public enum QueryAbortResult
  {
    /// <summary>
    /// User decided to abort fetching
    /// </summary>
    Abort,
    /// <summary>
    /// User decided to continue fetching
    /// </summary>
    Continue,
    /// <summary>
    /// User decided to retry the current request
    /// </summary>
    Retry
  }
}
