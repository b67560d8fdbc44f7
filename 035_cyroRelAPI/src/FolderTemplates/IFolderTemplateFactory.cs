using cyroRel.Common.FolderTemplates;
using Nornenia.Unify.Common.FolderTemplates;
using System;

namespace cyroRel.API.FolderTemplates
{
  /// <summary>
  ///  Factory for creating objects that are needed for Template and Folder Structure related operations
  /// </summary>
  public interface IFolderTemplateFactory
  {
    /// <summary>
    /// ItemUri is used to correct Item -Uri, in case of TempRoots, will relocate them into Assembly Site
    /// </summary>
    IItemUriRelocator ItemUriRelocator { get; }
    
    
    /// <summary>
    /// Some (non-writable) mandatory classification item attributes are allowed to be null for templates. This class provides 
    /// support to check what types of elements attributes are allowed to be null
    /// </summary>
    IAllowedChecks AllowedChecks { get; }
    
    /// <summary>
    /// For info/check
    /// </summary>
    IFolderTemplateAccess FolderTemplateAccess { get; }
    
    /// <summary>
    /// Folder Template Utils for information about Template 
    /// </summary>
    IFolderTemplateChecks FolderTemplateChecks { get; }
    
    /// <summary>
    /// Helper for creating elements in the Hierarchy 
    /// </summary>
    IHierarchyElementCreator HierarchyElementCreator { get; }
    
    
    /// <summary>
    /// Folder Template Utils for information about Template
    /// </summary>
    [Obsolete("Use IFolderTemplateChecks and IHierarchyElementCreator for the new Templates", true)]
    IFolderTemplateUtils FolderTemplateUtils { get; }
    
    /// <summary>
    /// Folder Template Loader for FolderTemplates in Xml Files Location <see cref="IFolderTemplateLoader"/>
    /// </summary>
    [Obsolete("old FolderTemplates!", true)]
    IFolderTemplateLoader FolderTemplateLoader { get; }
    
    /// <summary>
    /// Helper/Utility for building and/or modifying elements based on a folder structure template
    /// </summary>
    IHierarchyElementRecursiveBuilder HierarchyElementRecursiveBuilder { get; }
    
    /// <summary>
    /// Helper/Utility for creating an element based on a folder structure template
    /// </summary>
    IFolderTemplateCreator FolderTemplateCreator { get; }
    
    /// <summary>
    /// Folder Template Builder <see cref="IFolderTemplateBuilder"/>
    /// </summary>
    [Obsolete("Use IFolderTemplateCreator and IHierarchyElementRecursiveBuilder for the new Templates", true)]
    IFolderTemplateBuilder FolderTemplateBuilder { get; }
  }
}
