/*
 * Identifies an export source or target by nullable hierarchy and site ids, with 0 treated as
 * unset through ZeroToNull. Instances come from a folder template, the shared NewSite with no ids,
 * or the Target subclass, which is built from the current selection or a newly created element.
 * IsSame compares an instance with a template's ids. The site type is resolved lazily, from the
 * element or from the provider's site list, and feeds IsFlatAU and IsGlobalSite.
 */
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.FolderTemplates;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System.Diagnostics;
using HierarchySiteType = Nornenia.Unify.Common.HierarchySiteType;

namespace cyroRel.Plugins.CommandAction.ExportImport;

[DebuggerDisplay("Hierarchy={HierarchyId}, Site={SiteId}, IsNew={IsNew}")]
public class HierarchyDetails
{
    private HierarchySiteType _siteType;
    private bool? _isGlobalSite = null;

    public int? HierarchyId { get; }
    public int? SiteId { get; }
    public bool IsNew { get; }
    private IHierarchyProvider Provider { get; }
    protected ItemURI SelectedHierarchyElementItemURI { get; }

    public static bool IsNewSite(HierarchyDetails details)
    {
        // && binds tighter than ||, so IsNew is returned only when a site id is set on an instance
        // other than NewSite, or when a hierarchy id is set. A null details, or one with neither
        // id, counts as new. For example, a template with both ids 0 yields true even though IsNew
        // is false.
        if (details != NewSite && details?.SiteId != null || details?.HierarchyId != null)
        {
            return details.IsNew;
        }

        return true;
    }

    /// <summary>
    /// Both ids are null and IsNew is false, yet IsNewSite reports it as new because no id is set.
    /// </summary>
    public static HierarchyDetails NewSite { get; } = new HierarchyDetails(null, null);

    public static HierarchyDetails FromTemplate(FolderTemplate template)
    {
        // Example: OriginalSiteId 0 and OriginalHierarchyId 7 give SiteId null, HierarchyId 7 and
        // IsNew false.
        return new HierarchyDetails(siteId: ZeroToNull(template?.OriginalSiteId), hierarchyId: ZeroToNull(template?.OriginalHierarchyId), isNew: false);
    }


    /// <summary>
    /// siteId comes before hierarchyId, so callers must match this order or use named arguments.
    /// </summary>
    protected HierarchyDetails(
        int? siteId,
        int? hierarchyId,
        IHierarchyProvider provider = null,
        ItemURI selectedHierarchyElementItemURI = null,
        bool isNew = false,
        HierarchySiteType siteType = default(HierarchySiteType))
    {
        SiteId = siteId;
        HierarchyId = hierarchyId;
        Provider = provider;
        SelectedHierarchyElementItemURI = selectedHierarchyElementItemURI;
        _siteType = siteType;
        _isGlobalSite = null;
        IsNew = isNew;
    }

    /// <summary>
    /// Null and 0 both map to null, and any other value passes through: 0 becomes null, 12 stays
    /// 12.
    /// </summary>
    protected static int? ZeroToNull(int? value)
    {
        if (!value.HasValue)
        {
            return null;
        }

        if (value.Value == 0)
        {
            return null;
        }

        return value.Value;
    }

    public bool IsSame(FolderTemplate template)
    {
        // A null template gives two null ids, which IsSame treats as a match.
        var templHierarchyId = ZeroToNull(template?.OriginalHierarchyId);
        var templSiteId = ZeroToNull(template?.OriginalSiteId);
        return IsSame(templHierarchyId, templSiteId);
    }

    /// <summary>
    /// A null id on either side matches anything, and false is returned only when both ids are set
    /// and differ. Example: with HierarchyId 3 and SiteId null, a template (3, 9) matches but (4,
    /// 9) does not.
    /// </summary>
    private bool IsSame(int? otherHierarchyId, int? otherSiteId)
    {
        if (otherHierarchyId != null)
        {
            if (this.HierarchyId != null 
                && this.HierarchyId.GetValueOrDefault() != otherHierarchyId.GetValueOrDefault())
            {
                return false;
            }
        }

        if (otherSiteId != null)
        {
            if (this.SiteId != null
                && this.SiteId.GetValueOrDefault() != otherSiteId.GetValueOrDefault())
            {
                return false;
            }
        }

        return true;
    }

    private HierarchySiteType SiteType
    {
        get
        {
            // The default value means not yet resolved. If the provider finds no site, the value
            // stays default and the lookup is repeated on the next read.
            if (_siteType == default(HierarchySiteType))
            {
                if (HierarchyId != null && Provider != null)
                {
                    var site = Provider.GetSiteItemsSync().ByHierarchyId(HierarchyId.Value);
                    if (site != null)
                    {
                        _siteType = site.SiteType;
                    }
                }
            }

            return _siteType;
        }
    }

    public bool? IsFlatAU => SiteType == HierarchySiteType.AUSites;

    /// <summary>
    /// The result is cached after the first read, even when false. It is true only for a global
    /// site whose selected URI has exactly one level, and a null URI gives false.
    /// </summary>
    public bool? IsGlobalSite
    {
        get
        {
            if (_isGlobalSite == null)
            {
                _isGlobalSite = SiteType == HierarchySiteType.GlobalSites
                                && SelectedHierarchyElementItemURI?.GetLevelCount() == 1;
            }

            return _isGlobalSite;
        }
    }
}

[DebuggerDisplay("ElementName={ElementName}, Hierarchy={HierarchyId}, Site={SiteId}, IsNew={IsNew}")]
public class Target : HierarchyDetails
{
    public ItemURI ItemURI => SelectedHierarchyElementItemURI;

    public HierarchyElement Element { get; }
    public string ElementName { get; set; }

    public static Target FromSelected(IUIStateService uiStateInstance, IHierarchyProvider provider)
    {
        ItemURI itemURI = uiStateInstance?.SelectedHierarchyElementItemURI;
        var templHierarchyId = ZeroToNull(itemURI.GetHierarchyIdOriginal());
        var templSiteId = ZeroToNull(itemURI.GetSiteIdOriginal());

        return new Target(templHierarchyId, templSiteId, itemURI, uiStateInstance.SelectedHierarchyElement, provider: provider);
    }

    /// <summary>
    /// The hierarchy id comes from the parsed URI with 0 mapped to null, while the element's SiteId
    /// is used as is. No provider is passed, so the site type comes only from the element.
    /// </summary>
    public static Target FromNewElement(HierarchyElement element)
    {
        ItemURI itemURI = new ItemURI(element.ItemUri);
        var templHierarchyId = ZeroToNull(itemURI.HierarchyID);
        var templSiteId = element?.SiteId;

        return new Target(templHierarchyId, templSiteId, itemURI, element, isNew: true);
    }

    /// <summary>
    /// Hierarchy id comes first here, the reverse of the base constructor, and the base call swaps
    /// the two back.
    /// </summary>
    private Target(
        int? hierarchyId,
        int? siteId,
        ItemURI itemURI,
        HierarchyElement element = null,
        bool isNew = false,
        IHierarchyProvider provider = null)
        : base(siteId, hierarchyId, provider, itemURI, isNew, element?.SiteType ?? default(HierarchySiteType))
    {
        this.Element = element;
        this.ElementName = Element?.WebDavName;
    }
}
