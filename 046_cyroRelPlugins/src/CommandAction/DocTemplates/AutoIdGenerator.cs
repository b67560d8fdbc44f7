/*
 * Resolves the hierarchy element and the number extra field that automatic IDs are taken from,
 * starting from a source made of an item URI and an element field. Initialize fetches the element
 * through the hierarchy provider and then picks the field. HasValue is true only when both
 * resolved. Source builds a new AutoIdSource from the stored URI and field. Initializing from
 * another AutoIdGenerator copies its state without fetching; any other IAutoIdGenerator is
 * re-resolved through its Source.
 */
using System;
using System.Threading.Tasks;

using Nornenia.Unify.Common;

using cyroRel.API;
using cyroRel.Common.DocTemplates;

namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    public class AutoIdGenerator : IAutoIdGenerator
    {
        private readonly IHierarchyProvider _hierarchyProvider;

        private string _hierarchyElementItemUri;
        private ElementField _elementField;

        public AutoIdGenerator(IHierarchyProvider hierarchyProvider)
        {
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
        }
        public HierarchyElement HierarchyElement { get; private set; }
        public NumberExtraField NumberExtraField { get; private set; }
        public bool HasValue { get { return HierarchyElement != null && NumberExtraField != null; } }

        public AutoIdSource Source
        {
            get
            {
                return new AutoIdSource
                {
                    HierarchyElementItemUri = _hierarchyElementItemUri,
                    NumberExtraField = _elementField
                };
            }
        }

        public async Task Initialize(AutoIdSource source)
        {
            _hierarchyElementItemUri = source?.HierarchyElementItemUri;
            // A null source clears the URI and falls back to the default ElementField.
            _elementField = source?.NumberExtraField ?? default(ElementField);
            // A null or empty URI skips the fetch. If the fetch throws, the URI and field are
            // already replaced, but HierarchyElement and NumberExtraField keep their earlier
            // values.
            HierarchyElement = string.IsNullOrEmpty(_hierarchyElementItemUri)
                ? null
                : await fetchHierarchyElement(_hierarchyElementItemUri);
            // The as-cast gives null when the field exists but is not a NumberExtraField, which
            // makes HasValue false.
            NumberExtraField = HierarchyElement == null ? null : HierarchyElement.GetExtraField(_elementField) as NumberExtraField;
        }

        public async Task Initialize(IAutoIdGenerator source)
        {
            // Copies references, so both generators share the same element and field objects.
            if (source is AutoIdGenerator sourceAutoIdGenerator)
            {
                _hierarchyElementItemUri = sourceAutoIdGenerator._hierarchyElementItemUri;
                _elementField = sourceAutoIdGenerator._elementField;
                HierarchyElement = sourceAutoIdGenerator.HierarchyElement;
                NumberExtraField = sourceAutoIdGenerator.NumberExtraField;
            }
            else
            {
                // A null generator passes a null source, which resets this generator to empty.
                await Initialize(source?.Source);
            }
        }

        private async Task<HierarchyElement> fetchHierarchyElement(string itemUri)
        {
            if (_hierarchyProvider == null) return null;
            HierarchyProviderResult<HierarchyElement> result = await _hierarchyProvider.Element_GetAsync(itemUri);
            // A failed lookup is raised, not turned into null, using the result's own exception
            // when present, otherwise one naming the URI and OperationResult.
            if (result.IsFailure)
                throw result.Exception ?? new Exception($"Failed to fetch HierarchyElement for ItemUri '{itemUri}': {result.OperationResult}");
            return result.Result;
        }

        public override string ToString()
        {
            return $"{nameof(AutoIdGenerator)}({Source} hasHierarchyElement={HierarchyElement != null} hasNumberExtraField={NumberExtraField != null})";
        }
    }
}
