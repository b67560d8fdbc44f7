/*
 * Builds the folder-template services on demand from one hierarchy provider and exposes each
 * through a property. Every service sits in a Lazy whose factory takes its dependencies from other
 * Lazy fields, so reading one property creates only the chain it needs, and each instance is then
 * reused by every property and dependent. For example, the first read of FolderTemplateChecks
 * creates FolderTemplateAccess, then AllowedChecks, then the checks object; a later read of
 * AllowedChecks returns that same instance. The provider is captured by the closures and is passed
 * directly only to FolderTemplateAccess and FolderFetcher.
 */
using cyroRel.Common.FolderTemplates;
using System;

namespace cyroRel.API.FolderTemplates
{
  /// <summary>
  /// Holds no state beyond the Lazy fields set up in the constructor.
  /// </summary>
  public class FolderTemplateFactory : IFolderTemplateFactory
  {
    /// <summary>
    /// These fields are assigned once in the constructor and read only through the properties and
    /// the other Lazy factories.
    /// </summary>
    private readonly Lazy<Nornenia.Unify.Common.FolderTemplates.IItemUriRelocator> _itemUriRelocator;
    private readonly Lazy<cyroRel.Common.FolderTemplates.IAllowedChecks> _allowedChecks;
    private readonly Lazy<Nornenia.Unify.Common.FolderTemplates.IFolderTemplateAccess> _folderTemplateAccess;
    private readonly Lazy<IFolderTemplateChecks> _folderTemplateChecks;

    private readonly Lazy<Nornenia.Unify.Common.FolderTemplates.IHierarchyElementCreator> _hierarchyElementCreator;
    /// <summary>
    /// Marked obsolete like its property, as are the loader and builder fields; they are still
    /// built lazily, so nothing is created unless they are read.
    /// </summary>
    [Obsolete("old FolderTemplates!")]
    private readonly Lazy<Nornenia.Unify.Common.FolderTemplates.IFolderTemplateUtils> _folderTemplateUtils;
    [Obsolete("old FolderTemplates!")]
    private readonly Lazy<IFolderTemplateLoader> _folderTemplateLoader;

    private readonly Lazy<cyroRel.Common.IIconPathFetcher> _iconPathFetcher;
    private readonly Lazy<cyroRel.Common.FolderTemplates.IFolderFetcher> _folderFetcher;
    private readonly Lazy<cyroRel.Common.FolderTemplates.IHierarchyElementRecursiveBuilder> _hierarchyElementRecursiveBuilder;
    private readonly Lazy<cyroRel.Common.FolderTemplates.IFolderTemplateCreator> _folderTemplateCreator;
    [Obsolete("old FolderTemplates!")]
    private readonly Lazy<cyroRel.Common.FolderTemplates.IFolderTemplateBuilder> _folderTemplateBuilder;

