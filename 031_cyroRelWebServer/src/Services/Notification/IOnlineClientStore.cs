namespace cyroRel.Web.Server.Services.Notification;

/// <summary>
/// Сторедж подключенных SignalR клиентов
/// </summary>
public interface IOnlineClientStore
{
    /// <summary>
    /// Добавить клиента
    /// </summary>
    void Add(IOnlineClient client);

    /// <summary>
    /// Удалить клиента
    /// </summary>
    bool Remove(string connectionId);

    /// <summary>
    /// Удалить клиента
    /// </summary>
    bool TryRemove(string connectionId, out IOnlineClient? client);

    /// <summary>
    /// Найти клиента
    /// </summary>
    bool TryGet(string connectionId, out IOnlineClient? client);

    /// <summary>
    /// Lookup by connection id only, not by user.
    /// </summary>
    bool Contains(string connectionId);

    /// <summary>
    /// Получить всех клиентов
    /// </summary>
    IReadOnlyList<IOnlineClient> GetAll();
}
