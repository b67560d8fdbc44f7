/*
 * Native interface of 8 bytes holding only its vtable pointer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct IDispatch
{
	private long vtable;
}
