/*
 * Search service settings: provider, endpoint URIs, credentials, index name and the saved queries
 * built from SavedSearchQueryConfig.
 */
namespace cyroRel.WF.Abstractions.Config
{
  public class SearchConfig
  {
    public string IndexName { get; set; } = null;

    public enum ProviderEnum
    {
      None,
      Elasticsearch,
      WfElasticsearch,
      Azure
    }

    public ProviderEnum Provider { get; set; }
    public Uri[] Endpoints { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
    /// <summary>
    /// Starts as an empty array rather than null, so it can be enumerated even when nothing is
    /// configured.
    /// </summary>
    public SavedSearchQueryConfig[] SavedQueries { get; set; } = Array.Empty<SavedSearchQueryConfig>();
  }
}
