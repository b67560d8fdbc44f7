/*
 * Property tab for document and folder property hosts that shows sharing details for an item.
 * Initialize only stores the services. GetViewControl builds a ShareViewModel for the item, runs
 * its async setup synchronously, binds it to a new PropertyTab view, and relays its IsDirty and
 * IsValid changes as this tab's own. IsValid, IsDirty, GetCustomCommands and ExecuteCommand all
 * read the svm from the latest GetViewControl call, so GetCustomCommands needs that call to have
 * run first. NonShared creation gives each import its own instance.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.Share;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.Share
{
	[ExportPropertyTab(99, false, "Share", "Share Property Tab.",
		  PropertyTabHost.DocumentProperties, PropertyTabHost.FolderProperties)]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ViewModel : BindableBase, IPropertyTab
	{
		#region Data
		private IHierarchyProvider _hierarchyProvider;
		private IUIStateService _uiStateService;
		private IEventAggregator _eventAggregator;
		private PropertyTabHost _currentHost;
		private readonly static ILogger _log = Log.ForContext<ViewModel>();
		#endregion

		#region Properties
		public string Header => cyroRel.Resources.Localization.Button_Share;

		public string Icon => @"pack://application:,,,/cyroRel.Resources;Component/Icons/Btn_teilen_turkis_16.png";

		/// <summary>
		/// Reports valid while no view exists. Writes are ignored because validity always comes
		/// from svm.
		/// </summary>
		public bool IsValid
		{
			get => svm == null || svm.IsValid;
			set { }
		}

		/// <summary>
		/// Dirty only once a ShareViewModel exists and reports changes. Writes are ignored.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				return svm != null && svm.IsDirty;
			}
			set
			{
			}
		}

		#endregion

		#region Implementation of IPropertyTab
		public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator, PropertyTabHost currentHost)
		{
			this._hierarchyProvider = provider;
			this._uiStateService = UIStateInstance;
			this._eventAggregator = EventAggregator;
			this._currentHost = currentHost;
		}

		internal ShareViewModel svm;
		public object GetViewControl(ElementFormat elementFormat, HierarchyElement parentHierarchyElement, HierarchyItem hierarchyItem, object obj = null)
		{
			// The host window is taken from obj and passed on to the ShareViewModel.
			Window window = obj.GetWindowFromGetViewControlObject();

			try
			{
				// Documents use the Document window type. Every other item, including null, uses
				// Element.
				cyroRel.Forms.ViewModel.WindowType window1Type = cyroRel.Forms.ViewModel.WindowType.Element;
				if (hierarchyItem is HierarchyDocument)
				{
					window1Type = cyroRel.Forms.ViewModel.WindowType.Document;
				}

				// Only items with a nornenia-item URI count as existing. Everything else is treated
				// as a new item being created.
				if (hierarchyItem != null && !string.IsNullOrEmpty(hierarchyItem.ItemUri) && (hierarchyItem.ItemUri.StartsWith("nornenia-item://")))
				{
					// With no parent supplied, it is derived from the item's URI. The code takes
					// the linked item URI, moves up one level when that URI has no Eid and more
					// than one level, and loads the element synchronously from the hierarchy
					// provider.
					if (parentHierarchyElement == null)
					{
						var parentUri = new ItemURI(hierarchyItem.ItemUri).GetLinkedItemUri();
						if (!parentUri.HasEid && parentUri.GetLevelCount() > 1)
						{
							parentUri = new ItemURI(parentUri.Parent.ToString());
						}

						parentHierarchyElement = AsyncHelpers.RunSync(() => _hierarchyProvider.Element_GetAsync((string)parentUri)).Result;
					}

					// This is the existing-item path: the view model gets the item's URI, and its
					// WebDavName is used as the initial name.
					svm = new ShareViewModel(new ItemURI(hierarchyItem.ItemUri), parentHierarchyElement, window1Type, window);

					AsyncHelpers.RunSync(() => svm.Initialize(hierarchyItem.WebDavName, parentHierarchyElement));
				}
				else
				{
					//Check if it's ElementAttributeDefaultName to prefill in SharedDetails

					string suggName = null;
					// For a new document, the file-name part of its URI is the suggested name. A
					// ClassificationDefaultElementViewModel passed as obj overrides it with the
					// name from its first element attribute, or with null when that attribute is
					// not an ElementAttributeDefaultName.
					if (hierarchyItem is HierarchyDocument)
					{
						suggName = Path.GetFileName(hierarchyItem.ItemUri);
					}

					var classificationDefaultElementViewModel = obj as ClassificationDefaultElementViewModel;
					if (classificationDefaultElementViewModel != null)
					{
						var elementAttributeDefaultName = classificationDefaultElementViewModel.ElementAttributes[0] as ElementAttributeDefaultName;
						suggName = elementAttributeDefaultName?.Name;
					}

					// A null URI sets up the share view model for an item that does not exist yet.
					svm = new ShareViewModel(null, parentHierarchyElement, window1Type, window);

					//Set Default name if ELementAttributeDefaultName is passed to PropertyTab
					AsyncHelpers.RunSync(() => svm.Initialize(suggName, parentHierarchyElement));
				}

				// The lambda captures this svm, so each later GetViewControl call adds a handler
				// to its new svm only.
				svm.PropertyChanged += (s, e) =>
				{
					if (e.IsProperty((ShareViewModel _) => _.IsDirty))
					{
						this.RaisePropertyChanged("IsDirty");
					}

					if (e.IsProperty((ShareViewModel _) => _.IsValid))
					{
						this.RaisePropertyChanged("IsValid");
					}
				};
				var ct = new PropertyTab();
				ct.swc.DataContext = svm;
				// Raised once here so the host picks up the new svm's state; the handler above
				// fires only on later changes.
				this.RaisePropertyChanged("IsDirty");
				this.RaisePropertyChanged("IsValid");
				return ct;
			}
			catch (Exception ex)
			{
				// Any failure, including in the synchronous parent lookup or initialization, is
				// logged and yields no control.
				_log.Error(ex, "Error in GetViewControl()");
				return null;
			}
		}

		public System.Collections.Generic.List<IPropertyTabCommand> GetCustomCommands()
		{
			var result = new System.Collections.Generic.List<IPropertyTabCommand>();

			if (svm.DeleteShareCustomCommand != null)
			{
				result.Add(svm.DeleteShareCustomCommand);
			}

			return result;
		}

		public bool ExecuteCommand(string ID, HierarchyItem hierarchyItem)
		{
			// Only a SAVE request with pending changes reaches svm.Save. Any other ID, or a clean
			// tab, reports success.
			if (ID == "SAVE" && IsDirty)
			{
				return svm.Save(hierarchyItem.ItemUri);
			}

			return true;
		}

		//Toggle further buttons
		public bool IsEnabled(HierarchyItem hierarchyItem)
		{
			return true;
		}

		//Don't show this tab for received shares!
		//However, shared folders will show it (because currently it's not a HierarchyDocument but an ItemURI  and therefore considered an element that may be shared).
		public bool IsVisible(HierarchyItem hierarchyItem)
		{
			// A null item, or one without a URI, keeps the tab visible. Only a URI that ItemURI
			// reports as a share hides it.
			if (hierarchyItem == null)
			{
				return true;
			}

			if (string.IsNullOrEmpty(hierarchyItem.ItemUri))
			{
				return true; //'Denkbar' ist noch nicht im Unify, zwischen ID, path und uri zu unterscheiden!!!
			}

			var itemURI = new ItemURI(hierarchyItem.ItemUri);
			if (itemURI.IsShare)
			{
				return false;
			}

			return true;
		}
		#endregion
	}
}
