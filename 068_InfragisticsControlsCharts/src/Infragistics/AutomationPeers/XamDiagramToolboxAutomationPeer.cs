using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using Infragistics.Controls.Charts;

namespace Infragistics.AutomationPeers
{
	/// <summary>
	///  Exposes <see cref="XamDiagramToolbox" /> types to UI Automation.
	/// </summary>
	public class XamDiagramToolboxAutomationPeer : FrameworkElementAutomationPeer
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the XamDiagramToolboxAutomationPeer class.
		/// </summary>
		/// <param name="owner"><see cref="XamDiagramToolbox"/>XamDiagramToolbox to instantiate the automation peer for.</param>
		public XamDiagramToolboxAutomationPeer(XamDiagramToolbox owner)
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
			// The toolbox matches no standard control type, so it is reported as Custom.
			return AutomationControlType.Custom;
		}

		/// <summary>
		/// Gets the name of the type, excluding the namespace but including any parent class names.
		/// </summary>
		/// <returns>The class name.</returns>
		protected override string GetClassNameCore()
		{
			// This has to match the type name so that UI Automation clients can find the toolbox.
			return "XamDiagramToolbox";
		}

		#endregion // AutomationPeer overrides
	}
}
