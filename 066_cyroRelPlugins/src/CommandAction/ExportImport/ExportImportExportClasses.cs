/*
 * Plain serializable data holders for an export/import package: global site settings as named
 * key/value pairs, a document template with its relative path, metadata, document description and
 * raw bytes, and a search form paired with an item URI path. FolderPath records a site ID,
 * hierarchy ID and WebDAV path. It can only be built through its static factories and compares two
 * locations by site and hierarchy alone.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.FolderTemplates;
using cyroRel.API;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Plugins.CommandAction.ExportImport;

/// <summary>
///     Global Site settings have no ID/URI so it doesn't fit with the rest, therefore created this weakly typed classs
/// </summary>
[Serializable]
[DebuggerDisplay("Name={Name}, FormatId={FormatId}, FormatCaption={FormatCaption}")]
public class GlobalSiteSettings {
    public string? Name { get; set; }

    /// <summary>
    /// Kept as an ordered list of pairs rather than a dictionary, so nothing here stops the same
    /// SettingsName from appearing twice.
    /// </summary>
    public List<KeyValuePair<SettingsName, string>>? Settings { get; set; }

    public int FormatId { get; set; }

    public string? FormatCaption { get; set; }
}

[Serializable]
public class FullDocTemplate {
    public string RelativePath { get; set; }

    public DocTemplate? Metadata { get; set; }

    public HierarchyDocument? Document { get; set; }

    /// <summary>
    /// Raw bytes of the template file, carried next to the metadata and document description.
    /// </summary>
    public byte[]? Content { get; set; }
}

[Serializable]
[DebuggerDisplay("ItemUriPath={ItemUriPath}, SearchForm={SearchForm}")]
public class FullSearchForm {
    public SearchForm? SearchForm { get; set; }

    public string? ItemUriPath { get; set; }
}

[Serializable]
[DebuggerDisplay("SiteId={SiteId}, HieraryhId={HieraryhId}, WebDavPath={WebDavPath}")]
public class FolderPath {
    // parameterless constructor is needed for serialization
    [Obsolete("Parameterless constructor needed for serialization", error: true)]
    private FolderPath() { }

    /// <summary>
    /// Only the static factories below call this; the fields are assigned once and exposed through
    /// read-only properties.
    /// </summary>
    private FolderPath(int siteId, int hierarchyId, string webDavPath) {
        _siteId = siteId;
        _hierarchyId = hierarchyId;
        _webDavPath = webDavPath;
    }

    /// <summary>
    /// The XML attribute is named after the public property, while that property itself is marked
    /// XmlIgnore.
    /// </summary>
    [XmlAttribute(AttributeName = nameof(SiteId))]
    private int _siteId;
    [XmlIgnore] public int SiteId => _siteId;

    [XmlAttribute(AttributeName = nameof(HierarchyId))]
    private int _hierarchyId;
    [XmlIgnore] public int HierarchyId => _hierarchyId;

    [XmlElement(ElementName = nameof(WebDavPath))]
    private string _webDavPath;
    [XmlIgnore] public string WebDavPath => _webDavPath;

    /// <summary>
    /// Matches on site and hierarchy only and ignores the WebDAV path; a null format yields false
    /// because the null-conditional makes the first comparison fail and &amp;&amp; skips the
    /// second.
    /// </summary>
    public bool IsSameSiteAndHierarchy(ElementFormat format) {
        return SiteId == format?.SiteId && HierarchyId == format.HierarchyId;
    }

    /// <summary>
    /// Same rule as the ElementFormat overload: a null path yields false and the WebDAV paths are
    /// not compared.
    /// </summary>
    public bool IsSameSiteAndHierarchy(FolderPath other) {
        return SiteId == other?.SiteId && HierarchyId == other.HierarchyId;
    }

    public static FolderPath FromElementFormat(ElementFormat format, string webDavPath) {
        if (format is null) {
            throw new ArgumentNullException(nameof(format));
        }

        return new FolderPath(format.SiteId, format.HierarchyId, webDavPath);
    }

    /// <summary>
    /// The site comes from the selected hierarchy element and the hierarchy ID from its item URI;
    /// the WebDAV path is a fixed text, so only the site and hierarchy of this result carry
    /// information.
    /// </summary>
    public static FolderPath FromUIState(IUIStateService uiState) {
        if (uiState is null) {
            throw new ArgumentNullException(nameof(uiState));
        }

        return new FolderPath(uiState.SelectedHierarchyElement.SiteId, uiState.SelectedHierarchyElementItemURI.HierarchyID, "<unkonwn and not needed>");
    }

    public static FolderPath FromURI(ItemURI itemURI, string webDavPath) {
        if (itemURI is null) {
            throw new ArgumentNullException(nameof(itemURI));
        }

        return new FolderPath(itemURI.GetSiteIdOriginal(), itemURI.HierarchyID, webDavPath);
    }
}
