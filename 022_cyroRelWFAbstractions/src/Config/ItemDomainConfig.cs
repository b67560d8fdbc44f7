/*
 * Selects an item domain provider; if nothing is configured, Provider is Any, the enum's zero
 * value.
 */
namespace cyroRel.WF.Abstractions.Config
{
  public class ItemDomainConfig
  {
    public enum ProviderEnum
    {
      Any,
      cyroRelEnterprise,
      cyroRelCloud,
      AzureFileShare,
      O365
    }

    public ItemDomainConfig.ProviderEnum Provider { get; set; }
  }
}
