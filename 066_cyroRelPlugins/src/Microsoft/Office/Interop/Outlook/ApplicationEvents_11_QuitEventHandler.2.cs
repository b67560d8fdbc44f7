/*
 * Declares a parameterless delegate type for the application's quit event, hidden from COM.
 */
namespace Microsoft.Office.Interop.Outlook {
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	
	[ComVisible(false)]
	[TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ApplicationEvents_11_QuitEventHandler")]
	[CompilerGenerated]
	public delegate void ApplicationEvents_11_QuitEventHandler();
}
