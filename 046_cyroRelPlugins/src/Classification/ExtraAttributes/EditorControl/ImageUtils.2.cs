using System;
using System.IO;
using System.Threading.Tasks;
using Nornenia.Unify.Common;
using cyroRel.API;
using System.Collections.Generic;
using cyroRel.Utils;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{

    /// <summary>
    /// Fills placeholders in image paths from form values and the current folder, document and
    /// format, and maps relative paths into the plugin's Core folder.
    /// </summary>
    public class ImageUtils : IImageUtils
    {
        private IHierarchyProvider HierarchyProvider { get; }
        private IImageUtils _me { get; }

        internal ImageUtils(IHierarchyProvider hierarchyProvider, IImageUtils meForTest)
        {
            this.HierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            // Unless a substitute is passed in, _me refers to this same instance.
            _me = meForTest ?? this;
        }

        public ImageUtils(IHierarchyProvider hierarchyProvider) : this(hierarchyProvider, meForTest:null) { }


        #region New

        /// <summary>
        /// With the error flag set, any call to this overload fails to compile.
        /// </summary>
        [Obsolete("Replaced by GetTokenizedImageSourceAsync. Will be removed 2025!", true)]
        public string GetTokenizedImageSource(
            string formatParam,
            Dictionary<string, object> formValues,
            IUIStateService uiStateInstance,
            HierarchyItem currentHierarchyItem,
            bool allowNoTokens)
        {
            var replacementTokenizer = new TokenizerEx(this.HierarchyProvider, uiStateInstance, fillInDefaults:false, interpolate:false);

            //get hierarchy element used to resolve token
            HierarchyElement currentHierarchyElement = null;
            if (currentHierarchyItem != null)
            {
                // A document is not an element, so the element selected in the UI state is used
                // for it, or null if there is no UI state.
                currentHierarchyElement = (currentHierarchyItem is HierarchyElement)
                    ? (currentHierarchyItem as HierarchyElement)
                    : (uiStateInstance?.SelectedHierarchyElement);
            }

            //figure out the current document to use for evaluation
            HierarchyDocument currentHierarchyDocument = null;
            if (currentHierarchyItem != null)
            {
                currentHierarchyDocument = (currentHierarchyItem as HierarchyDocument);
            }

            var tempResult = replacementTokenizer.Parse(
                    formatParam?.Trim(),
                    currentHierarchyElement,
                    currentHierarchyDocument,
                    null,
                    formValues,
                    uiStateInstance?.SelectedElementFormat);

            if( allowNoTokens )
            {
                return tempResult;
            }
            else
            {
                //due to the change of tokenizer it is possible to return the same string without any tokens, so another check is necessary to
                //make sure that empty string is returned, if there are no tokens found, but the string matches the original one.
                if (tempResult.Equals(formatParam))
                    return string.Empty;
                else
                    return tempResult;
            }
        }


        public HierarchyItemsFetcher FetchHierarchyItems(
            HierarchyItem item, 
            IUIStateService uIStateService,
            IHierarchyProvider provider)
        {
            return new HierarchyItemsFetcher(item, uIStateService, provider);
        }


        [Obsolete("Replaced by GetTokenizedImageSourceAsync. Will be removed 2025!", true)]
        public string GetTokenizedImageSource(
            string formatParam,
            Dictionary<string, object> formValues,
            IHierarchyItemsFetcher items,
            bool allowNoTokens)
        {
            // Blocks the calling thread until the async version completes.
            return AsyncHelpers.RunSync(() => this.GetTokenizedImageSourceAsync(formatParam, formValues, items, allowNoTokens));
        }

        /// <summary>
        /// Returns an empty string when allowNoTokens is false and nothing changed. A null input
        /// and a null result also count as unchanged.
        /// </summary>
        public async Task<string> GetTokenizedImageSourceAsync(
            string formatParam,
            Dictionary<string, object> formValues,
            IHierarchyItemsFetcher items,
            bool allowNoTokens)
        {
            var hieElem = await items.GetElement();
            var fmt = await items.GetElementFormat();

            // No UI state is passed here because the element, document and format all come from
            // the fetcher.
            var replacementTokenizer = new TokenizerEx(this.HierarchyProvider, null, fillInDefaults: false, interpolate: false);
            var tempResult = replacementTokenizer.Parse(
                    formatParam?.Trim(),
                    hieElem,
                    items.Document,
                    null,
                    formValues,
                    fmt);

            if (allowNoTokens)
            {
                return tempResult;
            }
            else
            {
                //due to the change of tokenizer it is possible to return the same string without any tokens, so another check is necessary to
                //make sure that empty string is returned, if there are no tokens found, but the string matches the original one.
                if ((tempResult ?? "").Equals(formatParam ?? ""))
                    return string.Empty;
                else
                    return tempResult;
            }
        }


        public String ToPathInPluginFolder(string localFilePath)
        {
            string GetPluginFolder()
            {
                //'Plugin_GetActivePath' returns '\Plugins\{Name}' not as one may expect '\Plugins\{Name}\core'
                string pluginActivePath = HierarchyProvider.Plugin_GetActivePath();
                if (string.IsNullOrEmpty(pluginActivePath))
                {
                    throw new System.InvalidOperationException("HierarchyProvider.Plugin_GetActivePath() returned null or empty!");                    
                }

                return Path.Combine(pluginActivePath, "Core");
            }

            // A null or empty path yields the Core folder itself.
            if (string.IsNullOrEmpty(localFilePath))
            {
                return GetPluginFolder();
            }

            // Returning early lets rooted paths work even when the active path is empty, which
            // would otherwise throw.
            if (Path.IsPathRooted(localFilePath))
            {
                return localFilePath;
            }            

            // For example, an active path of "\Plugins\X" and "img\a.png" give
            // "\Plugins\X\Core\img\a.png".
            return Path.Combine(
                GetPluginFolder(),
                localFilePath
                );
        }


        #endregion
    }
}
