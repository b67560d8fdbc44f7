namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Display settings for a grid of extra attribute rows.
  /// </summary>
  public interface IExtraAttributeDataRowsProviderConfig
  {
    /// <summary>
    /// If the element has a filter then show it
    /// </summary>
    bool ShowFilter { get; set; }
    /// <summary>
    /// How many rows should be shown in one page.
    /// </summary>
    int PageSize { get; set; }
  }
}
