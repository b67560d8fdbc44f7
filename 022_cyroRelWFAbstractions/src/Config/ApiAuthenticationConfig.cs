/*
 * Holds a bindable list of API key strings, which stays null until configured.
 */
namespace cyroRel.WF.Abstractions.Config
{
  public class ApiAuthenticationConfig
  {
    public List<string> ApiKeys { get; set; }
  }
}
