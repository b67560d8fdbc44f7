/*
 * Answers questions about the current UI selection for a command action: whether it is a usable
 * folder and which site type applies. Services are read through the command on every access, so
 * the helper can be built in the command's constructor, before Initialize supplies them.
 */
using System;
using cyroRel.Common.ItemOperations;
using Nornenia.Unify.Common;

namespace cyroRel.API.Plugins.CommandHelpers
{
	public class CommandHelper : ICommandHelper
	{
		/// <summary>
		/// Created on the first read of SelectedHierarchyElement and then kept, so the item URI
		/// captured at that moment is reused for the life of this helper.
		/// </summary>
		private LazyHierarchyElement _selectedHierarchyElement;

		private ICommandActionEnvironment Command { get; }
		private IHierarchyProvider HierarchyProvider { get => Command.HierarchyProvider; }
		private IUIStateService UIStateInstance { get => Command.UIStateInstance; }
		private Prism.Events.IEventAggregator EventAggregator { get => Command.EventAggregator; }

		public CommandHelper(ICommandActionEnvironment command)
		{
			Command = command ?? throw new ArgumentNullException(nameof(command));
		}

		public Boolean IsValidFolderItemUri()
		{
			return IsValidFolder().IsFolder;
		}

		public (bool IsFolder, HierarchyElement) IsValidFolder()
		{
			var selected = SelectedHierarchyElement?.Item;
			return (ItemValidationsUtils.IsValidFolderItemUri(selected), selected);
		}

		public Boolean IsValidStringFolderItemUri()
		{
			var stringItemUri = SelectedHierarchyElementStringItemUri;

			return stringItemUri != null
				&& !String.IsNullOrEmpty(stringItemUri)
				&& stringItemUri.StartsWith("nornenia-item://")
				&& !stringItemUri.StartsWith("nornenia-item://hierarchy=0@sf=");
		}

		/// <summary>
		/// Falls back to the UI state's site type when there is no selected element, no loaded
		/// item, or no site type on that item.
		/// </summary>
		public HierarchySiteType SelectedHierarchySiteType { get => SelectedHierarchyElement?.Item?.SiteType ?? UIStateInstance.SelectedHierarchySiteType; }

		public LazyHierarchyElement SelectedHierarchyElement
		{
			get
			{
				if (_selectedHierarchyElement is null)
				{
					_selectedHierarchyElement = new LazyHierarchyElement(HierarchyProvider, UIStateInstance.SelectedHierarchyElementStringItemUri, default(ItemStatuses?), () => UIStateInstance.SelectedHierarchyElement, () => UIStateInstance.SelectedElementFormat);
				}

				return _selectedHierarchyElement;
			}
		}

		public String SelectedHierarchyElementStringItemUri { get => UIStateInstance.SelectedHierarchyElementStringItemUri; }
    }
}
