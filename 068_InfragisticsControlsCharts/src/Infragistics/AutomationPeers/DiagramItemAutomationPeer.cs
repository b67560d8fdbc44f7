using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using Infragistics.Controls.Charts;

namespace Infragistics.AutomationPeers
{
	/// <summary>
	///  Exposes <see cref="DiagramItem" /> types to UI Automation.
	/// </summary>
	public abstract class DiagramItemAutomationPeer : FrameworkElementAutomationPeer
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the DiagramItemAutomationPeer class.
		/// </summary>
		/// <param name="owner"><see cref="DiagramItem"/>DiagramItem to instantiate the automation peer for.</param>
		public DiagramItemAutomationPeer(DiagramItem owner)
			: base(owner)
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
			// Diagram items match no standard control type, so they are reported as Custom.
			// Derived connection and node peers inherit this.
			return AutomationControlType.Custom;
		}

		/// <summary>
		/// Gets the name of the type, excluding the namespace but including any parent class names.
		/// </summary>
		/// <returns>The class name.</returns>
		protected override string GetClassNameCore()
		{
			// Derived peers replace this with their own type name and keep the Custom control
			// type.
			return "DiagramItem";
		}

		#endregion // AutomationPeer overrides
	}
}
