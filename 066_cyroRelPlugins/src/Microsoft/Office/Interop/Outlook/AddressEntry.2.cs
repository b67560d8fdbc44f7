/*
 * Declares a COM-imported address entry: its user type, address, name and property accessor, plus
 * calls that return the Exchange user or distribution list behind it. Members have no bodies and
 * are bound by dispatch id; the runtime forwards each call to the COM object, passing strings as
 * BSTRs and objects as interfaces. MailItemUtilities switches on AddressEntryUserType to choose
 * which Get call applies.
 */
namespace Microsoft.Office.Interop.Outlook {
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	
	[Guid("0006304B-0000-0000-C000-000000000046")]
	[TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.AddressEntry")]
	[CompilerGenerated]
	[ComImport]
	public interface AddressEntry
	{
		[DispId(64242)]
		OlAddressEntryUserType AddressEntryUserType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(64242)]
			get;
		}

		[DispId(12291)]
		string Address
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(12291)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(12291)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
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

		[DispId(64253)]
		PropertyAccessor PropertyAccessor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(64253)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Called for Exchange user and remote user entries; callers treat a null result as a
		/// failed lookup.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(64241)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ExchangeUser GetExchangeUser();

		/// <summary>
		/// Called for distribution-list entries; the list's Members are then walked to expand it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(64239)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ExchangeDistributionList GetExchangeDistributionList();
	}
}
