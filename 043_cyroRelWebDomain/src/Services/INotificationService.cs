/*
 * Sends server event messages, passed as params, in a single call.
 */
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface INotificationService
    {
        Task SendAsync(params IServerEventMessageDTO[] messages);
    }
}
