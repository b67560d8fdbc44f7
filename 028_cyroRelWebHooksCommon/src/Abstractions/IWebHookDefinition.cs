/*
 * Read-only description of one webhook: its name, display name and description.
 */
namespace cyroRel.Web.Hooks.Common.Abstractions
{
    public interface IWebHookDefinition
    {
        string Description { get; }

        string DisplayName { get; }

        string Name { get; }
    }
}
