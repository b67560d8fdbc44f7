/*
 * Declares the folder-template services one factory hands out, pairing the current checks, element
 * creation and template building with obsolete members kept for the old templates.
 */
using System;
using Nornenia.Unify.Common.FolderTemplates;
using cyroRel.API.FolderTemplates;
using cyroRel.Common.FolderTemplates;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    public interface IFolderTemplateFactory
    {
        IItemUriRelocator ItemUriRelocator { get; }
        IAllowedChecks AllowedChecks { get; }
        IFolderTemplateAccess FolderTemplateAccess { get; }
        IFolderTemplateChecks FolderTemplateChecks { get; }
        IHierarchyElementCreator HierarchyElementCreator { get; }

        [Obsolete("Use IFolderTemplateChecks and IHierarchyElementCreator for the new Templates")]
        IFolderTemplateUtils FolderTemplateUtils { get; }

        [Obsolete("old FolderTemplates!")]
        IFolderTemplateLoader FolderTemplateLoader { get; }

        /// <summary>
        /// Unlike FolderTemplateFactory, this contract exposes neither IconPathFetcher nor
        /// FolderFetcher.
        /// </summary>
        IHierarchyElementRecursiveBuilder HierarchyElementRecursiveBuilder { get; }
        IFolderTemplateCreator FolderTemplateCreator { get; }

        [Obsolete("Use IFolderTemplateCreator and IHierarchyElementRecursiveBuilder for the new Templates")]
        IFolderTemplateBuilder FolderTemplateBuilder { get; }
    }
}
