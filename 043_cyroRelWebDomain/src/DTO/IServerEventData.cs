/*
 * Payload of a server event; every implementation exposes a user id.
 */
namespace cyroRel.Web.Domain.DTO;

public interface IServerEventData
{
    int UserId { get; set; }
}
