/*
 * Defines the concrete kinds of ArchiveTarget: a suggestion tree node, a root folder element with
 * its site type, a folder element or bare item URI, and a shared empty target. Each passes an
 * optional ArchiveSuggestionTarget and a tree path to the base constructor. The static factories
 * build targets without a tree node, so Node can be null on those.
 */
namespace cyroRel.Forms.Controls.Archive;

using System;
using System.Collections.Generic;
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.Tree;
using cyroRel.Utils;
using Localization = cyroRel.Resources.Localization;

public class SuggestionTarget : ArchiveTarget
{
    public SuggestionsTreeNodeModel Node { get; }

    public SuggestionTarget(SuggestionsTreeNodeModel node)
        : base(node?.Target, getPath(node)) => Node = node ?? throw new ArgumentNullException(nameof(node));

    /// <summary>
    /// Unlike the public constructor, this leaves Node null and passes no path.
    /// </summary>
    public static SuggestionTarget Create(ArchiveSuggestionTarget target) => new(target);

    private SuggestionTarget(ArchiveSuggestionTarget target = null, IAdvancedTreeViewNode[] path = null)
        : base(target, path)
    {
    }

    public override string ToString() => $"SuggestionTarget({ModelName}: {new[] { (string)TargetBreadcrumb, TargetItemUri }.JoinNotNull(" ")})";
}

public class RootFolderTarget : ArchiveTarget
{
    /// <summary>
    /// The base receives a null target here, so the URI is read from the node instead.
    /// </summary>
    public override string TargetItemUri => Node.ItemUri;
    public ElementTreeNodeModel Node { get; }

    public Nornenia.Unify.Common.HierarchySiteType SiteType { get; }

    public RootFolderTarget(ElementTreeNodeModel node, Nornenia.Unify.Common.HierarchySiteType siteType)
        : base(null, null)
    {
        Node = node ?? throw new ArgumentNullException(nameof(node));
        SiteType = siteType;
    }

    public override string ToString() => $"RootFolderTarget({ModelName}: {SiteType})";
}

public class FolderTarget : ArchiveTarget
{
    public ElementTreeNodeModel Node { get; }

    public FolderTarget(ElementTreeNodeModel node)
        : base(createArchiveSuggestionTarget(node?.ItemUri), getPath(node)) =>
        Node = node ?? throw new ArgumentNullException(nameof(node));


    public static ArchiveTarget Create(string itemUri) => new FolderTarget(createArchiveSuggestionTarget(itemUri));

    public static ArchiveTarget Create(ArchiveSuggestionTarget target, IAdvancedTreeViewNode[] path = null)
        => new FolderTarget(target, path);

    private static ArchiveSuggestionTarget createArchiveSuggestionTarget(string itemUri) => new(new List<KeyValuePair<string, object>>().AsReadOnly()) { ItemUri = itemUri };

    private FolderTarget(ArchiveSuggestionTarget target = null, IAdvancedTreeViewNode[] path = null) : base(target,
        path)
    {
    }
    /// <summary>
    /// Node is null for targets built through Create, hence the null-conditional access.
    /// </summary>
    public override string ToString() => $"FolderTarget({ModelName}: {new[] { Node?.ElementName, TargetItemUri }.JoinNotNull(" ")}, Path={Path?.Length})";
}

public class EmptyTarget : ArchiveTarget
{
    /// <summary>
    /// One shared instance; the private constructor prevents any others.
    /// </summary>
    public static EmptyTarget Instance { get; } = new();

    private EmptyTarget() : base(null, null)
    {
    }

    public override string ToString() => "EmptyTarget()";
}
