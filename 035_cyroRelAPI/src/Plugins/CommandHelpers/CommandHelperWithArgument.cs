/*
 * Selection checks that take the command argument: when it contains the MultipleElements flag, the
 * multi-selection from the UI state is used, otherwise the single selected element. Unlike
 * CommandHelper nothing is cached, and each call builds its LazyHierarchyElement from the current
 * UI state.
 */
using System;
using System.Linq;
using Nornenia.Unify.Common;

namespace cyroRel.API.Plugins.CommandHelpers
{
	public class CommandHelperWithArgument : ICommandHelperWithArgument
	{
		private ICommandActionEnvironment Command { get; }
		private IHierarchyProvider HierarchyProvider { get => Command.HierarchyProvider; }
		private IUIStateService UIStateInstance { get => Command.UIStateInstance; }
		private Prism.Events.IEventAggregator EventAggregator { get => Command.EventAggregator; }

		public CommandHelperWithArgument(ICommandActionEnvironment command)
		{
			Command = command ?? throw new ArgumentNullException(nameof(command));
		}

		public (bool, HierarchyElement) IsValidFolder(Object argument)
		{
			var selected = SelectedHierarchyElement(argument)?.Item;
			return (IsValidFolderItemUri(selected), selected);
		}

		public Boolean IsValidFolderItemUri(Object argument)
		{
			return IsValidFolderItemUri(SelectedHierarchyElement(argument)?.Item);
		}

		public Boolean IsValidFolderItemUri(HierarchyElement selected)
		{
			// A folder is valid when it exists, its URI has the item prefix but not the
			// hierarchy=0 form, and its type is not ETDummy.
			return selected is not null
				&& selected.ItemUri?.StartsWithItemUri("nornenia-item://") == true
				&& selected.ItemUri.StartsWithItemUri("nornenia-item://hierarchy=0@sf=") == false
				&& selected.ElementType != ElementType.ETDummy;
		}

		public Boolean HasValidFolderItemUris(Object argument)
		{
			// True when at least one selected element passes the folder check; a null selection
			// gives false.
			return SelectedHierarchyElements(argument)?.Any(s => IsValidFolderItemUri(s?.Item)) ?? false;
		}

		public Boolean IsValidStringFolderItemUri(Object argument)
		{
			var stringItemUri = SelectedHierarchyElementStringItemUri(argument);

			return stringItemUri != null
				&& !String.IsNullOrEmpty(stringItemUri)
				&& stringItemUri.StartsWithItemUri("nornenia-item://")
				&& !stringItemUri.StartsWithItemUri("nornenia-item://hierarchy=0@sf=");
		}

		public HierarchySiteType SelectedHierarchySiteType(Object argument) { return SelectedHierarchyElement(argument)?.Item?.SiteType ?? UIStateInstance.SelectedHierarchySiteType; }

		public HierarchySiteType SelectedHierarchySiteTypes(Object argument)
		{
			var siteTypes = SelectedHierarchyElements(argument)?.Select(a => a?.Item?.SiteType ?? default(HierarchySiteType)).Distinct().ToArray();
			// Returns the shared site type only if all elements agree. Two elements of the same
			// type give that type, while mixed types or an empty selection give the default value.
			// Elements without a site type count as the default.
			return (siteTypes?.Length == 1) ? siteTypes[0] : default(HierarchySiteType);
		}

		public LazyHierarchyElement SelectedHierarchyElement(Object argument)
		{
			if (UseMultipleElements(argument))
			{
				var elements = UIStateInstance.SelectedHierarchyElements;
				// With several or no elements selected this returns null, so in multi-selection
				// mode single-element checks fail unless exactly one element is selected.
				return (elements?.Count() == 1) ? elements[0] : null;
			}

			return new LazyHierarchyElement(HierarchyProvider, (String)UIStateInstance?.SelectedHierarchyElementItemURI, UIStateInstance?.SelectedHierarchyElement, UIStateInstance?.SelectedElementFormat);

		}

		public LazyHierarchyElement[] SelectedHierarchyElements(Object argument)
		{
			if (UseMultipleElements(argument))
			{
				return UIStateInstance.SelectedHierarchyElements;
			}

			// Wraps the single selection in a one-element array so callers handle both modes
			// alike.
			return new LazyHierarchyElement[] { new LazyHierarchyElement(HierarchyProvider, (String)UIStateInstance?.SelectedHierarchyElementItemURI, UIStateInstance?.SelectedHierarchyElement, UIStateInstance?.SelectedElementFormat) };
		}

		public String SelectedHierarchyElementStringItemUri(Object argument)
		{
			if (UseMultipleElements(argument))
			{
				var elements = UIStateInstance.SelectedHierarchyElements;
				return (elements?.Count() == 1) ? elements[0].ItemUri : null;
			}

			return UIStateInstance.SelectedHierarchyElementStringItemUri;
		}

		public Boolean UseMultipleElements(Object argument)
		{
			// A null argument carries no flags and yields false.
			return argument.HasArgument(CommandArguments.MultipleElements);
		}
	}
}
