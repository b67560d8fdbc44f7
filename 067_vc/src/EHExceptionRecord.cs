/*
 * Native 64-byte record with a nested 32-byte parameter block; both are opaque, and the size
 * attributes fix their layout.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 64)]
internal struct EHExceptionRecord
{
	[CLSCompliant(false)]
	[StructLayout(LayoutKind.Sequential, Size = 32)]
	[NativeCppClass]
	public struct EHParameters
	{
		private long data;
	}

	private long data;
}
