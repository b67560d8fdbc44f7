/*
 * Native 16-byte exception pointer; Destroy passes its address to the module's destroy routine,
 * which releases the held exception.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[NativeCppClass]
	internal struct exception_ptr
	{
		private long data;

		[SpecialName]
		public unsafe static void Destroy(exception_ptr* pointer)
		{
			Module1.__ExceptionPtrDestroy((void*)pointer);
		}
	}
}
