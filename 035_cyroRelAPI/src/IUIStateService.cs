/*
 * Exposes the current UI selection: plugin manager, site type, the selected element as a URI
 * string, ItemURI or object, its format, the multi-selection, and the selected documents with
 * their format. The string URI, document lists and document format have only getters.
 */
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System.Collections.Generic;

namespace cyroRel.API
{
    public interface IUIStateService
    {
        PluginManager PluginManagerInstance { get; }

        HierarchySiteType SelectedHierarchySiteType { get; set; }
        string SelectedHierarchyElementStringItemUri { get; }
        ItemURI SelectedHierarchyElementItemURI { get; set; }

		HierarchyElement SelectedHierarchyElement { get; set; }

        ElementFormat SelectedElementFormat { get; set; }

        LazyHierarchyElement[] SelectedHierarchyElements { get; set; }

        List<string> SelectedDocumentsItemUris { get; }
        List<HierarchyDocument> SelectedDocuments { get; }

        ElementFormat SelectedDocumentFormat { get; }
    }
}
