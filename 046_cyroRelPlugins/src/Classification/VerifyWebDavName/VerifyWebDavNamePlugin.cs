/*
 * Provides a classification plugin that, when a document is opened for attribute editing or
 * created, asks the hierarchy provider whether its WebDavName is already taken. If it is, the user
 * is offered the provider's recommended name. Initialize must run first, because the check uses
 * the stored provider. Only documents with an empty Id are checked, so editing an existing
 * document does nothing. Elements and null items are ignored. The view, config and icon getters
 * all return null, and SaveClassification returns the item unchanged, so the plugin acts only
 * through the rename prompt.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.Classification.VerifyWebDavName
{   
    [Export(typeof(IClassification))]
    [ExportMetadata("Name", "VerifyWebDavNamePlugin")]
    [ExportMetadata("Description", "Plugin to verify for a unique WebDavName for new Documents")]
    public class VerifyWebDavNamePlugin : IClassification, INotifyPropertyChanged
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugin.VerifyWebDavName.VerifyWebDavNamePlugin");

        private IHierarchyProvider _provider;
        public event PropertyChangedEventHandler PropertyChanged;

        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, Prism.Events.IEventAggregator eventAggregator)
        {
            // Stored for VerifyWebDavName; before this call _provider is null.
            _provider = provider;
        }

        public object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return NoResultControl;
        }

        public object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // The edit path has no parent, so it passes a null parent URI.
            VerifyWebDavName(hierarchyItem as HierarchyDocument, null);

            return NoResultControl;
        }

        public object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // parentHierarchyElement is dereferenced here, so create calls need a non-null parent.
            VerifyWebDavName(hierarchyItem as HierarchyDocument, parentHierarchyElement.ItemUri);

            return NoResultControl;
        }

        private object NoResultControl => null;

        private void VerifyWebDavName(HierarchyDocument hierarchyDocument, string parentElementItemUri)
        {
            // Anything that is not a HierarchyDocument, including null, is ignored.
            if (hierarchyDocument == null)
            {
                return;
            }

            // An empty or null Id marks a document that has not been stored yet.
            bool isNewDocument = string.IsNullOrEmpty(hierarchyDocument.Id);
            string webDavName = hierarchyDocument.WebDavName;
            string itemUri = hierarchyDocument.ItemUri;

            string newName;
            if (isNewDocument)
            {
                // Runs the async validation synchronously, so the UI call waits for the provider's
                // answer.
                var result = AsyncHelpers.RunSync(() => _provider.Document_ValidateNameForCreateAsync(webDavName, parentElementItemUri));
                // Any non-OK result shows a failure message and leaves the name unchanged.
                if (result.OperationResult != HierarchyProviderOperationResult.OK)
                {
                    MessageBoxHelper.ShowFailure(Localization.VerifyWebDavNamePlugin_VerifyError);
                    return;
                }

                // No FoundItemUri means no item with that name exists, so the name is kept.
                if (string.IsNullOrEmpty(result.Result?.FoundItemUri))
                {
                    return;
                }

                newName = result.Result?.RecommendedName;
            }
            else
            {
                // Existing documents skip the check entirely.
                return;
            }


            // The localized text receives the current name as argument 0 and the recommended name
            // as argument 1.
            string message = string.Format(Localization.VerifyWebDavNamePlugin_DocumentAlreadyExists, webDavName, newName);
            if (MessageBoxHelper.QueryYesNo(message))
            {
                // Changes only the in-memory document; nothing is saved here.
                hierarchyDocument.WebDavName = newName;
            }
        }

        /// <summary>
        /// Fetched from CommonService on each access rather than cached.
        /// </summary>
        private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;

        public HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
        {
            return hierarchyItem;
        }

        public object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            return null;
        }

        [Obsolete("Not used anymore")]
        public string IconOverlayPathForFormat(ElementFormat elementFormat, string ItemUri)
        {
            return null;
        }

        [Obsolete("Not used anymore")]
        public string IconPathForFormat(ElementFormat elementFormat, string ItemUri)
        {
            return null;
        }
    }
}
