/*
 * Exposes document attribute editing as a MEF-exported classification plugin. The three control
 * getters record the element format and item in shared fields and build a view control only for
 * items that are not HierarchyElement. Saving runs in two phases that must come in order:
 * BeforeSaveClassification stores a list of follow-up actions in _runInSaveAfter, and
 * AfterSaveClassification hands that list to RunAfterSaveDataAsync and then saves AutoId values.
 */
using cyroRel.API.Plugins;
using cyroRel.Plugins.Dbfs;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    [Export(typeof(API.Plugins.IClassification))]
    [ExportMetadata("Name", "ExtraDocumentAttributes")]
    [ExportMetadata("Description", "Plugin that shows unlimited number of user-editable attributes for Documents.")]
    public class DocViewModel : ViewModel
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocViewModel));

        public override object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // The fields are set before the type check, so even a HierarchyElement request
            // replaces the remembered format and item.
            _currentElementFormat = elementFormat;
            _currentHierarchyItem = hierarchyItem;

            if (hierarchyItem is HierarchyElement)
            {
                return null;
            }

            // If WPF is null, no control is returned. The flags differ between getters:
            // classification with Edit here, Create for new items, and the panel with Edit in view
            // mode.
            return WPF?.CreateViewControl(elementFormat, hierarchyItem, ModelMode.ShowClassification | ModelMode.Edit | ModelMode.ForDocument);
        }

        public override object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            _currentElementFormat = elementFormat;
            _currentHierarchyItem = hierarchyItem;

            if (hierarchyItem is HierarchyElement)
            {
                return null;
            }

            return WPF?.CreateViewControl(elementFormat, hierarchyItem, ModelMode.ShowClassification | ModelMode.Create | ModelMode.ForDocument);
        }

        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            _currentElementFormat = elementFormat;
            _currentHierarchyItem = hierarchyItem;

            if (hierarchyItem is HierarchyElement)
            {
                return null;
            }

            return WPF?.CreateViewControl(elementFormat, hierarchyItem, ModelMode.ShowPanel | ModelMode.Edit | ModelMode.ForDocument);
        }

        //list of saving actions to do after the before commit operations run.
        private List<string> _runInSaveAfter;

        /// <summary>
        /// called synchronously before the save is commited. Can return a modified HierarchyItem
        /// </summary>
        public override T BeforeSaveClassification<T>(T hierarchyItem, ItemOperation operation)
        {
            // Only documents are handled; any other item, or a failure reported through
            // Stuff.Error, yields default(T).
            if (hierarchyItem is HierarchyDocument doc)
            {
                try
                {
                    Nornenia.Unify.Common.Extensions.DebugFunc(_log, () => $"ExtraDocAttributes.{nameof(BeforeSaveClassification)} {operation} {doc.ItemUri}");
                    ExtractCurrentData();
                    _runInSaveAfter = SaveExtraAttributes(doc, operation);

                    //update webdav-name property.
                    hierarchyItem.WebDavName = GetTokenizedWebDavName(doc);
                    return hierarchyItem;
                }
                catch (Exception ex)
                {
                    Stuff.Error(ex.Message, ex, _uiStateInstance);
                    return default(T);
                }
            }
            return default(T);
        }


        /// <summary>
        /// called after the save is commited. Syncronous. Can not change the HierarchyItem
        /// </summary>
        public override void AfterSaveClassification<T>(T hierarchyItem, ItemOperation operation)
        {
            // Runs before the document check and for every item type, blocking until the stored
            // actions finish; exceptions from it are not caught here.
            AsyncHelpers.RunSync(() => this.RunAfterSaveDataAsync(hierarchyItem, operation, _runInSaveAfter));

            if (hierarchyItem is HierarchyDocument doc)
            {
                try
                {
                    Nornenia.Unify.Common.Extensions.DebugFunc(_log, () => $"ExtraAttributes.{nameof(AfterSaveClassification)} {operation} {doc.ItemUri}");
                    // Failures here are reported through Stuff.Error and do not propagate to the
                    // caller.
                    SaveAutoId(hierarchyItem);
                }
                catch (Exception ex)
                {
                    Stuff.Error("Error saving the AutoId values: " + ex.Message, ex, _uiStateInstance);
                }
            }
        }


    }
}
