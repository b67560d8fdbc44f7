/*
 * Fixed-size native structures seen from managed code only as blocks of bytes. Each one declares a
 * single field, and StructLayout Size makes the structure as large as the native one. For example,
 * OpaqueBlob118 has one 8-byte field and takes 118 bytes, so its other 110 bytes are not exposed
 * to managed code. The ones marked UnsafeValueType carry the runtime's unsafe-buffer marker. The A
 * and B pairs have identical layouts but remain distinct types.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Size 118 is larger than the long field, so the layout comes from the attribute and not from the
/// field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 118)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlob118
{
	private long data;
}

/// <summary>
/// Size 31 is odd, so the declared size is not a multiple of the 8-byte field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 31)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlob31
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 35)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlob35
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueBlob36
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 37)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueBlob37
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 39)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueBlob39
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlob40
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 42)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueBlob42
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 43)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlob43
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 44)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlob44
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 45)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueBlob45
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 47)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlob47
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 58)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueBlob58
{
	private long data;
}

/// <summary>
/// Holds an int field instead of a long, and its size, 20 bytes, is a multiple of 4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct OpaqueInt20A
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct OpaqueBlob28A
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct OpaqueBlob12A
{
	private int data;
}

/// <summary>
/// Same layout as OpaqueInt20A, declared as a separate type.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct OpaqueInt20B
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct OpaqueBlob28B
{
	private int data;
}

/// <summary>
/// Only this 36-byte struct drops UnsafeValueType; OpaqueBlob36 keeps it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
internal struct OpaqueBlob36B
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct OpaqueBlob12B
{
	private int data;
}
