using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Prism.Events;
using cyroRel.API;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Plugins.WPF;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Prism.Mvvm;

namespace cyroRel.Plugins.CommandAction.FolderID
{
	/// <summary>
	/// Standard Command Action Plugin
	/// </summary>
	[Export(typeof(ICommandAction))]
	[ExportMetadata("Name", "FolderIDCommandAction")]
	[ExportMetadata("Description", "Plugin that copies the current Folder ItemURI into the clipboard.")]
	public class FolderIdCommandAction : BindableBase, ICommandAction
	{
		private IHierarchyProvider HierarchyProvider;
		private IUIStateService UIStateInstance;
		private IEventAggregator _eventAggregator;
		
		/// <summary>
		/// This method gets called at application start.
		/// </summary>
		/// <param name="provider">Hierarchy Provider</param>
		/// <param name="uiStateInstance">UI State Instance</param>
		/// <param name="EventAggregator"></param>
		public void Initialize(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator EventAggregator)
		{
			HierarchyProvider = provider;
			UIStateInstance = uiStateInstance;
			_eventAggregator = EventAggregator;
		}


		/// <summary>
		/// Return the command verb (since version 5.3)
		/// </summary>
		public string CommandVerb => "FolderID";

		/// <summary>
		/// Custom command option (since 5.3)
		/// Contains optional data delimited by question marks
		/// </summary>
		public string CommandOption { get; set; }

		/// <summary>
		/// custom command parameter
		/// Parametrizable command
		/// are called with CommandState and HierarchyItemName
		/// the resulting data is published into the CommandParam (since version 5.3)
		/// </summary>
		public object CommandParam { get; set; }

		/// <summary>
		/// This method Publish FolderID to clipboard.
		/// </summary>
		public void Execute()
		{
			// Execute gives up silently on an empty selection; the no-rights message appears only
			// when URIs exist but none is readable.
			if (!CanExecute()) return;
			// The single selected URI and the multi-selection are merged, and null or empty
			// entries are dropped, so either source alone is enough.
			var itemUris = new[] { UIStateInstance.SelectedHierarchyElementStringItemUri }
				.Concat(UIStateInstance.SelectedHierarchyElements?.Select(a => a?.ItemUri) ?? Enumerable.Empty<string>())
				.Where(a => !string.IsNullOrEmpty(a))
				.ToArray();
			// Each URI is checked for read rights separately, so only the readable ones reach the
			// clipboard.
			var accessibleItemUris = itemUris.Where(a => HierarchyProvider.Security_IsAllowed(a, FolderRights.ReadRights)).ToArray();
			if (accessibleItemUris.Length == 0)
			{
				MessageBoxHelper.ShowNoRight(MessageBoxHelper.NoOwner, FolderRights.ReadRights);
				return;
			}
			// One URI per line, in selection order; the single selected URI comes first.
			Clipboard.SetText(string.Join(Environment.NewLine, accessibleItemUris));
			MessageBoxHelper.ShowInfo(MessageBoxHelper.NoOwner, Localization.FolderID_Copied);
		}

		/// <summary>
		/// This method returns a flag which indicates whether the action can be executed or not.
		/// </summary>
		/// <returns>Flag wether te ICommandAction can be executed or not</returns>
		public bool CanExecute()
		{
			// True when there is either a selected URI string or at least one selected element;
			// false before Initialize has set the UI state.
			return UIStateInstance != null && (!string.IsNullOrEmpty(UIStateInstance.SelectedHierarchyElementStringItemUri) || UIStateInstance.SelectedHierarchyElements?.Any() == true);
		}

		/// <summary>
		/// Return flag if this command should be visible or not.
		/// </summary>
		public bool ShouldBeVisible()
		{
			return true;
		}

		/// <summary>
		/// This method returnes the executable Item's.
		/// </summary>
		/// <returns>Action Items</returns>
		public List<CommandActionItem> GetItems()
		{
			return null;
		}

		private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;
	}
}
