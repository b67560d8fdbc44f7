/*
 * Sends documents or a notification by mail, each from its own request DTO, and reports the
 * outcome as a bool.
 */
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface IMailService
    {
        Task<bool> SendDocuments(SendDocumentsRequestDTO dto, CancellationToken cancellationToken = default);
        Task<bool> SendNotification(SendNotificationRequestDTO dto, CancellationToken cancellationToken = default);
    }
}
