/*
 * Contract for any type that exposes a readable and writable string identifier.
 */
namespace cyroRel.Web.Domain.ConfigDTO;

public interface IId
{
    public string Id { get; set; }
}
