/*
 * Declares a COM-imported folder exposing its entry id, name and path. FileParserBridgeWpf
 * compares the EntryID of a mail's parent folder with those of the session's default folders
 * returned as this type, so a match needs equal ID strings.
 */
namespace Microsoft.Office.Interop.Outlook {
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;

	[Guid("00063006-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[CompilerGenerated]
	[ComImport]
	public interface MAPIFolder
	{
		[DispId(61470)]
		string EntryID
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(61470)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(12289)]
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(12289)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(12289)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(64120)]
		string FolderPath
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(64120)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}
}
