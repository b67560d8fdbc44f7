/*
 * Records, per element instance, the format id it had when added and the new id it should get,
 * then builds remapped copies of element trees. Add must run for each element with a positive
 * FormatId before OldFormatId, NewFormatId or MapToNew reach it, or they throw
 * KeyNotFoundException. MapToNew clones an element, substitutes its new format id, rewrites its
 * item URI and SiteId from the target hierarchy details, and recurses into the children.
 */
using System.Collections.Generic;
using System.Linq;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
    internal class FormatMapper
    {
        // CrossPlatform code is not used in this case since these will contain non-primitive type object keys (HierarchyElementRecursive)
        private readonly Dictionary<HierarchyElementRecursive, int> _oldFormatId = new Dictionary<HierarchyElementRecursive, int>(new GenericEqualityComparer<HierarchyElementRecursive>((a, b) => ReferenceEquals(a, b), o => 0));
        private readonly Dictionary<HierarchyElementRecursive, int> _newFormatId = new Dictionary<HierarchyElementRecursive, int>(new GenericEqualityComparer<HierarchyElementRecursive>((a, b) => ReferenceEquals(a, b), o => 0));

        public void Add(HierarchyElementRecursive element, int newFormatId)
        {
            // The old id is read from the element at the time of Add; adding the same instance
            // twice makes Dictionary.Add throw.
            _oldFormatId.Add(element, element.FormatId);
            _newFormatId.Add(element, newFormatId);
        }

        public int? OldFormatId(HierarchyElementRecursive element)
        {
            // A null element, or one with FormatId 0 or below, skips the map: null gives 0,
            // FormatId 0 gives 0.
            if (element?.FormatId > 0)
            {
                if (!_oldFormatId.TryGetValue(element, out var value))
                {
                    throw new KeyNotFoundException($"Element #{element.Id} {element.WebDavName.FormatValue()} not found in old element format map.");
                }

                return value;
            }

            return element?.FormatId ?? 0;
        }

        public int? NewFormatId(HierarchyElementRecursive element)
        {
            if (element?.FormatId > 0)
            {
                if (!_newFormatId.TryGetValue(element, out var value))
                {
                    throw new KeyNotFoundException($"Element #{element.Id} {element.WebDavName.FormatValue()} not found in new element format map.");
                }

                return value;
            }

            return element?.FormatId ?? 0;
        }

        public HierarchyElementRecursive MapToNew(HierarchyElementRecursive element, HierarchyDetails hierarchyDetails)
        {
            if (element == null)
            {
                return null;
            }

            var newElement = element.Clone();

            // Elements without a positive format id keep whatever FormatId the clone carries.
            if (element.FormatId > 0)
            {
                if (!_newFormatId.TryGetValue(element, out var value))
                {
                    throw new KeyNotFoundException($"Element #{element.Id} {element.WebDavName.FormatValue()} not found in new element format map.");
                }

                newElement.FormatId = value;
            }

            newElement.ItemUri = MapItemUriToNew(element.ItemUri, hierarchyDetails);
            if (hierarchyDetails != null)
            {
                if (hierarchyDetails.SiteId != null)
                {
                    newElement.SiteId = hierarchyDetails.SiteId.Value;
                }
            }

            if (element?.Children?.Any() == true)
            {
                for (var index = 0; index < element.Children.Count; ++index)
                {
                    // Children get null details, so only the root's ItemUri and SiteId are
                    // rewritten; children keep their own.
                    newElement.Children[index] = MapToNew(element.Children[index], null);
                }
            }

            return newElement;
        }

        private string MapItemUriToNew(string itemUri, HierarchyDetails hierarchyDetails)
        {
            if (hierarchyDetails == null)
            {
                return itemUri;
            }

            var currentItemUri = new ItemURI(itemUri);

            var hierarchyId = currentItemUri.GetHierarchyIdOriginal();
            var siteId = currentItemUri.GetSiteIdOriginal();

            var modified = false;

            // A target id is applied only when set, non-zero and different, e.g. target 7 against
            // a URI holding 3 sets 7.
            if ((hierarchyDetails.HierarchyId ?? 0) != 0 && hierarchyDetails.HierarchyId != hierarchyId)
            {
                currentItemUri.HierarchyID = hierarchyDetails.HierarchyId.Value;
                modified = true;
            }

            // The site id lives in the first primary key of the first hierarchy level; the cast
            // requires PrimaryKeys to be a List.
            if ((hierarchyDetails.SiteId ?? 0) != 0 && hierarchyDetails.SiteId != siteId)
            {
                ((List<NameValueString>)currentItemUri.Hierarchy.Levels[0].PrimaryKeys)[0].Value = $"{hierarchyDetails.SiteId}";
                modified = true;
            }

            // When nothing changed, the input string is returned as is rather than re-serialised.
            return modified ? (string)currentItemUri : itemUri;
        }
    }
}
