/*
 * Queue settings: Provider defaults to Internal as the enum's zero value, ConnectionString to null
 * and Prefix to cyroRelWF.
 */
namespace cyroRel.WF.Abstractions.Config
{
  public class QueueConfig
  {
    public enum ProviderEnum
    {
      Internal,
      InMemory,
      SqlServer,
      Redis
    }

    public ProviderEnum Provider { get; set; }
    public string ConnectionString { get; set; } = null;
    public string Prefix { get; set; } = "cyroRelWF";
  }
}
