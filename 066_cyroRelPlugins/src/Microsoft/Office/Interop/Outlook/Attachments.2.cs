/*
 * Declares a COM-imported attachments collection that can be enumerated, counted and added to.
 * FileParserBridgeWpf reads Count to record how many attachments a mail has; Add takes its
 * arguments as variants, so Type, Position and DisplayName may be omitted.
 */
namespace Microsoft.Office.Interop.Outlook {
	using System;
	using System.Collections;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	
	[DefaultMember("Item")]
	[Guid("0006303C-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[CompilerGenerated]
	[ComImport]
	public interface Attachments : IEnumerable
	{
		[DispId(80)]
		int Count
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(80)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(101)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Attachment Add([In][MarshalAs(UnmanagedType.Struct)] object Source, [In][MarshalAs(UnmanagedType.Struct)][Optional] object Type, [In][MarshalAs(UnmanagedType.Struct)][Optional] object Position, [In][MarshalAs(UnmanagedType.Struct)][Optional] object DisplayName);
	}
}
