/*
 * Native 72-byte structure seen from managed code only as a fixed-size block.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 72)]
[NativeCppClass]
internal struct DelayLoadInfo
{
	private long pointer;
}
