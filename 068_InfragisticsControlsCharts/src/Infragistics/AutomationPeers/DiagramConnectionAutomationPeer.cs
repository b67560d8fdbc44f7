using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using Infragistics.Controls.Charts;

namespace Infragistics.AutomationPeers
{
	/// <summary>
	///  Exposes <see cref="DiagramConnection" /> types to UI Automation.
	/// </summary>
	public class DiagramConnectionAutomationPeer : DiagramItemAutomationPeer
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the DiagramConnectionAutomationPeer class.
		/// </summary>
		/// <param name="owner"><see cref="DiagramConnection"/>DiagramConnection to instantiate the automation peer for.</param>
		public DiagramConnectionAutomationPeer(DiagramConnection owner)
			: base(owner as DiagramItem)
		{
		}

		#endregion // Constructor

		#region AutomationPeer overrides

		/// <summary>
		/// Gets the name of the type, excluding the namespace but including any parent class names.
		/// </summary>
		/// <returns>The class name.</returns>
		protected override string GetClassNameCore()
		{
			// This overrides the base name "DiagramItem" so that UI Automation clients can tell
			// connections apart from other items.
			return "DiagramConnection";
		}

		#endregion // AutomationPeer overrides
	}
}
