/*
 * Builds a FolderTemplate object from the values it is given. Missing owner and target-user lists
 * become empty lists. The icon path comes from the root folder's element type through the injected
 * icon fetcher. The folder tree itself is passed in ready-made, so no fetching happens here.
 */
using cyroRel.Plugins.CommandAction.FolderTemplates;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;

namespace cyroRel.Common.FolderTemplates
{
    /// <summary>
    /// Obsolete: use FolderTemplateCreator
    /// </summary>
    [Obsolete("Replaced by FolderTemplateCreator and HierarchyElementRecursiveBuilder")]
    public class FolderTemplateBuilder : HierarchyElementRecursiveBuilder, IFolderTemplateBuilder
    {
        private readonly IIconPathFetcher _iconPathFetcher;

        public FolderTemplateBuilder(IIconPathFetcher iconPathFetcher, IFolderFetcher folderFetcher) : base(folderFetcher)
        {
            // A null fetcher is rejected here so IconPathFromElementType can call it without a
            // check; folderFetcher is checked by the base constructor.
            this._iconPathFetcher = iconPathFetcher ?? throw new ArgumentNullException(nameof(iconPathFetcher));
        }

        [Obsolete("Replaced by IFolderTemplateCreator.Build()")]
        public cyroRel.Plugins.CommandAction.FolderTemplates.FolderTemplate Build(
            string name = null,
            string description = null,
            HierarchyElementRecursive folder = null,
            string targetFolderName = null,
            List<MessageRecipientById> targetUsers = null,
            List<MessageRecipientById> owners = null
          )
        {
            // Null TargetUsers and Owners are replaced by empty lists, so the template always
            // carries non-null lists; a null folder leaves Folder and Icon null.
            return new cyroRel.Plugins.CommandAction.FolderTemplates.FolderTemplate()
            {
                Name = name,
                Description = description,
                Folder = folder,
                Icon = IconPathFromElementType(folder?.ElementType),
                TargetFolderName = targetFolderName,
                TargetUsers = targetUsers ?? new List<MessageRecipientById>(),
                Owners = owners ?? new List<MessageRecipientById>()
            };
        }

        private string IconPathFromElementType(ElementType? elementType)
        {
            // With no folder there is no element type, so this returns null instead of asking the
            // fetcher.
            if (elementType == null)
            {
                return null;
            }
            return _iconPathFetcher.IconPathFromElementType(elementType.Value);
        }
    }
}
