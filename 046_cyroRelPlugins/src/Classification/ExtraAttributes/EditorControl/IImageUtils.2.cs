/*
 * Image helper contract: it builds a HierarchyItemsFetcher from an item, UI state and provider,
 * and resolves a tokenized image source string from a format parameter and form values. It also
 * converts a local file path with ToPathInPluginFolder. Both synchronous GetTokenizedImageSource
 * overloads carry Obsolete with error set, so calling them fails to compile. Callers use
 * GetTokenizedImageSourceAsync with an IHierarchyItemsFetcher instead.
 */
using cyroRel.API;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public interface IImageUtils
    {
        HierarchyItemsFetcher FetchHierarchyItems(Nornenia.Unify.Common.HierarchyItem item, IUIStateService uIStateService, IHierarchyProvider provider);

        [Obsolete("Replaced by GetTokenizedImageSourceAsync. Will be removed 2025!", true)]
        string GetTokenizedImageSource(string formatParam, Dictionary<string, object> formValues, IUIStateService uiStateInstance, Nornenia.Unify.Common.HierarchyItem currentHierarchyItem, bool allowNoTokens);

        [Obsolete("Replaced by GetTokenizedImageSourceAsync. Will be removed 2025!", true)]
        string GetTokenizedImageSource(string formatParam, Dictionary<string, object> formValues, IHierarchyItemsFetcher currentItem, bool allowNoTokens);

        Task<string> GetTokenizedImageSourceAsync(string formatParam, Dictionary<string, object> formValues, IHierarchyItemsFetcher items, bool allowNoTokens);

        string ToPathInPluginFolder(string localFilePath); 
    }
}
