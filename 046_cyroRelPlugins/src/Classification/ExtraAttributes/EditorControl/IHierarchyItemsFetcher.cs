/*
 * Gives access to a hierarchy item, its document, and its element, target element and element
 * format. The synchronous element properties are obsolete in favour of the async getters.
 * TargetElement's Obsolete attribute is set to error, so any use of it fails to compile.
 */
using cyroRel.API;
using Nornenia.Unify.Common;
using System;
using System.Threading.Tasks;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public interface IHierarchyItemsFetcher
    {
        [Obsolete("Replaced by GetElement(), Will be removed 2025!")]
        HierarchyElement Element { get; }
        [Obsolete("Replaced by GetTargetElement(), Will be removed 2025!", true)]
        HierarchyElement TargetElement { get; }
        [Obsolete("Replaced by GetElementFormat(), Will be removed 2025!")]
        ElementFormat ElementFormat { get; }
            
        HierarchyItem Item { get; }
        HierarchyDocument Document { get; }

        Task<HierarchyElement> GetElement();
        Task<HierarchyElement> GetTargetElement();
        Task<ElementFormat> GetElementFormat();
    }
}
