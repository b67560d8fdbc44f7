/*
 * Native resource handle type, 4 bytes, with no managed members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HRSRC__
{
	private int handle;
}
