/*
 * Display-side view of a folder template. Name and target folder name can be set; the element
 * type, the optional root folder tree and the target user and owner lists are read-only.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
using System.Collections.Generic;

namespace cyroRel.Common.FolderTemplates
{
    public interface IFolderTemplateVisual
    {
        string Name { get; set; }
        string TargetFolderName { get; set; }
        ElementType ElementType { get; }

        cyroRel.Plugins.CommandAction.FolderTemplates.HierarchyElementRecursive? Folder { get; }
        List<MessageRecipientById> TargetUsers { get; }
        List<MessageRecipientById> Owners { get; }
    }
}
