namespace cyroRel.Web.Server.Services.Notification;

public interface IOnlineClient
{
    /// <summary>
    /// Key that identifies the client in the manager and the store.
    /// </summary>
    string ConnectionId { get; }

    /// <summary>
    /// ID, который выдается при каждом запросе с API
    /// </summary>
    string? CorrelationId { get; }

    /// <summary>
    /// IP-адрес клиента 
    /// </summary>
    string? IpAddress { get; }

    int UserId { get; }

    int TenantId { get; }

    DateTime ConnectTime { get; }

    /// <summary>
    /// Indexer over Properties for per-connection values.
    /// </summary>
    object? this[string key] { get; set; }

    Dictionary<string, object?> Properties { get; }
}
