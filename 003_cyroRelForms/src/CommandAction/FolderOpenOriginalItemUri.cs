/*
 * Jumps from an entry in the favorites tree to the item URI it refers to, by publishing an open
 * request for the selected element's URI.
 */
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Forms.CommandAction.Condition;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.CommandAction
{
	[Export(typeof(ICommandAction))]
	[ExportMetadata("Name", "FolderOpenOriginalItemUriCommandAction")]
	[ExportMetadata("Description", "Opens the current active TreeNode's ItemUri (jump from favorite to original location).")]
	public class FolderOpenOriginalItemUri : BaseCommandWithArgument
	{
		public override void Execute(object argument)
		{
			// Execute checks CanExecute itself, so a call without a selected URI publishes
			// nothing.
			if (!CanExecute(argument))
			{
				return;
			}
			string selectedHierarchyElementStringItemUri = SelectedHierarchyElementStringItemUri(argument);
			EventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOneS(selectedHierarchyElementStringItemUri);
		}

		public override bool CanExecute(object argument)
		{
			return SelectedHierarchyElementStringItemUri(argument) != null;
		}

		public override bool ShouldBeVisible(object argument)
		{
			// Shown only for valid folder URIs while the favorites tree is the active one.
			return IsValidFolderItemUri(argument) && TreeIsFavorite.IsInFavoritesTree();
		}
	}
}
