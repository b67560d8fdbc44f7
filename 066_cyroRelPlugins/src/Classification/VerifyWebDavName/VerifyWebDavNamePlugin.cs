/*
 * Checks, when a document is about to be created, whether its WebDavName is already taken under
 * the parent element, and offers to rename it. Initialize must run first to supply the hierarchy
 * provider. The create and edit hooks funnel into VerifyWebDavName, which only acts on documents
 * whose Id is 0. No UI or configuration is returned.
 */
using System;
using System.ComponentModel;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Plugins.WPF;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using Prism.Events;
using cyroRel.Utils;

namespace cyroRel.Plugins.Classification.VerifyWebDavName
{
    using Localization = cyroRel.Plugins.WPF.Localization;
	[ExportClassification("VerifyWebDavNamePlugin", "Plugin to verify for a unique WebDavName for new Documents")]
	public class VerifyWebDavNamePlugin : IClassification, INotifyPropertyChanged
	{
		private IHierarchyProvider _provider;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Only the provider is kept; the UI state service and event aggregator are ignored.
		/// </summary>
		public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator eventAggregator)
		{
			_provider = provider;
		}

		public object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
		{
			return NoResultControl;
		}

		public object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
		{
			// Non-document items become null here and are skipped. No parent URI is passed for
			// edits.
			VerifyWebDavName(hierarchyItem as HierarchyDocument);

			return NoResultControl;
		}

		public object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
		{
			// The parent element must not be null, because its ItemUri is read unconditionally.
			VerifyWebDavName(hierarchyItem as HierarchyDocument, parentHierarchyElement.ItemUri);

			return NoResultControl;
		}
		
		/// <summary>
		/// Every hook returns this null, so the host shows no control for this plugin.
		/// </summary>
		private object NoResultControl => null;

		private void VerifyWebDavName(HierarchyDocument hierarchyDocument, string parentElementItemUri = null)
		{
			if (hierarchyDocument == null)
			{
				return;
			}

			// Id 0 marks a document that has not been saved yet; existing documents are left
			// untouched.
			var isNewDocument = hierarchyDocument.Id == 0;
			var oldName = hierarchyDocument.WebDavName;
			var oldItemUri = hierarchyDocument.ItemUri;

			if (isNewDocument)
			{
				// Blocks the calling thread until validation finishes, because the hook must
				// return synchronously.
				var validationResult = AsyncHelpers.RunSync(() => _provider.Document_ValidateNameForCreateAsync(oldName, parentElementItemUri));
				if (validationResult.IsFailure)
				{
					MessageBoxHelper.ShowFailure(Localization.VerifyWebDavNamePlugin_VerifyError);
					return;
				}

				// An empty FoundItemUri means no existing item has this name, so nothing is asked.
				if (string.IsNullOrEmpty(validationResult.Result?.FoundItemUri))
				{
					return;
				}

				var newDocumentName = validationResult.Result?.RecommendedName;
				var message         = string.Format(Localization.VerifyWebDavNamePlugin_DocumentAlreadyExists, oldName, newDocumentName);

				// On Yes, the document takes the provider's recommended name. On No, the original
				// name stays and the host continues with it.
				if (MessageBoxHelper.QueryYesNo(message))
				{
					hierarchyDocument.WebDavName = newDocumentName;
				}
			}

			return;
		}

		private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;

		/// <summary>
		/// Passes the item through unchanged; this plugin does nothing at save time.
		/// </summary>
		public HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
		{
			return hierarchyItem;
		}

		public object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
		{
			return null;
		}

		[System.Obsolete("Not used anymore")]
		public string IconOverlayPathForFormat(ElementFormat elementFormat, string ItemUri)
		{
			return null;
		}

		[System.Obsolete("Not used anymore")]
		public string IconPathForFormat(ElementFormat elementFormat, string ItemUri)
		{
			return null;
		}
	}
}
