/*
 * Finds the chain of tree nodes leading to an item by matching its folder path one level at a
 * time. GetFolderItemUriPath splits an ItemURI into one entry per level. The public FindNode walks
 * a node collection with that array and dispatches on node type. Private FindNode overloads test a
 * single node, and FindNodeInternal overloads scan a typed child collection. Category nodes
 * consume no level, while suggestion and element nodes consume one or more. A hit returns the
 * matched nodes from deepest to outermost, and null means no branch matched.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace cyroRel.Forms.Controls.Tree
{
    class AdvancedTreeViewModelHelper : IAdvancedTreeViewModelHelper
    {
        /// <summary>
        /// Returns null for a null input. Otherwise it builds levelCount + 1 entries, one for each
        /// level from 0 to GetLevelCount(), each wrapping the string GetUri returns for that level.
        /// For example, a level count of 2 gives entries for levels 0, 1 and 2.
        /// </summary>
        public ItemURI[] GetFolderItemUriPath(ItemURI itemURI)
        {
            if (itemURI == null)
            {
                return null;
            }

            int levelCount = itemURI.GetLevelCount();

            return Enumerable.Range(0, levelCount + 1).Select(level => itemURI.GetUri(level)).Select(uri => new ItemURI(uri)).ToArray();
        }

        /// <summary>
        /// The level argument indexes uriPath. The search succeeds once level passes the last
        /// entry, and each matching node then appends itself as the recursion unwinds. So index 0
        /// of the result is the deepest match and the last element is the outermost. Only the first
        /// sibling that yields a non-null list is used.
        /// </summary>
        public async Task<List<IAdvancedTreeViewNode>> FindNode(ItemURI[] uriPath, IEnumerable<IAdvancedTreeViewNode> items, bool loadChilds, int level = 0)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (uriPath == null)
            {
                throw new ArgumentNullException("uriPath");
            }

            // An exhausted path counts as a match. An empty list is returned so that callers up
            // the chain can append their nodes to it.
            if (level >= uriPath.Length)
            {
                return new List<IAdvancedTreeViewNode>();
            }

            foreach (IAdvancedTreeViewNode item in items)
            {
                // A category node does not consume a path level. Its children are searched at the
                // same level, and the category is appended only if something below it matched.
                if (item is CategoryTreeNodeModel cm)
                {
                    List<IAdvancedTreeViewNode> listAsync = await this.FindNodeInternal(uriPath, cm.Children, loadChilds, level);
                    if (listAsync != null)
                    {
                        listAsync.Add(cm);

                        return listAsync;
                    }
                }
                else if (item is SuggestionsTreeNodeModel sm)
                {
                    List<IAdvancedTreeViewNode> list = await this.FindNode(uriPath, sm, loadChilds, level);
                    if (list != null)
                    {
                        return list;
                    }

                }
                else if (item is ElementTreeNodeModel em)
                {
                    List<IAdvancedTreeViewNode> list = await this.FindNode(uriPath, em, loadChilds, level);
                    if (list != null)
                    {
                        return list;
                    }
                }
                else
                {
                    // Any node type other than the three handled here stops the search with an
                    // exception instead of being skipped.
                    throw new InvalidOperationException($"Unable to handle node of type {item.ToStringEx()} of type {item?.GetType()}");
                }
            }

            // Null means none of the items matched, so the caller moves on to its next sibling.
            return null;
        }

        /// <summary>
        /// Uses the same guards as the public FindNode and returns the first child that matches at
        /// the given level. The overload is chosen by the static element type of the collection
        /// passed in.
        /// </summary>
        internal async Task<List<IAdvancedTreeViewNode>> FindNodeInternal(ItemURI[] uriPath, IEnumerable<CategoryTreeNodeModel> items, bool loadChilds, int level)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (uriPath == null)
            {
                throw new ArgumentNullException("uriPath");
            }

            if (level >= uriPath.Length)
            {
                return new List<IAdvancedTreeViewNode>();
            }

            foreach (CategoryTreeNodeModel item in items)
            {
                List<IAdvancedTreeViewNode> list = await this.FindNode(uriPath, item, loadChilds, level);
                if (list != null)
                {
                    return list;
                }
            }

            return null;
        }

        /// <summary>
        /// Category counterpart of the public FindNode's category branch. It searches the children
        /// at the unchanged level and appends cm on success.
        /// </summary>
        private async Task<List<IAdvancedTreeViewNode>> FindNode(ItemURI[] uriPath, CategoryTreeNodeModel cm, bool loadChilds, int level)
        {
            List<IAdvancedTreeViewNode> listAsync = await this.FindNodeInternal(uriPath, cm.Children, loadChilds, level);
            if (listAsync != null)
            {
                listAsync?.Add(cm);

                return listAsync;
            }

            return null;
        }

        internal async Task<List<IAdvancedTreeViewNode>> FindNodeInternal(ItemURI[] uriPath, IEnumerable<SuggestionsTreeNodeModel> items, bool loadChilds, int level)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (uriPath == null)
            {
                throw new ArgumentNullException("uriPath");
            }

            if (level >= uriPath.Length)
            {
                return new List<IAdvancedTreeViewNode>();
            }

            foreach (SuggestionsTreeNodeModel item in items)
            {
                List<IAdvancedTreeViewNode> list = await this.FindNode(uriPath, item, loadChilds, level);
                if (list != null)
                {
                    return list;
                }
            }

            return null;
        }

        /// <summary>
        /// The caller's guard ensures level is below uriPath.Length, so uriPath[level] is in range.
        /// An exact match consumes this level and continues with the children at level + 1.
        /// </summary>
        private async Task<List<IAdvancedTreeViewNode>> FindNode(ItemURI[] uriPath, SuggestionsTreeNodeModel sm, bool loadChilds, int level)
        {
            ItemURI itemURI = uriPath[level];
            string itemUri = sm.ItemUri;
            if (string.Equals(itemUri, (string)itemURI))
            {
                if (loadChilds)
                {
                    await sm.UpdateChildren();
                }

                List<IAdvancedTreeViewNode> listAsync = await this.FindNodeInternal(uriPath, sm.Children, loadChilds, level + 1);
                if (listAsync != null)
                {
                    listAsync?.Add(sm);

                    return listAsync;
                }
            }
            else if (sm.ItemUri.StartsWith((string)itemURI))
            {
                if (loadChilds)
                {
                    await sm.UpdateChildren();
                }

                // The node's URI only starts with the current entry, so the path is scanned
                // forward for an entry equal to the node's URI, letting the node skip intermediate
                // levels. With the path [a, a/b, a/b/c], level 0 and a node URI of a/b, index 0
                // fails, index 1 matches, and the children are searched at level 2.
                int i = level;
                
                do
                {
                    if (string.Equals(sm.ItemUri, (string)uriPath[i]))
                    {
                        List<IAdvancedTreeViewNode> listAsync = null;
                        // A match on the final entry ends the search at this node, so its children
                        // are not examined.
                        if (i == uriPath.Length - 1)
                        {
                            listAsync = new List<IAdvancedTreeViewNode>();
                        }
                        else
                        {
                            listAsync = await this.FindNodeInternal(uriPath, sm.Children, loadChilds, i + 1);
                        }

                        if (listAsync != null)
                        {
                            listAsync?.Add(sm);

                            return listAsync;
                        }

                        // Once an entry equal to the node's URI has been found, a failed descent
                        // stops the scan instead of trying later entries.
                        return null;
                    }

                    i++;
                }
                while (i < uriPath.Length);
            }

            return null;
        }

        internal async Task<List<IAdvancedTreeViewNode>> FindNodeInternal(ItemURI[] uriPath, IEnumerable<ElementTreeNodeModel> items, bool loadChilds, int level)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (uriPath == null)
            {
                throw new ArgumentNullException("uriPath");
            }

            if (level >= uriPath.Length)
            {
                return new List<IAdvancedTreeViewNode>();
            }

            foreach (ElementTreeNodeModel item in items)
            {
                List<IAdvancedTreeViewNode> list = await this.FindNode(uriPath, item, loadChilds, level);
                if (list != null)
                {
                    return list;
                }
            }

            return null;
        }

        /// <summary>
        /// Element nodes match either as one of the three fixed site roots or by exact equality
        /// with the current path entry. In both cases they consume exactly one level.
        /// </summary>
        private async Task<List<IAdvancedTreeViewNode>> FindNode(ItemURI[] uriPath, ElementTreeNodeModel em, bool loadChilds, int level)
        {
            ItemURI itemURI = uriPath[level];
            string itemUri = em.ItemUri;
            // The site roots are never compared with uriPath[level]. Each stands for whatever
            // entry sits at the current level, and its children are searched at level + 1.
            if (string.Equals(itemUri, DefaultTreeProvider.GlobalSitesItemUri) ||
                string.Equals(itemUri, DefaultTreeProvider.MySitesItemUri) ||
                string.Equals(itemUri, DefaultTreeProvider.SharedSitesItemUri))
            {
                if (loadChilds)
                {
                    await em.UpdateChildren();
                }

                List<IAdvancedTreeViewNode> listAsync = await this.FindNodeInternal(uriPath, em.Children, loadChilds, level + 1);
                if (listAsync != null)
                {
                    listAsync?.Add(em);

                    return listAsync;
                }
            }
            else if (string.Equals(itemUri, (string)itemURI))
            {
                if (loadChilds)
                {
                    await em.UpdateChildren();
                }

                List<IAdvancedTreeViewNode> listAsync = await this.FindNodeInternal(uriPath, em.Children, loadChilds, level + 1);
                if (listAsync != null)
                {
                    listAsync?.Add(em);

                    return listAsync;
                }
            }

            return null;
        }
    }
}
