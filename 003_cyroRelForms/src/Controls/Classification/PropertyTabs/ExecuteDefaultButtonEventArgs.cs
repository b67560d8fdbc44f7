/*
 * Event arguments that name a default button action by ID, with an optional item; handlers can
 * cancel it through the inherited Cancel flag. Instances come only from the factories, and
 * CreateSave supplies the "SAVE" ID that the Share tab's ExecuteCommand looks for.
 */
using Nornenia.Unify.Common;
using System.ComponentModel;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs
{
	public class ExecuteDefaultButtonEventArgs : CancelEventArgs
	{
		public string ID { get; }
		public HierarchyItem HierarchyItem { get; }

		private ExecuteDefaultButtonEventArgs(string id, HierarchyItem hierarchyItem)
		{
			ID = id;
			HierarchyItem = hierarchyItem;
		}

		public static ExecuteDefaultButtonEventArgs Create(string id, HierarchyItem hierarchyItem = null)
		{
			return new ExecuteDefaultButtonEventArgs(id, hierarchyItem);
		}

		public static ExecuteDefaultButtonEventArgs CreateSave(HierarchyItem hierarchyItem)
		{
			return ExecuteDefaultButtonEventArgs.Create("SAVE", hierarchyItem);
		}
	}
}
