/*
 * Minimal form result contract, exposing only a settable name.
 */
namespace cyroRel.Web.Domain.DTO;

public interface IFormResultDTO
{
    string Name { get; set; }
}
