using cyroRel.Core.AdminAPI.Model;
namespace cyroRel.Core.AdminAPI.Extensions.Access;

public interface INotificationsApi
{
    /// <summary>
    /// Gets the current associated endpoint settings specified at construction.
    /// </summary>
    /// <value>The configuration.</value>
    cyroRel.Core.AdminAPI.Client.Configuration Configuration { get; }
    /// <summary>
    /// The returned identifier names the queued mail.
    /// </summary>
    System.Threading.Tasks.Task<System.Guid> SendEmail(SendEmailRequestDTO sendEmailRequestDTO);

}
