using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using static Nornenia.Unify.Common.Extensions;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    /// <summary>
    ///     DataProvider Plugin to Store and retrieve ExtraAttributes from a NORNENIA-Instance into the current Selects
    ///     FolderInstance
    /// </summary>
    [Export(typeof(IExtraAttributeDataProvider))]
    [ExportMetadata("Name", "ItemFields")]
    [ExportMetadata("Description", "Saves into the current Folder or Document's Fields")]
    [ExportMetadata("ConfigTypes", null)]
    public class ItemFieldsDataProvider : BaseDataProvider
    {
        #region private Implementation

        private static readonly ILog _log = LogManager.GetLogger(typeof(ItemFieldsDataProvider).FullName);

        #endregion private Implementation

        #region public Methods

        /// <summary>
        ///     Retrieves attribute data from a given item to the supplied list
        /// </summary>
        /// <param name="dataSource">The settings how the item should be handled</param>
        /// <param name="item">The item to handle</param>
        /// <param name="attributes">
        ///     The list the attribute data should be returned to, only attributes supplied with this parameter will be filled,
        ///     the dataProvider should never change the list itself, even if the data does not match
        /// </param>
        /// <returns>If False is returned no Attribute values could be added, e.g. in case the item extra attribute type is not supported</returns>
        public override Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item,
            List<ExtraAttributeDefinition> attributes)
        {
            // Elements are tested first; each branch returns true even if no attribute matched any
            // field.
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

            // unknown type - do nothing
            return Task.FromResult(false);
        }

        private void UpdateAttributesFromHierarchyElement(ExtraAttributeDataProviderSource dataSource,
            HierarchyElement elem, List<ExtraAttributeDefinition> attributes)
        {
            if (dataSource == null)
                throw new ArgumentNullException(nameof(dataSource));
            if (attributes == null)
                throw new ArgumentNullException(nameof(attributes));

            // update each attribute data with the item's related attribute value
            var allowedAttributes = attributes
                .Where(a => string.Equals(a?.DataSourceName, dataSource.SourceName,
                                StringComparison.InvariantCultureIgnoreCase) ||
                            a.Name.StartsWith("Folder_", StringComparison.InvariantCultureIgnoreCase)).ToArray();
            foreach (var attr in allowedAttributes)
            {
                #region process multivalue

                // Grid attributes are skipped on read: their flattened text cannot be turned back
                // into rows. They are only written, never filled.
                if (attr.Format == ExtraAttributeFormat.Grid.ToString())
                {
                    continue;
                }

                #endregion

                // These checks sit inside the loop, so a list with no allowed non-grid attributes
                // never needs a selected element.
                if (UiStateInstance.SelectedHierarchyElementItemURI == null)
                    throw new InvalidOperationException("The SelectedHierarchyElementItemURI is null");
                var selectedElementFormat = UiStateInstance.SelectedElementFormat;
                if (selectedElementFormat == null)
                    throw new InvalidOperationException("The SelectedElementFormat is null");
                else if (selectedElementFormat.ElementFieldViewSettings == null)
                    throw new InvalidOperationException(
                        "The SelectedElementFormat has no ElementFieldViewSettings");

                // find the ElementField for the name
                var setting = selectedElementFormat.ElementFieldViewSettings
                    .GetFirstFieldViewSettings<ElementFieldViewSettings>(removePrefix(attr.Name));
                if (setting != null)
                    attr.Value = ConvertValueFromExternal(attr, elem[setting.Field]);
            }
        }

        private void UpdateAttributesFromHierarchyDocument(ExtraAttributeDataProviderSource dataSource,
            HierarchyDocument doc, List<ExtraAttributeDefinition> attributes)
        {
            if (dataSource == null)
                throw new ArgumentNullException(nameof(dataSource));
            if (attributes == null)
                throw new ArgumentNullException(nameof(attributes));

            // update each attribute data with the item's related attribute value
            var allowedAttributes = attributes
                .Where(a => string.Equals(a?.DataSourceName, dataSource.SourceName,
                                StringComparison.InvariantCultureIgnoreCase) ||
                            a.Name.StartsWith("Document_", StringComparison.InvariantCultureIgnoreCase)).ToArray();
            foreach (var attr in allowedAttributes)
            {
                #region process multivalue

                if (attr.Format == ExtraAttributeFormat.Grid.ToString())
                {
                    continue;
                }

                #endregion

                if (UiStateInstance.SelectedHierarchyElementItemURI == null)
                    throw new InvalidOperationException("The SelectedHierarchyElementItemURI is null");
                var selectedElementFormat = UiStateInstance.SelectedElementFormat;
                if (selectedElementFormat == null)
                    throw new InvalidOperationException(
                        @"The SelectedElementFormat could not be loaded");
                else if (selectedElementFormat.ElementFieldViewSettings == null)
                    throw new InvalidOperationException(
                        "The SelectedElementFormat has no ElementFieldViewSettings");

                // find the DocumentField for the name
                var setting = selectedElementFormat.DocumentFieldViewSettings
                    .GetFirstFieldViewSettings<DocumentFieldViewSettings>(removePrefix(attr.Name));
                if (setting != null)
                    attr.Value = ConvertValueFromExternal(attr, doc[setting.Field]);
            }
        }

        /// <summary>
        ///     Stores attribute data from a given item to NORNENIA
        /// </summary>
        /// <param name="dataSource">The settings how the item should be handles</param>
        /// <param name="item">The hierarchy item to update the data for</param>
        /// <param name="attributes">
        ///     The list with attributes to handle, only attributes supplied with this parameter will be handled,
        ///     the dataProvider should never change the list itself, even if the data does not match
        /// </param>
        /// <returns>If false is returned no Attribute values could be saved, e.g. in case the item extra attribute type is not supported</returns>
        /// <returns>True if the item type is supported by the plugin. False otherwise</returns>
        [Obsolete("Migrate to use IExtraAttributeDataProviderEx, Will be removed 2023.1")]
        public override Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item,
            List<ExtraAttributeDefinition> attributes)
        {
            // Same dispatch as GetDataAsync; the item is written in place and nothing is persisted
            // here.
            if (item is HierarchyElement)
            {
                updateHierarchyElementFromAttributes(dataSource, item as HierarchyElement, attributes);
                return Task.FromResult(true);
            }

            if (item is HierarchyDocument)
            {
                updateHierarchyDocumentFromAttributes(dataSource, item as HierarchyDocument, attributes);
                return Task.FromResult(true);
            }

            // unknown type - do nothing
            return Task.FromResult(false);
        }

        private void updateHierarchyElementFromAttributes(ExtraAttributeDataProviderSource dataSource,
            HierarchyElement elem, List<ExtraAttributeDefinition> attributes)
        {
            // update only those attributes fields with the associated data

            // get the corresponding ElementFormat
            var r = AsyncHelpers.RunSync(() => Provider.ElementFormat_GetByIdAsync(elem.FormatId));
            // A failed lookup is logged and its exception rethrown, so no field of the folder is
            // written when the format cannot be loaded.
            if (r.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                Nornenia.Unify.Common.Extensions.Exception(_log, r.Exception, $"Cannot get ElementFormat of target {nameof(HierarchyElement)}");
                throw r.Exception;
            }

            // Same filter as the read side: an attribute passes if its source name matches
            // ignoring case, or its name carries the "Folder_" prefix. Only the data source name
            // is null-checked; a null entry that fails that test reaches a.Name.
            foreach (var attr in attributes.Where(a => string.Equals(a?.DataSourceName, dataSource.SourceName,
                                                           StringComparison.InvariantCultureIgnoreCase) ||
                                                       a.Name.StartsWith("Folder_",
                                                           StringComparison.InvariantCultureIgnoreCase)))
            {
                // get Field for attribut
                var field = r.Result.ElementFieldViewSettings.FirstOrDefault(f =>
                    f.CommonName.Equals(removePrefix(attr.Name),
                        StringComparison.InvariantCultureIgnoreCase));
                if (field != null)
                {
                    // check if attribute is from grid-type
                    if (attr.Format.Equals("Grid") &&
                        attr.Name.StartsWith("Folder_", StringComparison.InvariantCultureIgnoreCase))
                    {
                        elem[field.Field] = getGridDataText(attr);
                        continue;
                    }

                    // check if attribute is ImageBasedFolder image_path attribute
                    if (attr.Format.Equals("ImageBasedFolder") && field.Field == ElementField.ImagePath)
                    {
                        var path = attr.Value?.ToString();
                        if (!string.IsNullOrWhiteSpace(path))
                        {
                            elem.ImagePath = path;
                            // Image.FromFile throws if the file is missing or is not an image,
                            // which aborts the remaining attributes in this loop.
                            elem.Image = Image.FromFile(path);
                        }

                        continue;
                    }

                    // do conversion of string values
                    elem[field.Field] = BaseDataProvider.ConvertValueToExternal(attr);
                }
            }
        }

        private void updateHierarchyDocumentFromAttributes(ExtraAttributeDataProviderSource dataSource,
            HierarchyDocument doc, List<ExtraAttributeDefinition> attributes)
        {
            // update only those attributes fields with the associated data
            foreach (var attr in attributes.Where(a => string.Equals(a?.DataSourceName, dataSource.SourceName,
                                                           StringComparison.InvariantCultureIgnoreCase) ||
                                                       a.Name.StartsWith("Document_",
                                                           StringComparison.InvariantCultureIgnoreCase)))
            {
                // get Field for attribute
                var field = UiStateInstance.SelectedElementFormat.DocumentFieldViewSettings.FirstOrDefault(d =>
                    d.CommonName.Equals(removePrefix(attr.Name),
                        StringComparison.InvariantCultureIgnoreCase));
                if (field != null)
                {
                    // check if attribute is from grid-type
                    if (attr.Format == ExtraAttributeFormat.Grid.ToString() &&
                        attr.Name.StartsWith("Document_", StringComparison.InvariantCultureIgnoreCase))
                    {
                        doc[field.Field] = getGridDataText(attr);
                        continue;
                    }

                    // do conversion of string values
                    doc[field.Field] = BaseDataProvider.ConvertValueToExternal(attr);
                }
            }
        }

        /// <summary>
        ///     Build text from values of extra attribute grids
        /// </summary>
        /// <param name="attr"></param>
        /// <returns></returns>
        private string getGridDataText(ExtraAttributeDefinition attr)
        {
            // Collects every string cell of every row in row order; cells that are not strings are
            // dropped. For example, rows {A:"x",B:5} and {A:"y"} give "x y".
            List<string> columns = new List<string>();
            var observableValue = attr.Value as System.Collections.ObjectModel.ObservableCollection<object>;
            if (observableValue != null)
            {
                foreach (var o in observableValue)
                {
                    // Rows that are not string-keyed dictionaries are ignored.
                    var d = o as IDictionary<string, object>;
                    if (d != null)
                    {
                        foreach (var val in d.Values)
                        {
                            var valueText = val as string;
                            if (valueText != null)
                                columns.Add(valueText);
                        }
                    }
                }

                // An empty collection yields an empty string, unlike a value of any other type,
                // which yields null.
                return string.Join(" ", columns);
            }

            return null;
        }

        /// <summary>
        ///     Remove prefix of item given extra attribute name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string removePrefix(string name)
        {
            // Comparison ignores case, so "folder_Title" also loses its prefix; "Folder_Title"
            // becomes "Title". A name with neither prefix is returned unchanged, so it is looked
            // up as it stands. Null names are not handled here.
            if (name.StartsWith("Folder_", StringComparison.InvariantCultureIgnoreCase))
                return name.Substring(("Folder_").Length);
            if (name.StartsWith("Document_", StringComparison.InvariantCultureIgnoreCase))
                return name.Substring(("Document_").Length);
            return name;
        }

        #endregion public Methods
    }
}
