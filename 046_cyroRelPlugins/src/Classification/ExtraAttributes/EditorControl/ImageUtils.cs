/*
 * Helpers for image attributes: they expand a format string with tokens taken from the current
 * element, document and element format, and turn relative image paths into paths under the active
 * plugin folder's "Core" subfolder. The async tokenizing method gets element and format from an
 * IHierarchyItemsFetcher, so that fetcher's caches decide whether the provider is called. _me
 * holds the instance itself unless a test substitute is passed.
 */
using cyroRel.API;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using IO = System.IO;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class ImageUtils : IImageUtils
    {
        private IHierarchyProvider HierarchyProvider { get; }

        private IImageUtils _me { get; }


        /// <summary>
        /// The provider is required; a null meForTest makes _me this instance.
        /// </summary>
        internal ImageUtils(IHierarchyProvider hierarchyProvider, IImageUtils meForTest)
        {
            this.HierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            this._me = meForTest ?? this;
        }

        public ImageUtils(IHierarchyProvider hierarchyProvider) : this(hierarchyProvider, null) { }

        /// <summary>
        /// Calling code fails to compile because the obsolete flag is an error. The element is the
        /// item when it is an element, otherwise the UI selection.
        /// </summary>
        [Obsolete("Replaced by GetTokenizedImageSourceAsync. Will be removed 2025!", error: true)]
        public string GetTokenizedImageSource(string formatParam, Dictionary<string, object> formValues, IUIStateService uiStateInstance, HierarchyItem currentHierarchyItem, bool allowNoTokens)
        {
            TokenizerEx tokenizer = new TokenizerEx(HierarchyProvider, uiStateInstance);

            HierarchyElement fileElementWithExtraAttributes = null;
            if (currentHierarchyItem != null)
            {
                fileElementWithExtraAttributes = (currentHierarchyItem is HierarchyElement) ? (currentHierarchyItem as HierarchyElement) : uiStateInstance?.SelectedHierarchyElement;
            }

            HierarchyDocument document = null;
            if (currentHierarchyItem != null)
            {
                document = (currentHierarchyItem as HierarchyDocument);
            }

            var result = tokenizer.Parse(formatParam?.Trim(), fileElementWithExtraAttributes, document, null, formValues, uiStateInstance?.SelectedElementFormat);

            if (allowNoTokens)
            {
                return result;
            }

            // The comparison uses the untrimmed input, so when Parse returns it unchanged the
            // caller gets an empty string.
            if (string.Equals(result, formatParam))
            {
                return string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Each call builds a new fetcher, so its caches are not shared with earlier calls.
        /// </summary>
        public HierarchyItemsFetcher FetchHierarchyItems(HierarchyItem item, IUIStateService uIStateService, IHierarchyProvider provider)
        {
            return new HierarchyItemsFetcher(item, uIStateService, provider);
        }

        [Obsolete("Replaced by GetTokenizedImageSourceAsync. Will be removed 2025!", error: true)]
        public string GetTokenizedImageSource(string formatParam, Dictionary<string, object> formValues, IHierarchyItemsFetcher items, bool allowNoTokens)
        {
            // Blocks until the async version finishes.
            return Utils.AsyncHelpers.RunSync(() => GetTokenizedImageSourceAsync(formatParam, formValues, items, allowNoTokens));
        }

        /// <summary>
        /// The element is awaited before the format, so the format lookup reuses the fetcher's
        /// cached element.
        /// </summary>
        public async Task<string> GetTokenizedImageSourceAsync(string formatParam, Dictionary<string, object> formValues, IHierarchyItemsFetcher items, bool allowNoTokens)
        {
            var hieElem = await items.GetElement();
            var elemFmt = await items.GetElementFormat();

            TokenizerEx tokenizer = new TokenizerEx(HierarchyProvider);

            var result = tokenizer.Parse(formatParam?.Trim(), hieElem, items.Document, null, formValues, elemFmt);

            if (allowNoTokens)
            {
                return result;
            }

            // Nulls count as empty. Example: input "logo.png" parsed back to "logo.png" gives "";
            // a null result with a null input also gives "".
            if ((result??"").Equals(formatParam??""))
            {
                return string.Empty;
            }
            return result;
        }

        /// <summary>
        /// A null or empty input becomes empty, and a rooted path is returned unchanged without
        /// calling the provider. A relative path is combined with the active plugin path plus
        /// "Core", so with C:\P the input img\a.png becomes C:\P\Core\img\a.png and empty input
        /// becomes C:\P\Core. An empty active path throws InvalidOperationException.
        /// </summary>
        public string ToPathInPluginFolder(string localFilePath)
        {
            if (string.IsNullOrEmpty(localFilePath)) {  localFilePath = string.Empty;  };
            string GetPluginFolder() { var result = HierarchyProvider.Plugin_GetActivePath(); if (string.IsNullOrEmpty(result)) { throw new InvalidOperationException($"{nameof(HierarchyProvider)}.{nameof(IPluginProvider.Plugin_GetActivePath)}() returned null or empty!"); } return IO.Path.Combine(result, "Core"); };

            if (!IO.Path.IsPathRooted(localFilePath))
            {
                localFilePath = IO.Path.Combine(GetPluginFolder(), localFilePath);
            }
            return localFilePath;
        }
    }
}
