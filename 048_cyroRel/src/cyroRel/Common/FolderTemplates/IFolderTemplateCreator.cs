/*
 * Builds a folder template from an optional name, description, source folder tree, target folder
 * name, target users and owners. Every parameter defaults to null, so Build() with no arguments is
 * a valid call.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
using System.Collections.Generic;

namespace cyroRel.Common.FolderTemplates
{
    public interface IFolderTemplateCreator
    {
        FolderTemplate Build(
            string? name = null,
            string? description = null,
            cyroRel.Plugins.CommandAction.FolderTemplates.HierarchyElementRecursive? folder = null,
            string? targetFolderName = null,
            List<MessageRecipientById>? targetUsers = null,
            List<MessageRecipientById>? owners = null);
    }
}
