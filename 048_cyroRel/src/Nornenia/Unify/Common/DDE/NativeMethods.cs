namespace Nornenia.Unify.Common.DDE
{
    internal static class NativeMethods
    {
        /// <summary>The local time of a Win32 FILETIME (100-ns ticks since 1601-01-01 UTC); 0 gives DateTime.MinValue.</summary>
        internal static DateTime FileTimeToDateTime(System.Runtime.InteropServices.ComTypes.FILETIME fileTime)
        {
            long ticks = ((long)(uint)fileTime.dwHighDateTime << 32) | (uint)fileTime.dwLowDateTime;
            return ticks == 0 ? DateTime.MinValue : DateTime.FromFileTimeUtc(ticks).ToLocalTime();
        }

        // OLE storage interop that cyroRel.Forms (003) DataObjectEx uses to read dropped HGLOBAL/IStorage contents.
        [System.Runtime.InteropServices.DllImport("ole32.dll")]
        internal static extern int CreateStreamOnHGlobal(IntPtr hGlobal, bool fDeleteOnRelease, out System.Runtime.InteropServices.ComTypes.IStream ppstm);

        [System.Runtime.InteropServices.DllImport("ole32.dll")]
        internal static extern void ReleaseStgMedium(ref System.Runtime.InteropServices.ComTypes.STGMEDIUM pmedium);

        [System.Runtime.InteropServices.DllImport("ole32.dll")]
        internal static extern int StgCreateStorageEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName, STGM grfMode, uint stgfmt, uint grfAttrs, IntPtr pStgOptions, IntPtr pSecurityDescriptor, ref Guid riid, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] ref object ppObjectOpen);

        [Flags]
        internal enum STGM : uint
        {
            STGM_READWRITE = 0x00000002,
            STGM_SHARE_EXCLUSIVE = 0x00000010,
            STGM_CREATE = 0x00001000,
        }

        /// <summary>The OLE IStorage interface (vtable order of objidl.h).</summary>
        [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("0000000B-0000-0000-C000-000000000046"), System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IStorage
        {
            void CreateStream([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName, uint grfMode, uint reserved1, uint reserved2, out System.Runtime.InteropServices.ComTypes.IStream ppstm);
            void OpenStream([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName, IntPtr reserved1, uint grfMode, uint reserved2, out System.Runtime.InteropServices.ComTypes.IStream ppstm);
            void CreateStorage([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName, uint grfMode, uint reserved1, uint reserved2, out IStorage ppstg);
            void OpenStorage([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName, IStorage pstgPriority, uint grfMode, IntPtr snbExclude, uint reserved, out IStorage ppstg);
            void CopyTo(uint ciidExclude, Guid[] rgiidExclude, IntPtr snbExclude, IStorage pstgDest);
            void MoveElementTo([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName, IStorage pstgDest, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsNewName, uint grfFlags);
            void Commit(uint grfCommitFlags);
            void Revert();
            void EnumElements(uint reserved1, IntPtr reserved2, uint reserved3, out IntPtr ppenum);
            void DestroyElement([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName);
            void RenameElement([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsOldName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsNewName);
            void SetElementTimes([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName, System.Runtime.InteropServices.ComTypes.FILETIME pctime, System.Runtime.InteropServices.ComTypes.FILETIME patime, System.Runtime.InteropServices.ComTypes.FILETIME pmtime);
            void SetClass(ref Guid clsid);
            void SetStateBits(uint grfStateBits, uint grfMask);
            void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, uint grfStatFlag);
        }
    }
}
