using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Server event data message DTO.
/// </summary>
[ExcludeFromCodeCoverage]
public class ServerEventMessageDTO : IServerEventMessageDTO
{
    /// <inheritdoc />
    [JsonConverter(typeof(StringEnumConverter), true)]
    public ServerEventItemType Item { get; set; }

    /// <inheritdoc />
    [JsonConverter(typeof(StringEnumConverter), true)]
    public ServerEventActionType Action { get; set; }

    /// <inheritdoc />
    [JsonProperty(TypeNameHandling = TypeNameHandling.Objects)]
    public IServerEventData Data { get; set; }
}
