/*
 * Supplies the WPF controls for the document classification. Each of the three overrides records
 * the element format and hierarchy item on Scope and returns null when the item is a
 * HierarchyElement. Otherwise it passes the call on to CreateViewControl with its own set of mode
 * flags.
 */
using System.Windows;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Classification.ExtraAttributes;
using Nornenia.Unify.Common;
using Prism.Events;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes
{
    [ExportClassificationWpfAttribute(typeof(DocViewModel))]
    public class DocViewModelWPF : ViewModelWPF
    {
        public override object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // Scope is updated before the HierarchyElement check, so the null-return path still
            // leaves the current format and item set.
            Scope.CurrentElementFormat = elementFormat;
            Scope.CurrentHierarchyItem = hierarchyItem;

            if (hierarchyItem is HierarchyElement)
            {
                return null;
            }

            // Edit and create both pair ShowClassification with ForDocument, and only the action
            // flag differs between them.
            return CreateViewControl(elementFormat, hierarchyItem, ModelModes.ShowClassification | ModelModes.Edit | ModelModes.ForDocument);
        }

        public override object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            Scope.CurrentElementFormat = elementFormat;
            Scope.CurrentHierarchyItem = hierarchyItem;

            if (hierarchyItem is HierarchyElement)
            {
                return null;
            }

            return CreateViewControl(elementFormat, hierarchyItem, ModelModes.ShowClassification | ModelModes.Create | ModelModes.ForDocument);
        }

        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            Scope.CurrentElementFormat = elementFormat;
            Scope.CurrentHierarchyItem = hierarchyItem;

            if (hierarchyItem is HierarchyElement)
            {
                return null;
            }

            // The read-only view uses ShowPanel instead of ShowClassification.
            return CreateViewControl(elementFormat, hierarchyItem, ModelModes.ShowPanel | ModelModes.ForDocument);
        }
    }
}
