/*
 * Gives the folder template code the currently selected hierarchy element and the current user. It
 * reads the UI state and the provider again on every property access, so nothing is cached.
 */
using System;

using Nornenia.Unify.Common.FolderTemplates;

namespace cyroRel.API.FolderTemplates;

public class FolderTemplateCurrentElementScope : IFolderTemplateCurrentElementScope
{
    public IUIStateService UIStateInstance { get; }
    public IHierarchyProvider HierarchyProvider { get; }

    public FolderTemplateCurrentElementScope(IUIStateService uiStateInstance, IHierarchyProvider hierarchyProvider)
    {
        UIStateInstance = uiStateInstance ?? throw new ArgumentNullException(nameof(uiStateInstance));
        HierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
    }

    /// <summary>
    /// With no selection, the element type falls back to Item.
    /// </summary>
    public Nornenia.Unify.Common.ElementType ElementType => UIStateInstance.SelectedHierarchyElement?.ElementType ?? Nornenia.Unify.Common.ElementType.Item;

    /// <summary>
    /// Null when no element is selected.
    /// </summary>
    public string ItemUri => UIStateInstance.SelectedHierarchyElement?.ItemUri;

    /// <summary>
    /// A blocking provider call on each read, so callers should read it once and keep the value.
    /// </summary>
    public int CurrentUserId => HierarchyProvider.GetCurrentUserIdOrAnonymousSync();
}