    /// <summary>
    /// Only the factory delegates are created here, and no service exists until a property is read.
    /// In Lazy's default thread-safe mode, concurrent first reads get one instance, and an
    /// exception from a factory is cached and rethrown on later reads.
    /// </summary>
    public FolderTemplateFactory(IHierarchyProvider hierarchyProvider)
    {
      _itemUriRelocator = new Lazy<Nornenia.Unify.Common.FolderTemplates.IItemUriRelocator>(() => { return new Nornenia.Unify.Common.FolderTemplates.ItemUriRelocator(); });
      _folderTemplateAccess = new Lazy<Nornenia.Unify.Common.FolderTemplates.IFolderTemplateAccess>(() => { return new FolderTemplateAccess(hierarchyProvider); });

      // Built on _folderTemplateAccess, so AllowedChecks and HierarchyElementCreator share one
      // access object.
      _allowedChecks = new Lazy<cyroRel.Common.FolderTemplates.IAllowedChecks>(() => { return new cyroRel.Common.FolderTemplates.AllowedChecks(_folderTemplateAccess.Value); });
      _folderTemplateChecks = new Lazy<cyroRel.Common.FolderTemplates.IFolderTemplateChecks>(() => { return new cyroRel.Common.FolderTemplates.FolderTemplateChecks(_allowedChecks.Value); });

      // Needs both the relocator and the access object, and creates them on first read if they are
      // not there yet.
      _hierarchyElementCreator = new Lazy<Nornenia.Unify.Common.FolderTemplates.IHierarchyElementCreator>(() => { return new Nornenia.Unify.Common.FolderTemplates.HierarchyElementCreator(_itemUriRelocator.Value, _folderTemplateAccess.Value); });

      // Depends on three other services, so its first read can create FolderTemplateAccess,
      // AllowedChecks, ItemUriRelocator and HierarchyElementCreator.
      _folderTemplateUtils = new Lazy<Nornenia.Unify.Common.FolderTemplates.IFolderTemplateUtils>(() => { return new Nornenia.Unify.Common.FolderTemplates.FolderTemplateUtils(_allowedChecks.Value, _folderTemplateAccess.Value, _hierarchyElementCreator.Value); });
      _folderTemplateLoader = new Lazy<IFolderTemplateLoader>(() => { return new FolderTemplateLoader(_folderTemplateUtils.Value); });

      _iconPathFetcher = new Lazy<cyroRel.Common.IIconPathFetcher>(() => { return new IconPaths(); });
      // FolderFetcher is shared by the recursive builder and the obsolete builder.
      _folderFetcher = new Lazy<cyroRel.Common.FolderTemplates.IFolderFetcher>(() => { return new FolderFetcher(hierarchyProvider); });
      _hierarchyElementRecursiveBuilder = new Lazy<cyroRel.Common.FolderTemplates.IHierarchyElementRecursiveBuilder>(() => { return new cyroRel.Common.FolderTemplates.HierarchyElementRecursiveBuilder(_folderFetcher.Value); });
      _folderTemplateCreator = new Lazy<cyroRel.Common.FolderTemplates.IFolderTemplateCreator>(() => { return new cyroRel.Common.FolderTemplates.FolderTemplateCreator(_iconPathFetcher.Value); });
      // Shares the IconPaths and FolderFetcher instances with FolderTemplateCreator and
      // HierarchyElementRecursiveBuilder.
      _folderTemplateBuilder = new Lazy<cyroRel.Common.FolderTemplates.IFolderTemplateBuilder>(() => { return new cyroRel.Common.FolderTemplates.FolderTemplateBuilder(_iconPathFetcher.Value, _folderFetcher.Value); });
    }

    /// <summary>
    /// Each property returns the cached instance and creates it, together with its dependencies, on
    /// first read.
    /// </summary>
    public Nornenia.Unify.Common.FolderTemplates.IItemUriRelocator ItemUriRelocator
    {
      get { return _itemUriRelocator.Value; }
    }

    public cyroRel.Common.FolderTemplates.IAllowedChecks AllowedChecks
    {
      get { return _allowedChecks.Value; }
    }

    public Nornenia.Unify.Common.FolderTemplates.IFolderTemplateAccess FolderTemplateAccess
    {
      get { return _folderTemplateAccess.Value; }
    }

    public cyroRel.Common.FolderTemplates.IFolderTemplateChecks FolderTemplateChecks
    {
      get { return _folderTemplateChecks.Value; }
    }

    public Nornenia.Unify.Common.FolderTemplates.IHierarchyElementCreator HierarchyElementCreator
    {
      get { return _hierarchyElementCreator.Value; }
    }

    /// <summary>
    /// Obsolete only as a warning, so callers still compile; the newer checks and element creator
    /// are exposed as separate properties.
    /// </summary>
    [Obsolete("Use IFolderTemplateChecks and IHierarchyElementCreator for the new Templates")]
    public Nornenia.Unify.Common.FolderTemplates.IFolderTemplateUtils FolderTemplateUtils
    {
      get { return _folderTemplateUtils.Value; }
    }

    [Obsolete("old FolderTemplates!")]
    public IFolderTemplateLoader FolderTemplateLoader
    {
      get { return _folderTemplateLoader.Value; }
    }

    public cyroRel.Common.IIconPathFetcher IconPathFetcher
    {
      get { return _iconPathFetcher.Value; }
    }

    public cyroRel.Common.FolderTemplates.IFolderFetcher FolderFetcher
    {
      get { return _folderFetcher.Value; }
    }

    public cyroRel.Common.FolderTemplates.IHierarchyElementRecursiveBuilder HierarchyElementRecursiveBuilder
    {
      get { return _hierarchyElementRecursiveBuilder.Value; }
    }

    public cyroRel.Common.FolderTemplates.IFolderTemplateCreator FolderTemplateCreator
    {
      get { return _folderTemplateCreator.Value; }
    }

    /// <summary>
    /// Obsolete as an error, so code that references this property no longer compiles, although its
    /// Lazy field is still set up in the constructor.
    /// </summary>
    [Obsolete("Replaced by IFolderTemplateCreator and IHierarchyElementRecursiveBuilder", true)]
    public cyroRel.Common.FolderTemplates.IFolderTemplateBuilder FolderTemplateBuilder
    {
      get { return _folderTemplateBuilder.Value; }
    }
  }
}
