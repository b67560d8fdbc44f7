/*
 * Builds the folder-template services for one hierarchy provider and wires their dependencies. The
 * loader depends on the utilities, which depend on the URI relocator and the template access, and
 * the builder depends on the icon path and folder fetchers. Each service is wrapped in Lazy, so it
 * is created on the first read of its property and that instance is returned afterwards. Reading
 * FolderTemplateLoader therefore also creates the utilities, relocator and access objects.
 */
using cyroRel.API;
using cyroRel.API.FolderTemplates;
using cyroRel.Common;
using cyroRel.Common.FolderTemplates;
using Nornenia.Unify.Common.FolderTemplates;
using System;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    public class FolderTemplateFactory : IFolderTemplateFactory
    {
        private readonly Lazy<IItemUriRelocator> _itemUriRelocator;
        private readonly Lazy<IFolderTemplateAccess> _folderTemplateAccess;
        private readonly Lazy<IFolderTemplateUtils> _folderTemplateUtils;
        private readonly Lazy<IFolderTemplateLoader> _folderTemplateLoader;
        private readonly Lazy<IIconPathFetcher> _iconPathFetcher;
        private readonly Lazy<IFolderFetcher> _folderFetcher;
        private readonly Lazy<IFolderTemplateBuilder> _folderTemplateBuilder;

        /// <summary>
        /// Only the creation delegates are stored here; the provider is captured by the access and
        /// folder fetcher delegates.
        /// </summary>
        public FolderTemplateFactory(cyroRel.API.IHierarchyProvider hierarchyProvider)
        {
            _itemUriRelocator = new Lazy<IItemUriRelocator>(() => new ItemUriRelocator());
            _folderTemplateAccess = new Lazy<IFolderTemplateAccess>(() => new FolderTemplateAccess(hierarchyProvider));
            // Reads the other Lazy values, so the utilities share the relocator and access
            // instances this factory exposes.
            _folderTemplateUtils = new Lazy<IFolderTemplateUtils>(() => new FolderTemplateUtils(_itemUriRelocator.Value, _folderTemplateAccess.Value));
            _folderTemplateLoader = new Lazy<IFolderTemplateLoader>(() => new FolderTemplateLoader(_folderTemplateUtils.Value));
            _iconPathFetcher = new Lazy<IIconPathFetcher>(() => new IconPaths());
            _folderFetcher = new Lazy<IFolderFetcher>(() => new FolderFetcher(hierarchyProvider));
            // The builder shares the icon path and folder fetcher instances exposed by
            // IconPathFetcher and FolderFetcher.
            _folderTemplateBuilder = new Lazy<IFolderTemplateBuilder>(() => new FolderTemplateBuilder(_iconPathFetcher.Value, _folderFetcher.Value));
        }

        public IItemUriRelocator ItemUriRelocator => _itemUriRelocator.Value;
        public IFolderTemplateAccess FolderTemplateAccess => _folderTemplateAccess.Value;
        public IFolderTemplateUtils FolderTemplateUtils => _folderTemplateUtils.Value;
        public IFolderTemplateLoader FolderTemplateLoader => _folderTemplateLoader.Value;
        public IIconPathFetcher IconPathFetcher => _iconPathFetcher.Value;
        public IFolderFetcher FolderFetcher => _folderFetcher.Value;
        public IFolderTemplateBuilder FolderTemplateBuilder => _folderTemplateBuilder.Value;
    }
}
