/*
 * Obsolete builder interface. It inherits CreateTemplateElement from
 * IHierarchyElementRecursiveBuilder and adds a Build whose result is the fully qualified plugin
 * FolderTemplate type, whereas IFolderTemplateCreator.Build declares an unqualified
 * FolderTemplate. Every Build parameter is optional.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
using System.Collections.Generic;

namespace cyroRel.Common.FolderTemplates
{
    [System.Obsolete("Replaced by IFolderTemplateCreator and IHierarchyElementRecursiveBuilder")]
    public interface IFolderTemplateBuilder : IHierarchyElementRecursiveBuilder
    {
        [System.Obsolete($"Replaced by {nameof(IFolderTemplateCreator)}.{nameof(IFolderTemplateCreator.Build)}()")]
        cyroRel.Plugins.CommandAction.FolderTemplates.FolderTemplate Build(
            string? name = null,
            string? description = null,
            cyroRel.Plugins.CommandAction.FolderTemplates.HierarchyElementRecursive? folder = null,
            string? targetFolderName = null,
            List<MessageRecipientById>? targetUsers = null,
            List<MessageRecipientById>? owners = null);
    }
}
