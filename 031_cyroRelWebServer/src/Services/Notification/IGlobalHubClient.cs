using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Server.Services.Notification;

/// <summary>
/// Клиент глобального хаба
/// </summary>
public interface IGlobalHubClient
{
    /// <summary>
    /// Отправить сообщение клиенту SignalR  
    /// </summary>
    Task ReceiveMessage(IServerEventMessageDTO message);

}
