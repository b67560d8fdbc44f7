/*
 * Adds the selected documents to the favorites. GetSelectedHierarchyDocuments checks the selection
 * and site type, keeps the URIs the user may download and packs the outcome into R, which Execute,
 * CanExecute and ShouldBeVisible each read differently. Execute adds each allowed document that is
 * not already a favorite, one await at a time, and then refreshes the "favorites" tree node.
 */
using Nornenia.Security;
using cyroRel.API;
using cyroRel.API.Events;
namespace cyroRel.Forms.CommandAction;

[Export(typeof(ICommandAction))]
[ExportMetadata(name: "Name", value: "DocumentAddFavoriteCommandAction")]
[ExportMetadata(name: "Description", value: "Adds the current Document(s) as a Favorite.")]
public class DocumentAddFavorite : BaseCommand
{
    public override async void Execute()
    {
        var results = GetSelectedHierarchyDocuments();

        if (!results.IsEnabled)
        {
            return;
        }

        foreach (var selectedHierarchyDocument in results.AllowedDocuments)
        {
            if (!HierarchyProvider.FavoriteItemUris.Contains(selectedHierarchyDocument.ItemUri))
            {
                await HierarchyProvider.ElementLink_AddFavoriteAsync(selectedHierarchyDocument.ItemUri,
                                                                       selectedHierarchyDocument.Item?.WebDavName);
            }
        }

        EventAggregator.GetEvent<TreeItemUriRefresh>().PublishUpdateChildrenWithoutCheck("favorites");
    }

    public override bool CanExecute()
    {
        // Passes checkCanExecuteOnly, so the scan stops at the first downloadable URI instead of
        // wrapping every document.
        return GetSelectedHierarchyDocuments(true).IsEnabled;
    }

    public override bool ShouldBeVisible()
    {
        var results = GetSelectedHierarchyDocuments();

        if (!results.IsValid)
        {
            return false;
        }

        // Visibility ignores rights: it is true as soon as one selected URI is not yet a favorite.
        // Example: two selected URIs that are both favorites give false.
        if (results.SelectedDocuments?.Any() == true)
        {
            foreach (var d in results.SelectedDocuments)
            {
                if (!HierarchyProvider.FavoriteItemUris.Contains(d))
                {
                    return true;
                }
            }
        }

        return false;
    }

    private R GetSelectedHierarchyDocuments(bool checkCanExecuteOnly = false)
    {
        var selectedDocumentUris = UIStateInstance.SelectedDocumentsItemUris;

        // Only the Local, Favorits and Recycling site types qualify, and the selection must be
        // non-empty; a null list fails the Count test.
        var canExecute = selectedDocumentUris?.Count > 0 && (
            UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Local
            || UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Favorits
            || UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Recycling
        );

        if (!canExecute)
        {
            return new R(canExecute, false, selectedDocumentUris, null);
        }

        List<LazyHierarchyDocument> hierarchyDocuments = new();

        foreach (var v in selectedDocumentUris)
        {
            if (HierarchyProvider.Security_IsAllowed(v, DocumentRights.DownloadFile))
            {
                if (checkCanExecuteOnly)
                {
                    // This early exit leaves AllowedDocuments null, so the result is only fit for
                    // the enabled check.
                    return new R(canExecute, true, selectedDocumentUris, null);
                }

                LazyHierarchyDocument item = new(hierarchyProvider: HierarchyProvider, itemUri: v);
                hierarchyDocuments.Add(item);
            }
        }

        var isAllowed = hierarchyDocuments.Any();

        return new R(canExecute, isAllowed, selectedDocumentUris, hierarchyDocuments);
    }

    private readonly struct R
    {
        /// <summary>
        /// True only when the site type and selection are valid and at least one URI passed the
        /// DownloadFile check.
        /// </summary>
        public bool IsEnabled => IsValid && IsAllowed;

        public bool IsValid { get; }

        public bool IsAllowed { get; }

        public List<string> SelectedDocuments { get; }

        public List<LazyHierarchyDocument> AllowedDocuments { get; }

        public R(bool canExecute, bool isAllowed,
                 List<string> selected, List<LazyHierarchyDocument> allowed) =>
            (IsValid, IsAllowed,
             SelectedDocuments, AllowedDocuments) = (canExecute, isAllowed, selected, allowed);
    }
}
