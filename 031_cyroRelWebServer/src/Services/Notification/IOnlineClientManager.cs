/*
 * Declares how client connections are added, removed by connection ID, and looked up singly, all
 * together, or filtered by user or tenant.
 */
namespace cyroRel.Web.Server.Services.Notification;

/// <summary>
/// Управление подключениями клиентов
/// </summary>
public interface IOnlineClientManager
{
    void Add(IOnlineClient client);

    bool Remove(string connectionId);

    IOnlineClient? GetByConnectionIdOrNull(string connectionId);

    IReadOnlyList<IOnlineClient> GetAllClients();

    IReadOnlyList<IOnlineClient> GetAllByUserId(int userId);

    IReadOnlyList<IOnlineClient> GetAllByTenantId(int tenantId);
}
