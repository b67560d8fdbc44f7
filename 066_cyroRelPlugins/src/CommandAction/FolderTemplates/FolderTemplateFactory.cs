/*
 * Builds the folder-template services for one hierarchy provider, each created on first use and
 * then reused for the life of the factory. The constructor only wires Lazy<T> delegates, so
 * nothing is constructed until a property reads its Value. Dependencies are pulled through other
 * lazies' Value, so services needing the same collaborator share one instance, such as a single
 * FolderTemplateAccess behind AllowedChecks, HierarchyElementCreator and FolderTemplateUtils.
 * Obsolete members keep the old template path alongside the newer checks, creator and builder.
 */
using System;
using Nornenia.Unify.Common.FolderTemplates;
using cyroRel.API;
using cyroRel.API.FolderTemplates;
using cyroRel.Common;
using cyroRel.Common.FolderTemplates;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    /// <summary>
    /// Adds two getters, IconPathFetcher and FolderFetcher, that the interface does not declare.
    /// </summary>
    public class FolderTemplateFactory : IFolderTemplateFactory
    {
        private readonly Lazy<IItemUriRelocator> _itemUriRelocator;
        private readonly Lazy<IAllowedChecks> _allowedChecks;
        private readonly Lazy<IFolderTemplateAccess> _folderTemplateAccess;
        private readonly Lazy<IFolderTemplateChecks> _folderTemplateChecks;
        private readonly Lazy<IHierarchyElementCreator> _hierarchyElementCreator;

        [Obsolete("old FolderTemplates!")]
        private readonly Lazy<IFolderTemplateUtils> _folderTemplateUtils;

        [Obsolete("old FolderTemplates!")]
        private readonly Lazy<IFolderTemplateLoader> _folderTemplateLoader;

        private readonly Lazy<IIconPathFetcher> _iconPathFetcher;
        private readonly Lazy<IFolderFetcher> _folderFetcher;
        private readonly Lazy<IHierarchyElementRecursiveBuilder> _hierarchyElementRecursiveBuilder;
        private readonly Lazy<IFolderTemplateCreator> _folderTemplateCreator;

        [Obsolete("old FolderTemplates!")]
        private readonly Lazy<IFolderTemplateBuilder> _folderTemplateBuilder;

        public FolderTemplateFactory(IHierarchyProvider hierarchyProvider)
        {
            // Each delegate runs at most once, on the first Value read; a Lazy<T> built from a
            // delegate alone is thread-safe in execution-and-publication mode, so concurrent first
            // reads get one instance, and a constructor exception is cached and rethrown on later
            // reads.
            _itemUriRelocator = new Lazy<IItemUriRelocator>(() => new ItemUriRelocator());
            // hierarchyProvider is captured here and in the FolderFetcher delegate, so both
            // services receive the provider given to this constructor.
            _folderTemplateAccess = new Lazy<IFolderTemplateAccess>(() => new FolderTemplateAccess(hierarchyProvider));
            _allowedChecks = new Lazy<IAllowedChecks>(() => new AllowedChecks(_folderTemplateAccess.Value));
            // Reading FolderTemplateChecks first builds FolderTemplateAccess, then AllowedChecks,
            // then this; assignment order here is irrelevant because no delegate runs inside the
            // constructor.
            _folderTemplateChecks = new Lazy<IFolderTemplateChecks>(() => new FolderTemplateChecks(_allowedChecks.Value));
            _hierarchyElementCreator = new Lazy<IHierarchyElementCreator>(() => new HierarchyElementCreator(_itemUriRelocator.Value, _folderTemplateAccess.Value));

            // The old utilities reuse the same AllowedChecks, FolderTemplateAccess and
            // HierarchyElementCreator instances that the newer properties hand out.
            _folderTemplateUtils = new Lazy<IFolderTemplateUtils>(() => new FolderTemplateUtils(_allowedChecks.Value, _folderTemplateAccess.Value, _hierarchyElementCreator.Value));
            _folderTemplateLoader = new Lazy<IFolderTemplateLoader>(() => new FolderTemplateLoader(_folderTemplateUtils.Value));

            _iconPathFetcher = new Lazy<IIconPathFetcher>(() => new IconPaths());
            _folderFetcher = new Lazy<IFolderFetcher>(() => new FolderFetcher(hierarchyProvider));
            _hierarchyElementRecursiveBuilder = new Lazy<IHierarchyElementRecursiveBuilder>(() => new HierarchyElementRecursiveBuilder(_folderFetcher.Value));
            // IconPaths is shared by this creator and the obsolete builder; FolderFetcher by the
            // recursive builder and the obsolete builder.
            _folderTemplateCreator = new Lazy<IFolderTemplateCreator>(() => new FolderTemplateCreator(_iconPathFetcher.Value));
            _folderTemplateBuilder = new Lazy<IFolderTemplateBuilder>(() => new FolderTemplateBuilder(_iconPathFetcher.Value, _folderFetcher.Value));
        }

        public IItemUriRelocator ItemUriRelocator => _itemUriRelocator.Value;
        public IAllowedChecks AllowedChecks => _allowedChecks.Value;
        public IFolderTemplateAccess FolderTemplateAccess => _folderTemplateAccess.Value;
        public IFolderTemplateChecks FolderTemplateChecks => _folderTemplateChecks.Value;
        public IHierarchyElementCreator HierarchyElementCreator => _hierarchyElementCreator.Value;

        [Obsolete("Use IFolderTemplateChecks and IHierarchyElementCreator for the new Templates")]
        public IFolderTemplateUtils FolderTemplateUtils => _folderTemplateUtils.Value;

        [Obsolete("old FolderTemplates!")]
        public IFolderTemplateLoader FolderTemplateLoader => _folderTemplateLoader.Value;

        public IIconPathFetcher IconPathFetcher => _iconPathFetcher.Value;
        public IFolderFetcher FolderFetcher => _folderFetcher.Value;
        public IHierarchyElementRecursiveBuilder HierarchyElementRecursiveBuilder => _hierarchyElementRecursiveBuilder.Value;
        public IFolderTemplateCreator FolderTemplateCreator => _folderTemplateCreator.Value;

        [Obsolete("Replaced by IFolderTemplateCreator and IHierarchyElementRecursiveBuilder")]
        public IFolderTemplateBuilder FolderTemplateBuilder => _folderTemplateBuilder.Value;
    }
}
