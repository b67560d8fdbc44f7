/*
 * Marks a type that carries command action properties in one settable member.
 */
namespace cyroRel.Web.Domain.ConfigDTO;

public interface ICommandAction
{
    CommandActionPropsDTO CommandAction { get; set; }
}
