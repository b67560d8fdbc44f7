/*
 * Classification plugin that shows no controls and instead checks whether a new document's
 * WebDavName is already used under its parent element. GetCreateNewControl and
 * GetEditAttributesControl both run the check and return null. Documents that already have an Id
 * return before any query, so only a not-yet-stored document can be renamed. When the provider
 * reports a clash, the user is asked whether to accept the recommended name, and a yes rewrites
 * WebDavName on the passed document in place. Initialize must run first to supply the provider.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Plugins.WPF;
using cyroRel.Utils;
using log4net;
using log4net.Repository.Hierarchy;
using Nornenia.Unify.Common;
using Prism.Events;
using System;
using System.ComponentModel;

namespace cyroRel.Plugins.Classification.VerifyWebDavName
{
    [ExportClassification("VerifyWebDavNamePlugin", "Plugin to verify for a unique WebDavName for new Documents")]
    public class VerifyWebDavNamePlugin : IClassification, INotifyPropertyChanged
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugin.VerifyWebDavName.VerifyWebDavNamePlugin");

        private IHierarchyProvider _provider;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only the provider is kept, and the UI state service and event aggregator are not stored.
        /// </summary>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator eventAggregator)
        {
            this._provider = provider;
        }

        public object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return this.NoResultControl;
        }

        public object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            VerifyWebDavName(hierarchyItem as HierarchyDocument, null);
            // NOTE: hierarchyItem property WebDavName is changed!
            return this.NoResultControl;
        }

        public object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // parentHierarchyElement is dereferenced for its ItemUri, so it must be non-null on
            // this path.
            VerifyWebDavName(hierarchyItem as HierarchyDocument, parentHierarchyElement.ItemUri);
            // NOTE: hierarchyItem property WebDavName is changed!
            return this.NoResultControl;
        }

        private object NoResultControl
        {
            get { return null; }
        }

        private void VerifyWebDavName
        (
            HierarchyDocument hierarchyDocument,
            string parentElementItemUri
        )
        {
            if (hierarchyDocument == null)
                return;

            // A null or empty Id marks a document that has not been stored yet, and only that case
            // is validated.
            bool isCreateNew = string.IsNullOrEmpty(hierarchyDocument.Id);
            string webDavName = hierarchyDocument.WebDavName;
            string itemUri = hierarchyDocument.ItemUri;

            string recommendedWebDavName = null;
            string question = null;

            if (isCreateNew)  // case Create
            {
                // Blocks the calling thread until the asynchronous validation finishes, because
                // this method is synchronous.
                var result = AsyncHelpers.RunSync(async () => await _provider.Document_ValidateNameForCreateAsync(webDavName, parentElementItemUri));

                // Any non-success result shows an error and leaves the name unchanged.
                if (result.OperationResult != HierarchyProviderOperationResult.Success)
                {
                    MessageBoxHelper.ShowFailure(Localization.VerifyWebDavNamePlugin_VerifyError);
                    return;
                }
                // An empty FoundItemUri means no existing item uses the name, so there is nothing
                // to ask.
                if (string.IsNullOrEmpty(result.Result?.FoundItemUri))
                    return;  // doc with webDavName is unique

                recommendedWebDavName = result.Result?.RecommendedName;    // doc name is not unique
            }
            else
            {
                return;
            }
            // The current name is passed as the first format argument and the recommended name as
            // the second.
            question = string.Format(Localization.VerifyWebDavNamePlugin_DocumentAlreadyExists, webDavName, recommendedWebDavName);
            // Declining keeps the original name, and the caller receives no indication of either
            // choice.
            if(MessageBoxHelper.QueryYesNo(question))
            {
                hierarchyDocument.WebDavName = recommendedWebDavName;   // ** change webDavName to unique name **
                return;
            }
            return;
        }   // end VerifyWebDavName()

        /// <summary>
        /// The item is passed through unchanged, because any rename already happened when the
        /// control was requested.
        /// </summary>
        public HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
        {
            return hierarchyItem;
        }

        public object GetConfigWindow
        (
            ElementFormat elementFormat,
            ElementFormatPluginInfo pluginInfo
        )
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

        /// <summary>
        /// Looked up from CommonService on every access instead of being cached in a field.
        /// </summary>
        private IMessageBoxHelper MessageBoxHelper
        {
            get
            {
                return CommonService.MessageBoxHelper;
            }
        }

    }   // end VerifyWebDavNamePlugin

}   // end cyroRel.Plugins.Classification.VerifyWebDavName
