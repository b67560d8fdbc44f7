/*
 * Keeps two maps keyed by element object identity: the format id each element had when registered,
 * and the replacement id it should get. MapToNew then clones an element tree and puts the
 * replacement ids on the clones. For the root clone only, it can also rewrite the item URI and
 * site id from the given hierarchy details. Add must be called for every element with a positive
 * FormatId before any lookup or mapping, or those calls throw KeyNotFoundException.
 */
namespace cyroRel.Plugins.CommandAction.ExportImport
{
    using Nornenia.Unify;
    using Nornenia.Unify.Common;
    using Nornenia.Unify.CommonItemURI;

    using cyroRel.Plugins.CommandAction.FolderTemplates;
    using cyroRel.Utils;

    using System.Collections.Generic;
    using System.Linq;

    internal class FormatMapper
    {
        private readonly Dictionary<HierarchyElementRecursive, int> _oldFormatId;
        private readonly Dictionary<HierarchyElementRecursive, int> _newFormatId;

        public FormatMapper()
        {
            // Every key hashes to 0 and equality is reference identity, so two distinct element
            // objects with equal contents get separate entries.
            var referenceComparer
                = new GenericEqualityComparer<HierarchyElementRecursive>((a, b) => ReferenceEquals(a, b), o => 0);

            _oldFormatId = new Dictionary<HierarchyElementRecursive, int>(referenceComparer);
            _newFormatId = new Dictionary<HierarchyElementRecursive, int>(referenceComparer);
        }

        public void Add(HierarchyElementRecursive element, int newFormatId)
        {
            // The old id is captured when Add is called, so later changes to element.FormatId do
            // not alter it; registering the same object twice makes Dictionary.Add throw.
            _oldFormatId.Add(element, element.FormatId);
            _newFormatId.Add(element, newFormatId);
        }

        /// <summary>
        /// A null element or a FormatId of 0 or below skips the map: null yields 0, and otherwise
        /// the element's own FormatId is returned, so -1 stays -1.
        /// </summary>
        public int? OldFormatId(HierarchyElementRecursive element)
            => element?.FormatId > 0
                ? _oldFormatId.TryGetValue(element, out var id)
                    ? id
                    : throw new KeyNotFoundException($"Element #{element.Id} {element.WebDavName.FormatValue()} not found in old element format map.")
                : element?.FormatId ?? 0;

        public int? NewFormatId(HierarchyElementRecursive element)
            => element?.FormatId > 0
                ? _newFormatId.TryGetValue(element, out var id)
                    ? id
                    : throw new KeyNotFoundException($"Element #{element.Id} {element.WebDavName.FormatValue()} not found in new element format map.")
                : element?.FormatId ?? 0;

        public HierarchyElementRecursive MapToNew(
            HierarchyElementRecursive element,
            HierarchyDetails hierarchyDetails)
        {
            if (element is null)
            {
                return null;
            }

            var newElement = element.Clone();

            if (element.FormatId > 0)
            {
                if (!_newFormatId.TryGetValue(element, out var newId))
                {
                    throw new KeyNotFoundException($"Element #{element.Id} {element.WebDavName.FormatValue()} not found in new element format map.");
                }
                newElement.FormatId = newId;
            }

            newElement.ItemUri = MapItemUriToNew(element.ItemUri, hierarchyDetails);

            if (hierarchyDetails?.SiteId != null)
            {
                newElement.SiteId = hierarchyDetails.SiteId.Value;
            }

            if (element?.Children?.Any() == true)
            {
                for (var i = 0; i < element.Children.Count; i++)
                {
                    // Children are mapped with null details, so only the root gets a rewritten
                    // ItemUri and SiteId, while descendants get only new format ids.
                    newElement.Children[i] = MapToNew(element.Children[i], null);
                }
            }

            return newElement;
        }

        private string MapItemUriToNew(string itemUri, HierarchyDetails hierarchyDetails)
        {
            if (hierarchyDetails is null)
            {
                return itemUri;
            }

            var originalItemUri = new ItemURI(itemUri);
            var originalHierarchyId = originalItemUri.GetHierarchyIdOriginal();
            var originalSiteId = originalItemUri.GetSiteIdOriginal();

            var changed = false;

            // Null or zero ids, or ones equal to the original, leave that part alone; a
            // HierarchyId of 5 over an original 3 sets 5.
            if (hierarchyDetails.HierarchyId != null && hierarchyDetails.HierarchyId != 0 && hierarchyDetails.HierarchyId != originalHierarchyId)
            {
                originalItemUri.HierarchyID = hierarchyDetails.HierarchyId.Value;
                changed = true;
            }

            if (hierarchyDetails.SiteId != null && hierarchyDetails.SiteId != 0 && hierarchyDetails.SiteId != originalSiteId)
            {
                // The site id is written as text into the first primary key of the first hierarchy
                // level.
                originalItemUri.Hierarchy.Levels[0].PrimaryKeys[0].Value = $"{hierarchyDetails.SiteId}";
                changed = true;
            }

            // When nothing changed, the input string is returned exactly as given rather than
            // rebuilt from the parsed URI.
            return changed ? (string)originalItemUri : itemUri;
        }
    }
}
