/*
 * Wraps an archive suggestion target as a lazily loaded tree node and orders such nodes for
 * display. The constructor fills in a missing tree item from the provider when it can, and that
 * item decides whether the node offers children. Child items are fetched by the target's URI.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Plugins;

using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;
using JetBrains.Annotations;

namespace cyroRel.Forms.Controls.Tree

{
    public class SuggestionsTreeNodeModel
        : LazyLoadingAdvancedTreeViewNode,
            IComparer<SuggestionsTreeNodeModel>
    {
        public ArchiveSuggestionTarget Target { get; }

        public SuggestionsTreeNodeModel(
            ArchiveSuggestionTarget suggestionTarget, IAdvancedTreeViewModel viewModel, [CanBeNull] ITreeProvider treeProvider = null)
            : base(viewModel, treeProvider)
        {
            Target = suggestionTarget ?? throw new ArgumentNullException(nameof(suggestionTarget));

            // A fetch needs both a provider and a URI; RunSync blocks the constructor until it
            // finishes, and a failure is only logged.
            if (suggestionTarget.TreeItem == null && treeProvider != null && ItemUri != null)
            {
                try
                {
                    suggestionTarget.TreeItem = AsyncHelpers.RunSync(() => treeProvider.GetTreeItem(ItemUri));
                } catch (Exception e) { _log.Error(e, "Could not load TreeItem for: {ItemUri}", ItemUri); }
            }

            // With no tree item the node is assumed to have children, so it can still be expanded
            // and attempt a load.
            if (suggestionTarget.TreeItem != null)
                HasChildren = suggestionTarget.TreeItem.HasAnyChild;
            else
                HasChildren = true;
        }

        public override string ItemUri => Target.ItemUri;

        public override async Task UpdateChildren()
        {
            if (_treeProvider == null)
                return;
            if (!IsAlreadyUpdated && HasChildren)
            {
                // Children is replaced on the dispatcher thread before the load starts.
                Helper.CurrentDispatcher.Invoke(() => Children = new ObservableCollection<ElementTreeNodeModel>());
                await UpdateChildrenWithoutCheck();
            }
        }

        protected override async Task<List<TreeItem>> GetChildTreeItems()
        {
            return await _treeProvider.GetTreeItems(Target.ItemUri);
        }

        /// <summary>
        /// Case-insensitive prefix match; a missing target, breadcrumb or text never matches.
        /// </summary>
        public override bool Matches(string pattern)
            => Target?.Breadcrumb?.Text?.StartsWith(pattern, StringComparison.InvariantCultureIgnoreCase) ?? false;

        public int Compare(SuggestionsTreeNodeModel x, SuggestionsTreeNodeModel y)
        {
            if (x == null && y == null)
                return 0;

            var type1 = x?.Target?.TargetType ?? 0;
            var type2 = y?.Target?.TargetType ?? 0;
            // Negating the difference puts the larger TargetType first; a missing node or target
            // counts as 0.
            if (type1 != type2)
                return -((int)type1 - (int)type2);
            // Missing scores count as -1; scores 5 and 3 give -(5 - 3) = -2, so x sorts first.
            var score1 = x?.Target?.RelativeScore ?? -1;
            var score2 = y?.Target?.RelativeScore ?? -1;
            if (score1 != score2)
                return -(score1 - score2); // descending
            // Remaining ties use ordinal breadcrumb order, with missing text treated as empty.
            return String.Compare(
                x?.Target?.Breadcrumb?.Text ?? "",
                y?.Target?.Breadcrumb?.Text ?? "",
                StringComparison.Ordinal);
        }

        public override string ToString()
            => $"SuggestionsTreeNodeModel({Target})";
    }
}
