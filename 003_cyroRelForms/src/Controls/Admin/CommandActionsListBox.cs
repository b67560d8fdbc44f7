/*
 * Specialises DragAndDropListBox for CustomActionVisual items and adds no behaviour.
 */
namespace cyroRel.Forms.Controls.Admin
{
	public class CommandActionsListBox : DragAndDropListBox<CustomActionVisual>
	{
		public CommandActionsListBox()
		{
		}
	}
}
