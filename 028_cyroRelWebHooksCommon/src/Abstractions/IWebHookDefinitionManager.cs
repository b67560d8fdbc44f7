/*
 * Lookup contract over webhook definitions: fetch one by name, list all, or check by name.
 */
using System.Collections.Generic;

namespace cyroRel.Web.Hooks.Common.Abstractions
{
    public interface IWebHookDefinitionManager
    {
        IWebHookDefinition GetDefinitionByName(string name);

        IEnumerable<IWebHookDefinition> GetAllDefinitions();

        bool HasDefinition(string name);
    }
}
