/*
 * Supplies the DocViewModel controls for edit, create-new and view. Each entry point stores the
 * element format and hierarchy item in the inherited fields. It returns null when the item is a
 * HierarchyElement, and otherwise hands off to CreateViewControl with the matching ModelMode.
 */
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using log4net;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes
{
    [ExportClassificationWpf(typeof(DocViewModel))]
    public class DocViewModelWPF : ViewModelWPF
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocViewModelWPF));

        public override object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // The fields are set before the HierarchyElement check, so they hold the latest
            // request even when no control is returned.
            _currentElementFormat = elementFormat;
            _currentHierarchyItem = hierarchyItem;
            // Only items that are not HierarchyElement get a control.
            if (hierarchyItem is HierarchyElement)
                return null;
            return this.CreateViewControl(elementFormat, hierarchyItem, ModelMode.edit);
        }

        public override object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            _currentElementFormat = elementFormat;
            _currentHierarchyItem = hierarchyItem;
            if (hierarchyItem is HierarchyElement)
                return null;
            // editNew separates creation from editing; parentHierarchyElement is not used here.
            return this.CreateViewControl(elementFormat, hierarchyItem, ModelMode.editNew);
        }

        /// <summary>
        /// Supply the view control for the Element in the display
        /// Attributes should not be editable in the display, if they can be edited they are rendered in the edit control.
        /// </summary>
        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            _currentElementFormat = elementFormat;
            _currentHierarchyItem = hierarchyItem;
            if (hierarchyItem is HierarchyElement)
                return null;
            return this.CreateViewControl(elementFormat, hierarchyItem, ModelMode.view);
        }
    }
}
