using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using Infragistics.Controls.Charts;
using Infragistics.Controls.Charts.Primitives;

namespace Infragistics.AutomationPeers
{
	/// <summary>
	///  Exposes <see cref="DiagramToolboxCategoryItem" /> types to UI Automation.
	/// </summary>
	public class DiagramToolboxCategoryItemAutomationPeer : FrameworkElementAutomationPeer
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the DiagramToolboxCategoryItemAutomationPeer class.
		/// </summary>
		/// <param name="owner"><see cref="DiagramToolboxCategoryItem"/>DiagramToolboxCategoryItem to instantiate the automation peer for.</param>
		public DiagramToolboxCategoryItemAutomationPeer(DiagramToolboxCategoryItem owner)
			: base(owner as DiagramToolboxCategoryItem)
		{
		}

		#endregion // Constructor

		#region AutomationPeer overrides

		/// <summary>
		/// Returns a <see cref="T:System.Windows.Automation.Peers.AutomationControlType"/> value that indicates the <see cref="T:System.Windows.Automation.Peers.AutomationPeer"/>.
		/// </summary>
		/// <returns>
		/// The <see cref="T:System.Window.Automation.Peers.AutomationControlType"/> enumeration value that identifies the element that is associated with this <see cref="T:System.Windows.Automation.Peers.AutomationPeer"/>.
		/// </returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			// A category item contains other items, so it is reported as a Group.
			return AutomationControlType.Group;
		}

		/// <summary>
		/// Gets the name of the type, excluding the namespace but including any parent class names.
		/// </summary>
		/// <returns>The class name.</returns>
		protected override string GetClassNameCore()
		{
			// This name has to match the type name, because UI Automation clients use it to find
			// elements.
			return "DiagramToolboxCategoryItem";
		}

		protected override string GetNameCore()
		{
			// The owner is always a DiagramToolboxCategoryItem, because the constructor accepts
			// only that type.
			DiagramToolboxCategoryItem owner = Owner as DiagramToolboxCategoryItem;
			DiagramToolboxItem dataRecord = owner.DataContext as DiagramToolboxItem;

			// When bound to a toolbox item, the item's title is used as the accessible name;
			// otherwise the default name is kept.
			if (dataRecord != null)
				return dataRecord.Title;

			return base.GetNameCore();
		}
		#endregion // AutomationPeer overrides
	}
}
