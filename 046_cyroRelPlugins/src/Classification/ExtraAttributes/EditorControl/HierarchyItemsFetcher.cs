/*
 * Lazily resolves and caches the hierarchy element, its target element and the element's format
 * for one item, preferring objects already selected in the UI state before asking the provider.
 * GetElement and GetTargetElement both go through FetchElement, which maps the item to an item URI
 * and hands it to FetchOrGetElement; only that method calls the provider to get an element.
 * GetElementFormat depends on GetElement, because it reads the element's format id. Each cache is
 * a field that is only filled when the fetch gives a non-null value, so a null result is fetched
 * again on the next call.
 */
using cyroRel.API;
using Nornenia.Unify.Common;
using System;
using System.IO;
using System.Threading.Tasks;
using IO = System.IO;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class HierarchyItemsFetcher : IHierarchyItemsFetcher
    {
        /// <summary>
        /// Cache for GetElement; stays null when the fetch yields null.
        /// </summary>
        private HierarchyElement _element = null;
        private HierarchyElement _targetElement = null;
        private ElementFormat _elementFormat = null;

        public HierarchyItem Item { get; }
        public HierarchyDocument Document => Item as HierarchyDocument;
        private IUIStateService UIStateService { get; }
        private IHierarchyProvider Provider { get; }

        /// <summary>
        /// The item may be null, but both services are required and rejected with
        /// ArgumentNullException when missing.
        /// </summary>
        public HierarchyItemsFetcher(HierarchyItem item, IUIStateService uIStateService, IHierarchyProvider provider)
        {
            this.Item = item;
            this.UIStateService = uIStateService ?? throw new ArgumentNullException(nameof(uIStateService));
            this.Provider = provider ?? throw new ArgumentNullException(nameof(provider));
        }

        public async Task<HierarchyElement> GetElement()
        {
            if (_element is null) { _element = await FetchElement(false); }

            return _element;
        }

        public async Task<HierarchyElement> GetTargetElement()
        {
            if (_targetElement is null) { _targetElement = await FetchElement(true); }

            return _targetElement;
        }

        /// <summary>
        /// An element item is returned as is, for both the element and the target. For a document,
        /// a local file gives the UI's selected element; otherwise the document URI is reduced to
        /// an element URI. Any other item type falls back to the selected element, and a null item
        /// gives null.
        /// </summary>
        private async Task<HierarchyElement> FetchElement(bool targetElement)
        {
            if (Item is HierarchyElement hierarchyElement) { return hierarchyElement; }

            if (Item is HierarchyDocument hierarchyDocument)
            {
                // if it is a local file - just return uiState.SelectedHierarchyElement
                try
                {
                    // If the existence check throws, the empty catch lets the code fall through to
                    // parsing the URI.
                    if (IO.File.Exists(hierarchyDocument.ItemUri))
                    {
                        return UIStateService?.SelectedHierarchyElement;
                    }
                }
                catch { }

                var doc_item = new Nornenia.Unify.CommonItemURI.ItemURI(hierarchyDocument.ItemUri);

                if (doc_item.EidLink != null)
                {
                    // For the target, the link and the Eid are removed and the remaining URI is
                    // fetched.
                    if (targetElement)
                    {
                        doc_item.EidLink = null; // Delete the Link to return the target folder
                        doc_item.Eid = null;
                        return await FetchOrGetElement(doc_item);
                    }
                    // For the element itself, the link is followed: the linked item's URI, with
                    // its Eid cleared, is what gets fetched.
                    var elem_item = doc_item.EidLink.GetLinkItemUri();
                    elem_item.Eid = null;
                    return await FetchOrGetElement(elem_item);
                }
                else
                {
                    // Without a link, clearing the Eid leaves the URI of the document's own
                    // element.
                    doc_item.Eid = null;
                    return await FetchOrGetElement(doc_item);
                }
            }

            if (Item is null) { return null; }

            return UIStateService?.SelectedHierarchyElement;
        }

        /// <summary>
        /// Reuses an object when its URI string matches the requested one, checking the UI
        /// selection, then the element cache, then the target cache. Only when none match is the
        /// provider called. A missing task or result throws, while an unsuccessful result gives
        /// null.
        /// </summary>
        private async Task<HierarchyElement> FetchOrGetElement(Nornenia.Unify.CommonItemURI.ItemURI itemUri)
        {
            var selectedHierarchyElement = UIStateService?.SelectedHierarchyElement;

            if ((string)itemUri == selectedHierarchyElement?.ItemUri) { return selectedHierarchyElement; }

            if (_element != null && (string)itemUri == this._element.ItemUri) { return _element; }
            if (_targetElement != null && (string)itemUri == this._targetElement.ItemUri) { return _targetElement; }

            if (Provider is null)
            {
                throw new ArgumentNullException($"Cannot call Element_GetAsync({itemUri}): Provider is null!"); ;
            }

            var getTask = Provider.Element_GetAsync((string)itemUri);
            if (getTask is null)
            {
                throw new ArgumentNullException($"Cannot await Element_GetAsync({itemUri}): Task is null!");
            }

            var result = await getTask;
            if (result is null)
            {
                throw new ArgumentNullException($"Element_GetAsync({itemUri}): Returned no HierarchyProviderResult!");
            }

            // An unsuccessful result gives null, which is not cached by the callers, so the next
            // call tries again.
            return result.IsSuccess == true ? result.Result : null;
        }

        public async Task<ElementFormat> GetElementFormat()
        {
            if (_elementFormat == null) { _elementFormat = await FetchElementFormat(); }

            return _elementFormat;
        }

        /// <summary>
        /// Returns null when there is no element or it has no FormatId. The UI's selected format is
        /// reused when its Id matches; otherwise the format is fetched by id, and a failed result
        /// gives null.
        /// </summary>
        private async Task<ElementFormat> FetchElementFormat()
        {
            var elementFormat_id = (await GetElement())?.FormatId;
            if (!elementFormat_id.HasValue) { return null; }

            var selectedElementFormat = UIStateService?.SelectedElementFormat;
            if (elementFormat_id == selectedElementFormat?.Id)
            {
                return selectedElementFormat;
            }

            // Provider is not null here because the constructor rejects null.
            var elementFormatResult = await Provider.ElementFormat_GetByIdAsync(elementFormat_id.Value);
            if (elementFormatResult.IsSuccess)
            {
                return elementFormatResult.Result;
            }

            return null;
        }



        #region Legacy support

#pragma warning disable S1133 // Deprecated code should be removed
        /// <summary>
        /// These synchronous wrappers block on the async getters through RunSync and share the same
        /// caches.
        /// </summary>
        [Obsolete("Replaced by GetElement(), Will be removed 2025!")]
        public HierarchyElement Element => Utils.AsyncHelpers.RunSync(GetElement);

        [Obsolete("Replaced by GetTargetElement(), Will be removed 2025!")]
        public HierarchyElement TargetElement => Utils.AsyncHelpers.RunSync(GetTargetElement);

        [Obsolete("Replaced by GetElementFormat(), Will be removed 2025!")]
        public ElementFormat ElementFormat => Utils.AsyncHelpers.RunSync(GetElementFormat);
#pragma warning restore S1133 // Deprecated code should be removed

#endregion  // Legacy support
    }
}
