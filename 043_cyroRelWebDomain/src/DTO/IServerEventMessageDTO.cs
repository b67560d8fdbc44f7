/*
 * A server event: the action, the item kind, and optional data.
 */
namespace cyroRel.Web.Domain.DTO;

public interface IServerEventMessageDTO
{
    ServerEventActionType Action { get; set; }

    IServerEventData? Data { get; set; }

    ServerEventItemType Item { get; set; }
}
