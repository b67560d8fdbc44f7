using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using Infragistics.Controls.Charts.Primitives;

namespace Infragistics.AutomationPeers
{
	/// <summary>
	///  Exposes <see cref="DiagramOptionsPane" /> types to UI Automation.
	/// </summary>
	public class DiagramOptionsPaneAutomationPeer : FrameworkElementAutomationPeer
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the DiagramOptionsPaneAutomationPeer class.
		/// </summary>
		/// <param name="owner"><see cref="DiagramOptionsPane"/>DiagramOptionsPane to instantiate the automation peer for.</param>
		public DiagramOptionsPaneAutomationPeer(DiagramOptionsPane owner)
			: base(owner as DiagramOptionsPane)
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
			// The options pane matches no standard control type, so it is reported as Custom.
			return AutomationControlType.Custom;
		}

		/// <summary>
		/// Gets the name of the type, excluding the namespace but including any parent class names.
		/// </summary>
		/// <returns>The class name.</returns>
		protected override string GetClassNameCore()
		{
			// This has to match the type name so that UI Automation clients can find the pane.
			return "DiagramOptionsPane";
		}

		#endregion // AutomationPeer overrides
	}
}
