/*
 * A classification plugin that supplies edit, create and view controls for documents and hooks
 * into saving them. Each control getter first records the element format and item in the shared
 * Scope, then asks WPF for a control only when the item is a HierarchyDocument. Saving is a
 * two-step pair on the same instance: BeforeSaveClassification stores a list in _runInSaveAfter,
 * and AfterSaveClassification hands that list to RunAfterSaveDataAsync before saving AutoId
 * values, so the before step must run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    using Obsolete = ObsoleteAttribute;

#region CyroRel.Plugins.Classification.ExtraAttributes

    [Export(typeof(IClassification))]
    [ExportMetadata("Name", "ExtraDocumentAttributes")]
    [ExportMetadata("Description", "Plugin that shows unlimited number of user-editable attributes for Documents.")]
    public class DocViewModel : ViewModel
    {
        private static readonly ILogger _log = Log.ForContext<DocViewModel>();

        /// <summary>
        /// Scope is updated even for non-document items, which then get null, as they do when WPF
        /// is null.
        /// </summary>
        public override object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            Scope.CurrentElementFormat = elementFormat;
            Scope.CurrentHierarchyItem = hierarchyItem;

            return (hierarchyItem as HierarchyDocument) != null ? WPF?.CreateViewControl(elementFormat, (HierarchyDocument)hierarchyItem, ModelModes.ShowClassification | ModelModes.Edit  | ModelModes.ForDocument) : null;
        }



        /// <summary>
        /// Create mode; parentHierarchyElement plays no part in building the control.
        /// </summary>
        public override object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem )
        {
            Scope.CurrentElementFormat = elementFormat;
            Scope.CurrentHierarchyItem = hierarchyItem;

            return (hierarchyItem as HierarchyDocument) != null ? WPF?.CreateViewControl(elementFormat, (HierarchyDocument)hierarchyItem, ModelModes.ShowClassification | ModelModes.Create | ModelModes.ForDocument) : null;
        }

        /// <summary>
        /// ShowPanel replaces ShowClassification here, while Edit and ForDocument stay.
        /// </summary>
        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            Scope.CurrentElementFormat = elementFormat;
            Scope.CurrentHierarchyItem = hierarchyItem;

            return (hierarchyItem as HierarchyDocument) != null ? WPF?.CreateViewControl(elementFormat, (HierarchyDocument)hierarchyItem, ModelModes.ShowPanel | ModelModes.Edit | ModelModes.ForDocument) : null;
        }

        /// <summary>
        /// Written by BeforeSaveClassification and consumed by AfterSaveClassification. It is
        /// emptied at the start of every before-save, so a failed or non-document save leaves
        /// an empty list.
        /// </summary>
        private List<string> _runInSaveAfter = new List<string>();
        /// <summary>
        /// Returns the item on success; a non-document item or any exception yields default(T),
        /// which is null for reference types.
        /// </summary>
        public override async Task<T> BeforeSaveClassification<T>(T hierarchyItem, ItemOperation operation)
        {
            HierarchyDocument document = hierarchyItem as HierarchyDocument;
            // Reset first so a later after-save never reruns work queued by an earlier save.
            _runInSaveAfter = new List<string>();

            if (document != null)
            {
                try
                {
                    _log.Debug("ExtraDocAttributes.BeforeSaveClassification {Operation} {ItemUri}", operation, document.ItemUri);
                    // Current data is extracted before SaveExtraAttributesAsync runs.
                    ExtractCurrentData();

                    _runInSaveAfter = await SaveExtraAttributesAsync(document, operation);
                    // The WebDAV name is rebuilt only after the extra attributes are saved.
                    document.WebDavName = await GetTokenizedWebDavName(document);

                    return hierarchyItem;
                }
                catch (Exception ex)
                {
                    // The exception is reported through the UI state and not rethrown.
                    Stuff.Error(ex.Message, ex, Scope.UiStateInstance);
                    return default(T);
                }
            }

            return default(T);
        }

        public override async Task AfterSaveClassification<T>(T hierarchyItem, ItemOperation operation)
        {
            // Runs for any item type before the document check, with an empty list if the
            // before-save failed.
            await this.RunAfterSaveDataAsync(hierarchyItem, operation, _runInSaveAfter);
            HierarchyDocument document = hierarchyItem as HierarchyDocument;
            if (document != null)
            {
                try
                {
                    _log.Debug("ExtraAttributes.AfterSaveClassification {Operation} {ItemUri}", operation, document.ItemUri);
                    await SaveAutoId(hierarchyItem);
                }
                catch (Exception ex)
                {
                    // AutoId failures are reported but not rethrown, so the save still completes.
                    Stuff.Error("Error saving the AutoId values: " + ex.Message, ex, Scope.UiStateInstance);
                }
            }
        }
    }

#endregion
}
