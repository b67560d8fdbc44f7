using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    /// <summary>
    /// MEF export picked up under the name "ItemFields". The empty ConfigTypes array means this
    /// provider takes no configuration. It copies attribute values to and from the fields of the
    /// item passed in.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IExtraAttributeDataProvider))]
    [System.ComponentModel.Composition.ExportMetadata("Name", "ItemFields")]
    [System.ComponentModel.Composition.ExportMetadata("Description", "Saves into the current Folder or Document's Fields")]
    [System.ComponentModel.Composition.ExportMetadata("ConfigTypes", new ExtraAttributeDataProviderConfigType[] { })]
    public class ItemFieldsDataProvider : BaseDataProvider
    {
        // Hands the base class a static logger, so its log entries carry this type as their
        // context.
        protected override Serilog.ILogger _log => sLog;
        private static readonly Serilog.ILogger sLog = Serilog.Log.ForContext<ItemFieldsDataProvider>();

        #region Origin
        /// <summary>
        /// Main interface implementation method - retrieves data from a HierarchyItem.
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="item"></param>
        /// <param name="attributes"></param>
        /// <remarks>
        /// Passing in a Folder/Document allows for the appropriate field values to be read from the appropriate item.
        /// </remarks>
        /// <returns>True if data retrieval was attempted, false otherwise</returns>
        public override Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes)
        {
            // Only folders and documents are handled. Any other item type returns false, and no
            // attribute is touched.
            if (item is HierarchyElement elem)
            {
                UpdateAttributesFromHierarchyElement(dataSource, elem, attributes);
                return Task.FromResult(true);
            }
            if (item is HierarchyDocument doc)
            {
                UpdateAttributesFromHierarchyDocument(dataSource, doc, attributes);
                return Task.FromResult(true);
            }

            return Task.FromResult(false);
        }

        /// <summary>
        /// Update the attribute value that is relevant to a Folder, given the data source
        /// that was selected in the Attribute Definition
        /// </summary>
        /// <param name="dataSource">Object of class type <see cref="ExtraAttributeDataProviderSource"/></param>
        /// <param name="elem">Object of class type <see cref="HierarchyElement"/> containing data to update the attributes</param>
        /// <param name="attributes">List of <see cref="ExtraAttributeDefinition"/></param>
        ///
        private void UpdateAttributesFromHierarchyElement(ExtraAttributeDataProviderSource dataSource, HierarchyElement elem, List<ExtraAttributeDefinition> attributes)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException(nameof(dataSource));
            }

            if (attributes == null)
            {
                throw new ArgumentNullException(nameof(attributes));
            }

            // An attribute is included when its data source name matches, or when its name has the
            // "Folder_" prefix. Null entries drop out because the "?." chain yields null, which is
            // not equal to true.
            var elementAttributes = attributes
                .Where(a => a?.DataSourceName.EqualsCommonName(dataSource.SourceName) == true || a?.Name.StartsWithCommonName("Folder_") == true)
                .ToArray();

            foreach (var attr in elementAttributes)
            {
                // Grid attributes are never filled from fields. They only go the other way, on
                // save.
                if (attr.Format != ExtraAttributeFormat.Grid.ToString())
                {                   
                    // Reading requires a selected element in the UI state, even though the element
                    // itself is passed in.
                    if (Scope.UiStateInstance?.SelectedHierarchyElementItemURI is null)
                    {
                        throw new InvalidOperationException("The SelectedHierarchyElementItemURI is null");
                    }

                    var selectedElementFormat = Scope.UiStateInstance.SelectedElementFormat;

                    if (selectedElementFormat is null)
                    {
                        throw new InvalidOperationException("The SelectedElementFormat is null");
                    }

                    if(selectedElementFormat.ElementFieldViewSettings is null)
                    {
                        throw new InvalidOperationException("The SelectedElementFormat has no ElementFieldViewSettings");
                    }

                    // The field is found by the attribute name without its prefix, e.g.
                    // "Folder_Title" looks up "Title".
                    ElementFieldViewSettings f = selectedElementFormat.ElementFieldViewSettings
                        .GetFirstFieldViewSettings<ElementFieldViewSettings>(RemovePrefix(attr.Name));

                    // When no field matches, the attribute keeps its current value.
                    if (f != null)
                    {
                        attr.Value = ConvertValueFromExternal(attr, elem[f.Field]);
                    }
                }

            }
        }

        /// <summary>
        /// Update the attribute value that is relevant to a Document, given the data source
        /// that was selected in the Attribute Definition
        /// </summary>
        /// <param name="dataSource"><see cref="ExtraAttributeDataProviderSource"/></param>
        /// <param name="doc">The document object containing data</param>
        /// <param name="attributes">List of <see cref="ExtraAttributeDefinition"/> associated with the selected Item</param>
        ///
        private void UpdateAttributesFromHierarchyDocument(ExtraAttributeDataProviderSource dataSource, HierarchyDocument doc, List<ExtraAttributeDefinition> attributes)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException(nameof(dataSource));
            }

            if (attributes == null)
            {
                throw new ArgumentNullException(nameof(attributes));
            }

            var documentAttributes = attributes
                .Where(a => a?.DataSourceName.EqualsCommonName(dataSource.SourceName) == true || a?.Name.StartsWithCommonName("Document_") == true)
                .ToArray();

            foreach (var attr in documentAttributes)
            {
                if (attr.Format != ExtraAttributeFormat.Grid.ToString())
                {

                    if (Scope.UiStateInstance?.SelectedHierarchyElementItemURI is null)
                    {
                        throw new InvalidOperationException("The SelectedHierarchyElementItemURI is null");
                    }

                    ElementFormat selectedElementFormat = Scope.UiStateInstance.SelectedElementFormat;
                    if (selectedElementFormat is null)
                    {
                        throw new InvalidOperationException("The SelectedElementFormat could not be loaded");
                    }

                    if (selectedElementFormat.ElementFieldViewSettings is null)
                    {
                        throw new InvalidOperationException("The SelectedElementFormat has no ElementFieldViewSettings");
                    }

                    // The document field settings come from the format selected in the UI, not
                    // from the document.
                    DocumentFieldViewSettings f = selectedElementFormat.DocumentFieldViewSettings
                        .GetFirstFieldViewSettings<DocumentFieldViewSettings>(RemovePrefix(attr.Name));

                    if (f != null)
                    {
                        attr.Value = ConvertValueFromExternal(attr, doc[f.Field]);
                    }
                }

                
            }
        }

        /// <summary>
        /// Saves the extra attribute's value to the cyroRel folder or document
        /// </summary>
        /// <param name="dataSource">The identifier for the AttributeDefinition's data source</param>
        /// <param name="item">Represents a folder or document that contains the field to be set</param>
        /// <param name="attributes">A collection containing information that will be assigned to the above folder or document</param>
        /// <returns></returns>
        [Obsolete("Migrate to use IExtraAttributeDataProviderEx, Will be removed 2023.1")]
        public override async Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item,
            List<ExtraAttributeDefinition> attributes)
        {
            // The folder path awaits a format lookup, while the document path runs synchronously.
            if (item is HierarchyElement elem)
            {
                await UpdateHierarchyElementFromAttributes(dataSource, elem, attributes);
                return true;
            }
            else if (item is HierarchyDocument doc)
            {
                UpdateHierarchyDocumentFromAttributes(dataSource, doc, attributes);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Update the cyroRel Folder, given the data source that was selected in the Attribute Definition
        /// </summary>
        /// <param name="dataSource">Object of class type <see cref="ExtraAttributeDataProviderSource"/></param>
        /// <param name="elem">Object of class type <see cref="HierarchyElement"/> containing data to update the attributes</param>
        /// <param name="attributes">List of <see cref="ExtraAttributeDefinition"/></param>
        private async Task UpdateHierarchyElementFromAttributes(ExtraAttributeDataProviderSource dataSource, HierarchyElement elem,
            List<ExtraAttributeDefinition> attributes)
        {
            // The format is fetched by the element's own FormatId. For documents, the UI's
            // selected format is used instead.
            var f = await Scope.Provider.ElementFormat_GetByIdAsync(elem.FormatId);
            if (f.IsFailure)
            {
                _log.Error(f.Exception, "Cannot get ElementFormat of target HierarchyElement");
                // A failure is always thrown, with a generic exception when the result carries
                // none.
                throw f.Exception ?? new Exception("Error without exception?");
            }

            foreach (var attr in attributes.Where(a => a.DataSourceName.EqualsCommonName(dataSource.SourceName) ||
                                                       a.Name.StartsWithCommonName("Folder_")))
            {
                var matchingDef = f.Result?.ElementFieldViewSettings?.FirstOrDefault(_ => _.CommonName.EqualsCommonName(RemovePrefix(attr.Name)));

                if (matchingDef != null)
                {
                    // Format is compared case-sensitively, and null counts as empty. A Grid
                    // attribute that matched only by data source name, without the "Folder_"
                    // prefix, falls through to the plain conversion below.
                    if ((attr.Format ?? "").Equals("Grid") && attr.Name.StartsWithCommonName("Folder_"))
                    {
                        elem[matchingDef.Field] = GetGridDataText(attr);
                    }
                    else if ((attr.Format ?? "").Equals("ImageBasedFolder") && matchingDef.Field == ElementField.ImagePath)
                    {
                        // An empty or blank path leaves both ImagePath and Image unchanged.
                        var value = attr.Value?.ToString();
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            elem.ImagePath = value;
                            // Image.FromFile throws if the file is missing or not a valid image.
                            // It keeps the file locked for as long as the Image lives.
                            elem.Image = Image.FromFile(value);
                        }
                    }
                    else
                    {
                        elem[matchingDef.Field] = ConvertValueToExternal(attr);
                    }
                    
                }
            }
        }

        /// <summary>
        /// Update the cyroRel Document, given the data source that was selected in the Attribute Definition
        /// </summary>
        /// <param name="dataSource">Object of class type <see cref="ExtraAttributeDataProviderSource"/></param>
        /// <param name="doc">Object of class type <see cref="HierarchyDocument"/> containing data to update the attributes</param>
        /// <param name="attributes">List of <see cref="ExtraAttributeDefinition"/></param>
        private void UpdateHierarchyDocumentFromAttributes(ExtraAttributeDataProviderSource dataSource, HierarchyDocument doc,
            List<ExtraAttributeDefinition> attributes)
        {

            // A null document is skipped silently, and nothing is written.
            if (doc == null)
                return;

            foreach (var attr in attributes.Where(a => a.DataSourceName.EqualsCommonName(dataSource.SourceName) ||
                                                  a.Name.StartsWithCommonName("Document_")))
            {
                // Without a UI state or selected format, no field matches and every attribute is
                // skipped.
                var matchingDef =
                        Scope.UiStateInstance?.SelectedElementFormat?.DocumentFieldViewSettings?.FirstOrDefault(_ =>
                            _.CommonName.EqualsCommonName(RemovePrefix(attr.Name)));

                if (matchingDef != null)
                {
                    if (attr.Format == ExtraAttributeFormat.Grid.ToString() &&
                        attr.Name.StartsWithCommonName("Document_"))
                    {
                        doc[matchingDef.Field] = GetGridDataText(attr);
                    }
                    else
                    {
                        doc[matchingDef.Field] = ConvertValueToExternal(attr);
                    }
                }
            }
        }
        /// <summary>
        /// Get the values that are contained in a Grid attribute in a string separated by a delimiter.
        /// </summary>
        /// <param name="attr">The grid.</param>
        /// <returns>The values of the grid as a string.</returns>
        private static string GetGridDataText(ExtraAttributeDefinition attr)
        {
            var gridEntries = new List<string>();

            // Any other value type returns null, and the caller writes that null into the field.
            if (attr.Value is ObservableCollection<object> rows)
            {
                //Each collection item is a row

                foreach (var row in rows)
                {
                    //Each item in the row is a collection of column key-value pairs

                    if (row is IDictionary<string, object> columns)
                    {
                        //For each cell value in the row...

                        foreach (var cellData in columns.Values)
                        {
                            // Non-string cells are dropped. For example, rows {A:"x",B:5} and
                            // {A:"y"} give "x y". Order follows each row's dictionary enumeration.
                            if (cellData is string str)
                            {
                                //Add string grid entries to our list

                                gridEntries.Add(str);
                            }
                        }
                    }
                }

                // An empty collection yields an empty string rather than null.
                return string.Join(" ", gridEntries);
            }

            return null;
            
        }

        // Strips at most one prefix, compared case-insensitively with the invariant culture.
        // "document_Name" gives "Name", and "Folder_Document_X" gives "Document_X". A null name
        // returns null.
        private static string RemovePrefix(string name)
        {
            if (name == null) return null;
            if (name.StartsWith("Folder_", StringComparison.InvariantCultureIgnoreCase))
                return name.Substring("Folder_".Length);
            if (name.StartsWith("Document_", StringComparison.InvariantCultureIgnoreCase))
                return name.Substring("Document_".Length);

            return name;
        }
        #endregion
    }
}
