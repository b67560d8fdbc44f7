/*
 * Carries the criteria for looking up folder templates: site, hierarchy, name, element type or ID,
 * plus how much to read back. A null field sets no criterion. The static factories build the usual
 * combinations through the private constructor, and the public one serves serializers. ToString
 * lists only the criteria that are set, for logs.
 */
using System.Runtime.Serialization;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.Common.FolderTemplates;

[DataContract]
public class FolderTemplateFilter
{
    [DataMember]
    public int? FolderSiteId { get; set; }

    [DataMember]
    public int? FolderHierarchyId { get; set; }

    [DataMember]
    public string? Name { get; set; }

    [DataMember]
    public ElementType? ElementType { get; set; }

    [DataMember]
    public Guid? ID { get; set; }

    [DataMember]
    public FolderTemplateReadBackSettings ReadBack { get; set; }

    /// <summary>
    /// Leaves every criterion null and ReadBack at its enum's zero value, unlike the factories,
    /// which default ReadBack to Everything.
    /// </summary>
    public FolderTemplateFilter()
    {

    }

    /// <summary>
    /// Every parameter is optional, so each factory names only the fields it sets; ReadBack
    /// defaults to Everything.
    /// </summary>
    FolderTemplateFilter(int? folderSiteId = null, int? folderHierarchyId = null, string? name = null, ElementType? elementType = null, Guid? id = null, FolderTemplateReadBackSettings readBack = FolderTemplateReadBackSettings.Everything)
    {
        FolderSiteId = folderSiteId;
        FolderHierarchyId = folderHierarchyId;
        Name = name;
        ElementType = elementType;
        ID = id;
        ReadBack = readBack;
    }

    public static FolderTemplateFilter ForSameSite(int? folderSiteId, FolderTemplateReadBackSettings readBack = FolderTemplateReadBackSettings.Everything)
    {
        return new FolderTemplateFilter(folderSiteId: folderSiteId, readBack: readBack);
    }

    public static FolderTemplateFilter ForSameSiteAndHierarchy(int? folderSiteId, int? folderHierarchyId, FolderTemplateReadBackSettings readBack = FolderTemplateReadBackSettings.Everything)
    {
        return new FolderTemplateFilter(folderSiteId: folderSiteId, folderHierarchyId: folderHierarchyId, readBack: readBack);
    }

    /// <summary>
    /// Name and element type are required here, while the site may still be null.
    /// </summary>
    public static FolderTemplateFilter ForSameSiteIdAndName(int? folderSiteId, string name, ElementType elementType, FolderTemplateReadBackSettings readBack = FolderTemplateReadBackSettings.Everything)
    {
        return new FolderTemplateFilter(folderSiteId: folderSiteId, name: name, elementType: elementType, readBack: readBack);
    }

    public static FolderTemplateFilter ForID(Guid id, FolderTemplateReadBackSettings readBack = FolderTemplateReadBackSettings.Everything)
    {
        return new FolderTemplateFilter(id: id, readBack: readBack);
    }

    public override string ToString()
    {
        List<string> info = new List<string>();
        // The ID is written without a label, ahead of the other criteria.
        if (ID.HasValue)
        {
            info.Add(ID!.ToString());
        }
        if (FolderSiteId != null)
        {
            info.Add($"Site={FolderSiteId}");
        }
        if (FolderHierarchyId != null)
        {
            info.Add($"HierarchyId={FolderHierarchyId}");
        }

        // An empty name is left out just like a null one.
        if (!String.IsNullOrEmpty(Name))
        {
            info.Add($"Name={Name.FormatValue()}");
        }

        if (ElementType != null)
        {
            info.Add($"ElementType={ElementType.FormatValue()}");
        }

        // Example: a filter for site 5 and hierarchy 7 with ReadBack None prints as
        // FolderTemplateFilter(Site=5, HierarchyId=7).
        if (ReadBack != FolderTemplateReadBackSettings.None)
        {
            info.Add($"ReadBack={ReadBack.FormatValue()}");
        }

        return $"{nameof(FolderTemplateFilter)}({String.Join(", ", info)})";
    }
}
