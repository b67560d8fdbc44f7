// Stand-in for LogicNP EZNamespaceExtensions.Net: the Win32 entry points and structs 037's files (a fragment of this library) call.
using System;
using System.Runtime.InteropServices;

namespace Interop
{
    /// <summary>MSG as handed to the view's TranslateAccelerator.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeMsg
    {
        internal IntPtr hwnd;
        internal int message;
        internal IntPtr wParam;
        internal IntPtr lParam;
        internal uint time;
        internal POINTL pt;
    }

    internal static class NativeMethods
    {
        internal const int E_NOTIMPL = unchecked((int)0x80004001);

        internal static int LOWORD(IntPtr value) => unchecked((int)(long)value) & 0xFFFF;
        internal static int HIWORD(IntPtr value) => (unchecked((int)(long)value) >> 16) & 0xFFFF;

        /// <summary>Copies count bytes (memcpy); managed, so it works on every platform.</summary>
        internal static unsafe void CopyMemory(IntPtr destination, IntPtr source, int count) =>
            Buffer.MemoryCopy((void*)source, (void*)destination, count, count);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetFocus();

        [DllImport("user32.dll")]
        internal static extern int IsChild(IntPtr hWndParent, IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern bool GetMenuItemInfo(IntPtr hMenu, uint item, int byPosition, ref NativeProcessInfo info);
    }
}
