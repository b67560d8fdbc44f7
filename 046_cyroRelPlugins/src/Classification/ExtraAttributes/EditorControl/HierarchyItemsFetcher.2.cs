using System;
using System.IO;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Finds the element behind one item and caches the element, the link target and the format for
    /// this instance.
    /// </summary>
    public class HierarchyItemsFetcher : IHierarchyItemsFetcher
    {
        /// <summary>
        /// Null means not fetched yet. A fetch that yields null leaves it null, so the next call
        /// asks again.
        /// </summary>
        private HierarchyElement _element = null;

        private HierarchyElement _targetElement = null;

        private ElementFormat _elementFormat = null;

        public HierarchyItem Item { get; }

        public HierarchyDocument Document => Item as HierarchyDocument;

        private IUIStateService UIStateService { get; }

        private IHierarchyProvider Provider { get; }

        public HierarchyItemsFetcher(HierarchyItem item, IUIStateService uIStateService, IHierarchyProvider provider)
        {
            Item = item;
            // Item may be null and then resolves to null; the two services are required.
            UIStateService = uIStateService ?? throw new ArgumentNullException(nameof(uIStateService));
            Provider = provider ?? throw new ArgumentNullException(nameof(provider));
        }

        /// <summary>
        /// Asynchronously retrieves the hierarchy element associated with the item. 
        /// If the element has not been fetched before, it performs the fetch operation.
        /// </summary>
        /// <returns>
        /// The <see cref="HierarchyElement"/> associated with the item, or <see langword="null"/> if the item or element could not be retrieved.
        /// </returns>
        public async Task<HierarchyElement> GetElement()
        {
            if (_element == null)
            {
                _element = await FetchElement(false);
            }
            return _element;
        }

        /// <summary>
        /// Asynchronously retrieves the target hierarchy element associated with the item.
        /// This method is typically used when the document refers to an attached file,
        /// such as a link document that points to another element within the hierarchy.
        /// If the target element has not been fetched previously, it performs the fetch operation.
        /// </summary>
        /// <returns>
        /// The <see cref="HierarchyElement"/> that the item refers to if it is a link or attached file element, 
        /// or <see langword="null"/> if the item or target element could not be retrieved.
        /// </returns>
        public async Task<HierarchyElement> GetTargetElement()
        {
            if (_targetElement == null)
            {
                _targetElement = await FetchElement(true);
            }
            return _targetElement;
        }

        /// <summary>
        /// The order of the checks matters: an element is returned as it is, and only a document
        /// has its URI parsed.
        /// </summary>
        private async Task<HierarchyElement> FetchElement(bool targetElement)
        {
            // HierarchyItem itself is a HierarchyElement
            if (Item is HierarchyElement element)
            {
                return element;
            }

            // HierarchyItem is a HierarchyDocument associated with a HierarchyElement
            else if (Item is HierarchyDocument document)
            {
                // check if ItemUri points to an existing file
                try
                {
                    // Any exception while checking the path is swallowed, so the URI is still
                    // parsed below.
                    if (File.Exists(document.ItemUri))
                    {
                        return UIStateService?.SelectedHierarchyElement;
                    }
                }
                catch { }

                ItemURI itemUri = new ItemURI(document.ItemUri);
                if (itemUri.EidLink != null)
                {
                    // link found in ItemUri, find out which end of the link is needed
                    if (targetElement)
                    {
                        // use the target of the link
                        itemUri.EidLink = null;
                        itemUri.Eid = null;
                        return await FetchOrGetElement(itemUri);
                    }
                    else
                    {
                        // use the origin of the link
                        ItemURI linkItemUri = itemUri.EidLink.GetLinkItemUri();
                        // Dropping Eid reduces the link's URI to the element it belongs to.
                        linkItemUri.Eid = null;
                        return await FetchOrGetElement(linkItemUri);
                    }
                }
                else
                {
                    // link not found in ItemUri
                    itemUri.Eid = null;
                    // Both GetElement and GetTargetElement take this path, so the second call
                    // finds the first result in the cache below.
                    return await FetchOrGetElement(itemUri);
                }
            }

            // HierarchyItem is null
            else if (Item == null)
            {
                return null;
            }

            // HierarchyItem is neither a HierarchyElement nor a HierarchyDocument
            return UIStateService?.SelectedHierarchyElement;
        }

        /// <summary>
        /// Attempts to retrieve the element referenced by the specified item URI.
        /// The method checks local caches first before issuing a remote fetch request.
        /// </summary>
        /// <param name="itemUri">The <see cref="ItemURI"/> identifying the element to retrieve.</param>
        /// <returns>
        /// The corresponding <see cref="HierarchyElement"/> if found; otherwise, <see langword="null"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when the <see cref="Provider"/> is <see langword="null"/> and a fetch operation is necessary.
        /// </exception>
        private async Task<HierarchyElement> FetchOrGetElement(ItemURI itemUri)
        {
            // The caches are checked before asking the provider, and the selected element is
            // checked first.
            if (itemUri == UIStateService?.SelectedHierarchyElement?.ItemUri)
            {
                return UIStateService?.SelectedHierarchyElement;
            }
            else if (_element != null && itemUri == _element.ItemUri)
            {
                return _element;
            }
            else if (_targetElement != null && itemUri == _targetElement.ItemUri)
            {
                return _targetElement;
            }
            else
            {
                if (Provider == null)
                {
                    throw new ArgumentNullException($"Cannot call Element_GetAsync({itemUri}): Provider is null!");
                }

                Task<HierarchyProviderResult<HierarchyElement>> getElementTask = Provider.Element_GetAsync(itemUri);
                if (getElementTask == null)
                {
                    throw new ArgumentNullException($"Cannot await Element_GetAsync({itemUri}): Task is null!");
                }

                HierarchyProviderResult<HierarchyElement> getElementResult = await getElementTask;
                if (getElementResult == null)
                {
                    throw new ArgumentNullException($"Element_GetAsync({itemUri}): Returned no HierarchyProviderResult!");
                }
                else if (getElementResult != null && getElementResult.OperationResult == HierarchyProviderOperationResult.Success)
                {
                    return getElementResult.Result;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Asynchronously retrieves the element format associated with the hierarchy element.
        /// If the format has not been fetched before, it performs the fetch operation.
        /// </summary>
        /// <returns>
        /// The <see cref="ElementFormat"/> associated with the hierarchy element, or <see langword="null"/> if the format could not be retrieved.
        /// </returns>
        public async Task<ElementFormat> GetElementFormat()
        {
            if (_elementFormat == null)
            {
                _elementFormat = await FetchElementFormat();
            }
            return _elementFormat;
        }

        private async Task<ElementFormat> FetchElementFormat()
        {
            // The format always belongs to GetElement's element, never to the link target.
            HierarchyElement hierarchyElement = await GetElement();

            if (hierarchyElement?.FormatId == null)
            {
                return null;
            }

            ElementFormat selectedElementFormat = UIStateService?.SelectedElementFormat;
            // The selected format is reused when the ids match, which saves a call to the
            // provider.
            if (hierarchyElement.FormatId == selectedElementFormat?.Id)
            {
                return selectedElementFormat;
            }

            HierarchyProviderResult<ElementFormat> getElementFormatResult = await Provider.ElementFormat_GetByIdAsync((int)hierarchyElement.FormatId);
            if (getElementFormatResult.OperationResult == HierarchyProviderOperationResult.Success)
            {
                return getElementFormatResult.Result;
            }

            return null;
        }

        /// <summary>
        /// These wrappers block the calling thread until the async fetch finishes.
        /// </summary>
        [Obsolete(@"Replaced by GetElement(), Will be removed 2025!")]
        public HierarchyElement Element
        {
            get => AsyncHelpers.RunSync(() => GetElement());
        }

        [Obsolete(@"Replaced by GetTargetElement(), Will be removed 2025!")]
        public HierarchyElement TargetElement
        {
            get => AsyncHelpers.RunSync(() => GetTargetElement());
        }

        [Obsolete(@"Replaced by GetElementFormat(), Will be removed 2025!")]
        public ElementFormat ElementFormat
        {
            get => AsyncHelpers.RunSync(() => GetElementFormat());
        }
    }
}
