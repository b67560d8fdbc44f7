/*
 * A serializable folder template that holds a hierarchy definition, a target folder name, user and
 * owner recipient lists, and stored origin values: site id, hierarchy id and element type. The
 * Calculate methods recompute those origin values from Folder. Update copies every field from
 * another template and reports whether anything differed, using the same field-by-field Equals.
 * That Equals compares the folder tree node by node in order, but compares recipient lists
 * regardless of order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Common.FolderTemplates;

[DataContract]
[DebuggerDisplay("FolderTemplate({Name}, Folder: {Folder})")]
public class FolderTemplate : IFolderTemplateVisual
{
    public FolderTemplate()
        : base() { }

    [DataMember] public Guid ID { get; set; }  // private == empty is intended

    /// <summary>
    /// Icon has no DataMember, so it is not serialized, yet Equals compares it and Update copies
    /// it.
    /// </summary>
    public string? Icon { get; set; }

    [DataMember] public string? Name { get; set; }

    [DataMember] public string? Description { get; set; }

    /// <summary>
    /// The hierarchy definition to insert into the database
    /// </summary>
    [DataMember] public HierarchyElementRecursive? Folder { get; set; }

    [DataMember] public string? TargetFolderName { get; set; }

    /// <summary>
    /// The permissions for the users recursive - Null is invalid, Empty list valid
    /// </summary>
    [DataMember] public List<MessageRecipientById>? TargetUsers { get; set; }

    /// <summary>
    /// The permissions for the users recursive - Null is invalid, Empty list valid
    /// </summary>
    [DataMember] public List<MessageRecipientById>? Owners { get; set; }

    /// <summary>
    /// The stored value is not refreshed when Folder changes; CalculateOriginalSiteId gives the
    /// live value, or null when Folder is null.
    /// </summary>
    [DataMember] public int OriginalSiteId { get; set; }
    public int? CalculateOriginalSiteId() => Folder?.SiteId;
    [DataMember] public int OriginalHierarchyId { get; set; }
    /// <summary>
    /// Returns null when Folder is null; otherwise the result depends on how ItemUri converts.
    /// </summary>
    public int? CalculateOriginalHierarchyId() => Folder?.ItemUri.ToItemURIOrDefault().GetHierarchyIdOriginal();

    [DataMember] public ElementType ElementType { get; set; }
    public ElementType? CalculateElementType() => Folder?.ElementType;

    public override string ToString() =>
        $"{nameof(FolderTemplate)}({ID.FormatValue()}, {Name.FormatValue()}, SiteId:{OriginalSiteId}, HierarchyId:{OriginalHierarchyId}, ElementType:{ElementType}, {(TargetUsers?.Count).FormatValue()} TargetUsers, {(Owners?.Count).FormatValue()} Owners" +
        $", Folder:{Folder.FormatValue()})";

    /// <summary>
    /// Folder, TargetUsers and Owners are assigned by reference, so afterwards both templates share
    /// the same tree and list instances.
    /// </summary>
    public bool Update(FolderTemplate otherTemplate)
    {
        if (otherTemplate == null)
            throw new ArgumentNullException(nameof(otherTemplate));

        // This must be computed before the assignments below, because once they run the two
        // templates compare equal and the result would always be false.
        var updated = !Equals(otherTemplate);

        ID = otherTemplate.ID;
        Icon = otherTemplate.Icon;
        Name = otherTemplate.Name;
        Description = otherTemplate.Description;
        TargetFolderName = otherTemplate.TargetFolderName;
        Folder = otherTemplate.Folder;
        TargetUsers = otherTemplate.TargetUsers;
        Owners = otherTemplate.Owners;
        OriginalSiteId = otherTemplate.OriginalSiteId;
        OriginalHierarchyId = otherTemplate.OriginalHierarchyId;
        ElementType = otherTemplate.ElementType;

        return updated;
    }

    [SuppressMessage("Globalization", "CA1307:Specify StringComparison for clarity", Justification = "Used only internally")]
    public override bool Equals(object? obj) => Equals(obj as FolderTemplate);

    /// <summary>
    /// String fields use ==, which is an ordinal, case-sensitive comparison.
    /// </summary>
    public bool Equals(FolderTemplate? otherTemplate)
    {
        if (otherTemplate == null) return false;

        if (ID != otherTemplate.ID) return false;
        if (Icon != otherTemplate.Icon) return false;
        if (Name != otherTemplate.Name) return false;
        if (Description != otherTemplate.Description) return false;
        if (TargetFolderName != otherTemplate.TargetFolderName) return false;
        if (!IsEqual(Folder, otherTemplate.Folder)) return false;
        if (!IsEqual(TargetUsers, otherTemplate.TargetUsers)) return false;
        if (!IsEqual(Owners, otherTemplate.Owners)) return false;
        if (OriginalSiteId != otherTemplate.OriginalSiteId) return false;
        if (OriginalHierarchyId != otherTemplate.OriginalHierarchyId) return false;
        if (ElementType != otherTemplate.ElementType) return false;

        return true;
    }

    public override int GetHashCode()
    {
        // Because the fields are mutable and Equals is field-based, a constant keeps equal
        // templates hashing alike even after an Update. The cost is that every instance lands in
        // one hash bucket.
        return 0;
    }

    #region private IsEqual

    /// <summary>
    /// The node's own Equals is checked first, and then its children are compared through the list
    /// overload, which recurses through the whole tree.
    /// </summary>
    private bool IsEqual(HierarchyElementRecursive? x, HierarchyElementRecursive? y)
    {
        if (x == null && y == null) return true;
        if (x == null || y == null) return false;

        if (!x.Equals(y)) return false;
        if (!IsEqual(x.Children, y.Children)) return false;

        return true;
    }

    private bool IsEqual(List<HierarchyElementRecursive>? x, List<HierarchyElementRecursive>? y)
    {
        // Null and empty child lists count as the same; for example, null versus an empty list
        // gives false and false, so this returns true.
        var xIsNotEmpty = x?.Any() == true;
        var yIsNotEmpty = y?.Any() == true;

        if (!xIsNotEmpty && !yIsNotEmpty) return true;
        if (!xIsNotEmpty || !yIsNotEmpty) return false;
        // Children are compared by position, so the same nodes in a different order are not equal.
        if (x!.Count != y!.Count) return false;

        for (var i = 0; i < x.Count; i++)
        {
            if (!IsEqual(x[i], y[i])) return false;
        }

        return true;
    }

    private bool IsEqual(List<MessageRecipientById>? x, List<MessageRecipientById>? y)
    {
        // Unlike child lists, null and empty are different here: null versus an empty list returns
        // false, which matches the rule that null is invalid.
        if (x == null && y == null) return true;
        if (x == null || y == null) return false;
        if (x.Count != y.Count) return false;

        // Sorted copies by Type then Id make the comparison order-independent, so [A, B] equals
        // [B, A], and the original lists are left unchanged.
        var xSorted = x.OrderBy(a => a.Type).ThenBy(a => a.Id).ToArray();
        var ySorted = y.OrderBy(a => a.Type).ThenBy(a => a.Id).ToArray();

        for (var i = 0; i < x.Count; i++)
        {
            if (!xSorted[i].Equals(ySorted[i])) return false;
        }

        return true;
    }

    #endregion
}
