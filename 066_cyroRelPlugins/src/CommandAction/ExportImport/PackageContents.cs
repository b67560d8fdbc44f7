/*
 * Serializable description of one export/import package: flags for which kinds of content it
 * includes, plus the content itself (global site settings, folder tree, element formats, folder
 * paths, folder and document templates, search forms and localizations).
 */
using cyroRel.API.Service;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using FolderTemplate = cyroRel.Common.FolderTemplates.FolderTemplate;

namespace cyroRel.Plugins.CommandAction.ExportImport;

[Serializable]
public class PackageContents {
    public bool IncludeGlobalSite { get; set; }

    public bool IncludeSubfolders { get; set; }

    public bool IncludeFolderAttributes { get; set; }

    public bool IncludeFolderTemplates { get; set; }

    public bool IncludeSearchForms { get; set; }

    public bool IncludeDocTemplates { get; set; }

    public bool IncludeFormats { get; set; }

    public bool IncludeFormatsInSubfolders { get; set; }

    public GlobalSiteSettings? GlobalSiteSettings { get; set; }

    public HierarchyElementRecursive? FolderStructure { get; set; }

    public List<ElementFormat> Formats { get; set; }

    public List<ElementFormat> AdditionalFormats { get; set; }

    public List<FolderPath> FolderPaths { get; set; }

    public List<FolderTemplate> FolderTemplates { get; set; }

    public List<FullDocTemplate> DocTemplates { get; set; }

    public List<FullSearchForm> SearchForms { get; set; }

    /// <summary>
    /// Two-level lookup: an int key, then a string key, each leading to a list of LocalizationValue
    /// entries.
    /// </summary>
    public Dictionary<int, Dictionary<string, List<LocalizationValue>>> Localizations { get; set; }
    
    /// <summary>
    /// Starts with empty global settings and empty format, additional format, folder path, folder
    /// template and localization collections.
    /// </summary>
    public PackageContents() {
        GlobalSiteSettings = new GlobalSiteSettings();
        Formats = [];
        AdditionalFormats = [];
        FolderPaths = [];
        FolderTemplates = [];
        Localizations = [];
    }
}
