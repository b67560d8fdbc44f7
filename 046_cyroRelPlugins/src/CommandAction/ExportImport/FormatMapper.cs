/*
 * Records, for each element instance, its format id at registration and a replacement id. It then
 * answers lookups and copies element trees with the replacement ids filled in. Add must run for
 * each element with a positive FormatId before the lookups or MapToNew reach that element, or they
 * throw KeyNotFoundException.
 */
namespace cyroRel.Plugins.CommandAction.ExportImport
{
    using System.Collections.Generic;
    using System.Linq;

    using cyroRel.Plugins.CommandAction.FolderTemplates;
    using cyroRel.Utils;

    internal class FormatMapper
    {
        private readonly Dictionary<HierarchyElementRecursive, int> _oldFormatId;
        private readonly Dictionary<HierarchyElementRecursive, int> _newFormatId;

        public FormatMapper()
        {
            // Keys match only the same object instance, so an equal-valued copy or clone is a
            // different key. The constant hash leaves all matching to the reference check.
            var comparer = new GenericEqualityComparer<HierarchyElementRecursive>((a, b) => ReferenceEquals(a, b), o => 0);

            _oldFormatId = new Dictionary<HierarchyElementRecursive, int>(comparer);
            _newFormatId = new Dictionary<HierarchyElementRecursive, int>(comparer);
        }

        public void Add(HierarchyElementRecursive element, int newFormatId)
        {
            // The old id is element.FormatId as read now, so later changes to the element do not
            // alter it. Adding the same instance twice throws.
            _oldFormatId.Add(element, element.FormatId);
            _newFormatId.Add(element, newFormatId);
        }

        public int? OldFormatId(HierarchyElementRecursive element)
        {
            if (element?.FormatId > 0)
            {
                if (_oldFormatId.TryGetValue(element, out int formatId))
                {
                    return formatId;
                }

                throw new KeyNotFoundException($"Element #{element.Id} {element.WebDavName.FormatValue()} not found in old element format map.");
            }

            // Elements without a positive FormatId skip the map. A null element gives 0, and a
            // FormatId of 0 or below is returned as it is.
            return element?.FormatId ?? 0;
        }

        public int? NewFormatId(HierarchyElementRecursive element)
        {
            if (element?.FormatId > 0)
            {
                if (_newFormatId.TryGetValue(element, out int formatId))
                {
                    return formatId;
                }

                throw new KeyNotFoundException($"Element #{element.Id} {element.WebDavName.FormatValue()} not found in new element format map.");
            }

            return element?.FormatId ?? 0;
        }

        public HierarchyElementRecursive MapToNew(HierarchyElementRecursive element)
        {
            if (element == null)
            {
                return null;
            }

            var clone = element.Clone();

            // When FormatId is 0 or below, no lookup happens, and the clone keeps whatever
            // FormatId Clone gave it.
            if (element.FormatId > 0)
            {
                if (!_newFormatId.TryGetValue(element, out var formatId))
                {
                    throw new KeyNotFoundException($"Element #{element.Id} {element.WebDavName.FormatValue()} not found in new element format map.");
                }

                clone.FormatId = formatId;
            }

            if (element?.Children?.Any() == true)
            {
                for (var i = 0; i < element.Children.Count; i++)
                {
                    // Each child is mapped recursively into the same index of the clone. The
                    // lookup uses the original child instance, and a null child becomes null.
                    clone.Children[i] = MapToNew(element.Children[i]);
                }
            }

            return clone;
        }
    }
}
