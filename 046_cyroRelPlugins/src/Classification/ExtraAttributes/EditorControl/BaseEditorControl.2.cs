/*
 * Declares how a WPF editor control is bound to its base control and how hierarchy data is fetched
 * for it. The item and document are plain properties, while the element, target element and
 * element format are fetched asynchronously.
 */
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Utils.Collections;
using Nornenia.Unify.Common;
using Serilog;
using System.Threading.Tasks;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public interface IBaseEditorControlWpf
    {
        void SetBase(BaseEditorControl baseEditorControl);
    }

    public interface IHierarchyItemsFetcher
    {
        HierarchyItem Item { get; }
        HierarchyDocument Document { get; }

        Task<HierarchyElement> GetElement();
        Task<HierarchyElement> GetTargetElement();
        Task<ElementFormat> GetElementFormat();

        [System.Obsolete("Replaced by GetElement(), Will be removed 2025!")]
        HierarchyElement Element { get; }

        /// <summary>
        /// Marked obsolete as an error, so any use fails to compile; call GetTargetElement instead.
        /// </summary>
        [System.Obsolete("Replaced by GetTargetElement(), Will be removed 2025!", true)]
        HierarchyElement TargetElement { get; }

        [System.Obsolete("Replaced by GetElementFormat(), Will be removed 2025!")]
        ElementFormat ElementFormat { get; }
    }
}
