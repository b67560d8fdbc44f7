using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    // Members as their callers use them; the UnifyWCF operations they go through are named after each member.
    public interface IElementFormatProvider
    {
        /// <summary>GetElementFormat(ownerFormatId)</summary>
        Task<HierarchyProviderResult<ElementFormat>> ElementFormat_GetByIdAsync(int formatId);

        /// <summary>The lookup repositories (id, name): NorneniaWCF AdminGetLookupTableRepositoriesSummary.</summary>
        Task<HierarchyProviderResult<List<KeyValuePair<int, string>>>> ElementFormat_GetLookupRepositoriesAsync();

        /// <summary>The rows (SEQID, PARENTSEQID, VALUE, further columns) of a lookup repository: NorneniaWCF GetLookupValues.</summary>
        Task<HierarchyProviderResult<List<Dictionary<string, string>>>> ElementFormat_GetLookupValuesAsync(int lookupRepositoryId, string keyword = null, string parentKeyword = null);

        /// <summary>GetElementFormatByItemUri(itemURI)</summary>
        Task<HierarchyProviderResult<ElementFormat>> ElementFormat_GetByItemUriAsync(string itemUri);

        /// <summary>ListElementFormatsHierarchy(type, siteId, hierarchyId)</summary>
        Task<HierarchyProviderResult<List<ElementFormatInfo>>> ElementFormat_ListMultipleAsync(ElementType type, int siteId, int hierarchyId);

        /// <summary>ListElementFormatsForElement(element, type, listAllElementTypes)</summary>
        Task<HierarchyProviderResult<List<ElementFormatInfoWithCount>>> ElementFormat_ListMultipleForElementAsync(HierarchyElement element, ElementType type, bool listAllElementTypes);

        /// <summary>The formats of the element types allowed below the format's type, in its site/hierarchy</summary>
        Task<HierarchyProviderResult<List<ElementFormatInfo>>> ElementFormat_ListMultipleForElementFormatAsync(ElementFormat parentFormat);

        /// <summary>CreateElementFormat(elementFormat): the new format id</summary>
        Task<HierarchyProviderResult<int>> ElementFormat_CreateAsync(ElementFormat elementFormat);

        /// <summary>ModifyElementFormat(format)</summary>
        Task<HierarchyProviderResult<bool>> ElementFormat_ModifyAsync(ElementFormat format);

        /// <summary>DeleteElementFormat(elementFormatId)</summary>
        Task<HierarchyProviderResult<int>> ElementFormat_DeleteAsync(int elementFormatId);

        /// <summary>ApplyElementFormat(element, scope, formatInfo): ids of the changed elements</summary>
        Task<HierarchyProviderResult<List<int>>> ElementFormat_ApplyAsync(HierarchyElement element, ElementFormatScope scope, ElementFormatInfo formatInfo);

        /// <summary>GetMailFieldViewSettings()</summary>
        Task<HierarchyProviderResult<List<MailFieldViewSettings>>> ElementFormat_GetMailFieldViewSettings();
    }
}
