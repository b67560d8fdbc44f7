/*
 * Declares the parameterless handler type for Outlook's application Quit event, identified through
 * TypeIdentifier.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ApplicationEvents_11_QuitEventHandler")]
    public delegate void ApplicationEvents_11_QuitEventHandler();
}
