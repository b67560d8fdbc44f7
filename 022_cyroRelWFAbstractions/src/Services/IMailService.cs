/*
 * Sends mail either from recipient, subject and body strings or from a prepared
 * System.Net.Mail.MailMessage, with optional cancellation.
 */
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Services
{
    public interface IMailService
    {
        Task SendAsync(string recipient, string subject, string body, CancellationToken cancellationToken = default);
        Task SendAsync(MailMessage mailMessage, CancellationToken cancellationToken = default);
    }
}
