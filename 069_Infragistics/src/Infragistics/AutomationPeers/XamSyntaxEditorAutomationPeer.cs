using System.Windows.Automation.Peers;
using Infragistics.Controls.Editors;

namespace Infragistics.AutomationPeers
{
	/// <summary>
	/// XamSyntaxEditorAutomationPeer
	/// </summary>
	public class XamSyntaxEditorAutomationPeer : FrameworkElementAutomationPeer
	{
		/// <summary>
		/// Initializes a new instance of the XamSyntaxEditorAutomationPeer class.
		/// </summary>
		public XamSyntaxEditorAutomationPeer(XamSyntaxEditor owner)
            : base(owner)
		{
			
		}

		/// <summary>
		/// Gets the type of control for the XamSyntaxEditor.
		/// </summary>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			// Screen readers see the whole editor as one custom control rather than as a text or
			// edit control.
			return AutomationControlType.Custom;
		}

		/// <summary>
		/// Gets a string that describes the class name of the control.
		/// </summary>
		protected override string GetClassNameCore()
		{
			// Fixed class name reported to automation clients.
			return "XamSyntaxEditor";
		}
	}
}
