/*
 * Native interface of 8 bytes holding only its vtable pointer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct IPersistStream
{
	private long vtable;
}
