/*
 * Mail settings: the provider, an address for DefaultSender, and an ActionableMessageConfig
 * instance created up front so it is never null unless overwritten.
 */
namespace cyroRel.WF.Abstractions.Config
{
  public class MailConfig
  {
    public enum ProviderEnum
    {
      None, SMTP, cyroRelNotifications, Azure, cyroRelCloud
    }

    /// <summary>
    /// An unset Provider is None, the enum's zero value.
    /// </summary>
    public ProviderEnum Provider { get; set; }
    public string DefaultSender { get; set; } = "cyroRelWF@sender.example";

    public ActionableMessageConfig ActionableMessages { get; set; } = new();
  }
}
