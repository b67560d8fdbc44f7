/*
 * Declares image helpers for extra-attribute editors. They fetch hierarchy data for an item,
 * resolve a tokenized image source from form values, and map a local path into the plugin folder.
 */
using cyroRel.API;
using cyroRel.Common;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public interface IImageUtils
    {
        HierarchyItemsFetcher FetchHierarchyItems(HierarchyItem item, IUIStateService uIStateService, IHierarchyProvider provider);
        Task<string> GetTokenizedImageSourceAsync(string formatParam, Dictionary<string, object> formValues, IHierarchyItemsFetcher items, bool allowNoTokens);
        string ToPathInPluginFolder(string localFilePath);

        /// <summary>
        /// Marked obsolete as an error, so any call fails to compile; use
        /// GetTokenizedImageSourceAsync instead.
        /// </summary>
        [Obsolete("Replaced by GetTokenizedImageSourceAsync. Will be removed 2025!", true)]
        string GetTokenizedImageSource(string formatParam, Dictionary<string, object> formValues, IUIStateService uiStateInstance, HierarchyItem currentHierarchyItem, bool allowNoTokens);

        /// <summary>
        /// Also marked obsolete as an error and replaced by the async method.
        /// </summary>
        [Obsolete("Replaced by GetTokenizedImageSourceAsync. Will be removed 2025!", true)]
        string GetTokenizedImageSource(string formatParam, Dictionary<string, object> formValues, IHierarchyItemsFetcher currentItem, bool allowNoTokens);
    }
}
