/*
 * A tree node that groups suggestion child nodes under a category name, has no item URI, and
 * matches filter patterns by a case-insensitive prefix of that name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace cyroRel.Forms.Controls.Tree
{
    [DebuggerDisplay("CategoryTreeNodeModel({Category})")]
    public class CategoryTreeNodeModel
        : AdvancedTreeViewNode<SuggestionsTreeNodeModel>,
            IComparer<CategoryTreeNodeModel>
    {
        public string Category { get; }

        public CategoryTreeNodeModel(string category)
        {
            Category = category;
        }

        public override string ItemUri => null;

        public override bool Matches(string pattern)
            => Category?.StartsWith(pattern, StringComparison.InvariantCultureIgnoreCase) ?? false;

        /// <summary>
        /// Null nodes and null categories compare as the empty string, so a null sorts before any
        /// non-empty category.
        /// </summary>
        public int Compare(CategoryTreeNodeModel x, CategoryTreeNodeModel y)
        {
            if (x == null && y == null)
                return 0;

            return String.Compare(
                x?.Category ?? "",
                y?.Category ?? "",
                StringComparison.CurrentCulture);
        }

        public override string ToString()
            => $"CategoryTreeNodeModel({Category})";
    }
}
