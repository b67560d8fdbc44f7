/*
 * Provides a shared base for drag-and-drop data objects. Derived classes supply the COM data
 * object and the format-specific GetData/SetData logic. This base tracks temporary files and a
 * temp directory, which Clean deletes on Dispose or finalization. It also copies between .NET
 * streams and COM IStreams, and parses a binary clipboard layout into OutlookData.
 * GetOfficeVersion reads the registry and caches its result in a static field, and ReadOutlookData
 * uses that value to decide how many trailing bytes to skip per item. IStreamWrapper exposes a
 * .NET Stream through the COM IStream interface and owns that stream.
 */
using cyroRel.Common.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace Nornenia.Unify.Common.DDE
{
    /// <summary>
    /// Derived classes must provide iDataObject and the five abstract data methods. The advise
    /// methods always throw, and GetCanonicalFormatEtc forwards to iDataObject.
    /// </summary>
    public abstract class DataObjectEx : IDisposable
    {
        protected SelectedItem[] m_SelectedItems;
        protected string m_ExtraInfo;
        /// <summary>
        /// Created lazily by AddTempFile and set back to null by Clean, so null means no temp files
        /// are registered.
        /// </summary>
        protected List<SelectedItem> tempFiles;
        /// <summary>
        /// When set, Clean deletes this whole directory tree recursively, including files that were
        /// never registered through AddTempFile.
        /// </summary>
        protected string tempDir;
        protected readonly object lockObject = new object();
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<DataObjectEx>();

        /// <summary>
        /// HRESULT raised as an exception by DAdvise, DUnadvise and EnumDAdvise.
        /// </summary>
        private const int OLE_E_ADVISENOTSUPPORTED = unchecked((int)0x80040003);

        protected DataObjectEx() { }

        /// <summary>
        /// Clipboard format names. HandledInternal compares against CFSTR_cyroRelItemUri exactly
        /// and case-sensitively.
        /// </summary>
        protected static string CFSTR_cyroRelItemUri = "cyroRelItemUri";
        protected static string CFSTR_OutlookRenPrivateMessages = "RenPrivateMessages";
        protected static string CFSTR_OutlookRenPrivateitem = "RenPrivateItem";

        // Interface members

        protected abstract ComTypes.IDataObject iDataObject { get; }

        public abstract ComTypes.IEnumFORMATETC EnumFormatEtc(ComTypes.DATADIR direction);
        public abstract void GetData(ref ComTypes.FORMATETC format, out ComTypes.STGMEDIUM medium);
        public abstract void GetDataHere(ref ComTypes.FORMATETC format, ref ComTypes.STGMEDIUM medium);
        public abstract int QueryGetData(ref ComTypes.FORMATETC format);
        public abstract void SetData(ref ComTypes.FORMATETC formatIn, ref ComTypes.STGMEDIUM medium, bool release);

        /// <summary>
        /// Derived classes may override this logger. GetOfficeVersion and ReadOutlookData still
        /// write their debug output to the static _log directly.
        /// </summary>
        protected virtual Serilog.ILogger log => _log;
        // Items --------------------------
        // AddTempFile() ------------------
        // Method that should be called for each tempFile that is created
        // so it can be easily cleaned up writes

        protected void AddTempFile(string fullPath)
        {
            // The list is created on first use, so a data object that never makes temp files keeps
            // tempFiles null.
            if (tempFiles == null)
                tempFiles = new List<SelectedItem>();
            tempFiles.Add(new SelectedItem(new FileInfo( fullPath)));
        }

        // Clean() ------------------------
        // Method that cleans up the file created during the drag/drop
        // operation

        private void Clean()
        {
            // Delete failures are swallowed so that cleanup never throws from Dispose or the
            // finalizer.
            if (!string.IsNullOrEmpty(tempDir))
            {
                try
                {
                    if (Directory.Exists(tempDir))
                        Directory.Delete(tempDir, true);
                }
                catch (Exception) { }
            }

            if (tempFiles != null)
            {
                foreach (var rec in tempFiles)
                {
                    // Each file gets its own try block, so one locked or missing file does not
                    // stop deletion of the rest.
                    try
                    {
                        if (rec.HasPath() && File.Exists(rec.Path))
                            File.Delete(rec.Path);
                    }
                    catch (Exception) { }
                }
                // Clearing the list makes a second Clean call skip the files. tempDir is not
                // cleared, but the Directory.Exists check makes a repeat call harmless.
                tempFiles = null;
            }
        }

        // Dispose() ----------------------
        // Called by the application when you're done with the methods
        // or directorys of this object.  This is not guaranteed of
        // happen, by the way.

        public void Dispose()
        {
            // Both Dispose and the finalizer route through Clean. SuppressFinalize then keeps the
            // finalizer from repeating the cleanup after an explicit Dispose.
            Clean();
            GC.SuppressFinalize(this);
        }

        // Destructor() -------------------
        // Called by the Garbage Collector (GC) when it catches this object.
        // It does not happen right away necessarily, even when running a
        // GC.Collect() because this object is stored in the Finalization
        // Queue where the GC collects, calls the Finalize method for
        // each object in the list, and then deletes all after all
        // Finalize methods have been called.

        ~DataObjectEx()
        {
            Clean();
        }

        /// <summary>
        /// Returns true as soon as one entry is an existing directory on disk. A null or empty
        /// array, or paths that do not exist, give false.
        /// </summary>
        protected bool ContainsFolder(string[] list)
        {
            if (list == null)
                return false;
            foreach(var f in list)
            {
                if (Directory.Exists(f))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true once any path names an existing file. Directories and missing paths do not
        /// count.
        /// </summary>
        protected bool ContainsFiles(string[] list)
        {
            if (list == null)
                return false;

            foreach (var f in list)
            {
                if (File.Exists(f))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Decides from the descriptor attribute flags alone, without touching the disk. Any
        /// descriptor lacking the Directory flag counts as a file.
        /// </summary>
        protected bool ContainsFiles(List<FILEDESCRIPTOR> list)
        {
            if (list == null)
                return false;

            foreach(var fd in list)
            {
                if (!fd.dwFileAttributes.HasFlag( FileAttributes.Directory))
                    return true;
            }

            return false;
        }

        protected bool ContainsFolder(List<FILEDESCRIPTOR> list)
        {
            if (list == null)
                return false;
            foreach (var fd in list)
            {
                if (fd.dwFileAttributes.HasFlag(FileAttributes.Directory))
                    return true;
            }
            return false;
        }

        struct en
        {
            public int i;
        }
        /// <summary>
        /// Shared by all instances. -1 means not yet detected, 0 means detection found nothing, and
        /// any positive value is a detected year-style version.
        /// </summary>
        private static int officeVersion = -1;
        [System.Runtime.Versioning.SupportedOSPlatform("windows7.0")]
        public int GetOfficeVersion()
        {
            // Both a detected version and a failed detection (0) are cached, so the registry is
            // read at most once per process unless an exception escapes before the field is set.
            if (officeVersion >= 0)
                return officeVersion;
            else if (CommonService.HasRegistryUtil)
            {
                // The 64-bit registry view is checked first. If it yields 0, the 32-bit view is
                // tried next before giving up.
                var regUtil = CommonService.RegistryUtil;

                // 1) try 64bit version (32 bit process or running on 32 bit Windows - first check will fail)
                using (var rkBase = regUtil.OpenBaseKey(cyroRel.Registry.RegistryHive.LocalMachine, cyroRel.Registry.RegistryView.Registry64))
                using (var rk = rkBase.OpenSubKey(@"SOFTWARE\Microsoft\Office", false))
                {
                    if (rk != null)
                    {
                        officeVersion = ReadOfficeVersionFromReg(rk);
                        if (officeVersion > 0)
                        {
                            if (_log.IsEnabled( Serilog.Events.LogEventLevel.Debug)) _log.Debug("Detected (64bit) Office version: {OfficeVersion} from {RegKey}", officeVersion, rk);
                            return officeVersion;
                        }
                    }
                }

                // 2) try 32 bit version 64 bit process or running on 32 bit Windows
                using (var rkBase = regUtil.OpenBaseKey(cyroRel.Registry.RegistryHive.LocalMachine, cyroRel.Registry.RegistryView.Registry32))
                using (var rk = rkBase.OpenSubKey(@"SOFTWARE\Microsoft\Office", false))
                {
                    if (rk != null)
                    {
                        officeVersion = ReadOfficeVersionFromReg(rk);

                        if (officeVersion > 0)
                        {
                            if (_log.IsEnabled( Serilog.Events.LogEventLevel.Debug)) _log.Debug("Detected (32bit) Office version: {OfficeVersion} from {RegKey}", officeVersion, rk);
                            return officeVersion;
                        }
                    }
                }
            }

            // Also reached when no registry utility is available, in which case 0 is cached
            // without any registry access.
            log.Warning("Unable to determine the office version (or not installed)!");
            officeVersion = 0;
            return officeVersion;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows7.0")]
        private int ReadOfficeVersionFromReg(cyroRel.Registry.IRegistryKey regKey)
        {
            // Treats a version as installed when that version's key has an Outlook subkey beneath
            // it.
            Func<string, bool> checkOfficeFolderVersion = (name) =>
            {
                using (var rk = regKey.OpenSubKey(name + @"\Outlook", false))
                {
                    if (log.IsEnabled( Serilog.Events.LogEventLevel.Debug)) log.Debug("Testing Office version: reg: {RegKey}\\{Name}\\Outlook -> {Arg} ", regKey, name, rk != null);
                    return rk != null;
                }
            };

            // Versions are tested newest first, so the first match wins. For example, if both 16.0
            // and 14.0 subkeys exist, the result is 2016. Numbers not listed here, such as 13.0,
            // are never detected.
            if (checkOfficeFolderVersion("16.0"))
                return 2016;
            if (checkOfficeFolderVersion("15.0"))
                return 2013;
            if (checkOfficeFolderVersion("14.0"))
                return 2010;
            if (checkOfficeFolderVersion("12.0"))
                return 2007;
            if (checkOfficeFolderVersion("11.0"))
                return 2003;

            return 0;
        }

        /// <summary>
        /// Fills data from the reader in a fixed order: a folder ID, a store ID, 12 skipped bytes,
        /// then an item count followed by that many item records. The ref officeVersion parameter
        /// is overwritten with GetOfficeVersion's result. Its incoming value only appears in the
        /// first debug log.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows7.0")]
        protected void ReadOutlookData(BinaryReader reader, OutlookData data, bool try24forO2016, ref int officeVersion, bool throwOnError = true)
        {
            // https://social.msdn.microsoft.com/Forums/sqlserver/en-US/8086c990-c9c7-4cf6-a4b0-01d8d5993ff0/contents-of-system-windows-idataobject-data-for-outlook-email-message-dragdrop-on-vista-64bit?forum=winformssetup
            // https://msdn.microsoft.com/en-us/library/ms694331
            if (_log.IsEnabled(Serilog.Events.LogEventLevel.Debug)) _log.Debug("ReadOutlookData(try24forO2016: {Try24forO2016}, officeVersion: {OfficeVersion})...",
                try24forO2016, officeVersion);

            int itemCount = 0;

            // Function ReadFolderIdHex
            // https://github.com/ForensicArtifacts/artifacts/blob/master/data/windows_mapi_temp_files.yaml
            // https://docs.microsoft.com/en-us/openspecs/exchange_server_protocols/ms-oxcdata/1acd1793-fb09-421b-92d5-a51527ecde68
            // https://docs.microsoft.com/en-us/openspecs/exchange_server_protocols/ms-oxcdata/89dd424f-1b5f-4e9d-bb1c-45a384322290
            // https://docs.microsoft.com/en-us/openspecs/exchange_server_protocols/-MS-OXCDATA-/%5bMS-OXCDATA%5d.pdf
            string GetReadFolderIdHex()
            {
                // Length-prefixed blob made of a 32-bit length followed by that many bytes,
                // returned as uppercase hex. ReadBytes returns fewer bytes if the stream ends
                // early, so a truncated blob yields a shorter string instead of an error.
                var folderIdLength = reader.ReadInt32();
                if (folderIdLength < 0)
                    throw new InvalidOperationException($"Invalid outlook clipboard data: Read invalid folderIdLength ({folderIdLength})!");
                return ByteArrayToString(reader.ReadBytes(folderIdLength));
            }

            // Function ReadStoreIdHex
            string GetReadStoreIdHex()
            {
                var storeIdLength = reader.ReadInt32();
                if (storeIdLength < 0)
                    throw new InvalidOperationException($"Invalid outlook clipboard data: Read invalid storeIdLength ({storeIdLength})!");
                return ByteArrayToString(reader.ReadBytes(storeIdLength));
            }

            try
            {
                // The folder ID must be read before the store ID because both come back to back in
                // the stream.
                data.FolderId = GetReadFolderIdHex();
                data.StoreId = GetReadStoreIdHex();
                // Three 4-byte fields between the store ID and the item count are skipped without
                // being interpreted.
                reader.ReadBytes(4);
                reader.ReadBytes(4);
                reader.ReadBytes(4);
                itemCount = reader.ReadInt32();
                // A negative count is rejected. A count of 0 gives an empty Items array and the
                // item loop does nothing.
                if (itemCount < 0)
                    throw new InvalidOperationException($"Invalid outlook clipboard data: Read invalid itemCount ({itemCount})!");
                data.Items = new OutlookItemData[itemCount];
            }
            catch (Exception ex)
            {
                // With throwOnError false, the failure is recorded only in data.Error and the
                // method returns. data.Items may still be null at that point.
                data.Error = ex;
                if (throwOnError)
                    throw;
                else
                    return;
            }

            // Detection runs only after the header parsed successfully. It determines the trailing
            // byte count per item below.
            officeVersion = GetOfficeVersion();
            // Parse info for each message
            for (var i = 0; i < itemCount; ++i)
            {
                // Decode one email
                var item = data.Items[i] = new OutlookItemData();
                // Each slot is assigned before parsing, so a failed item still appears in Items
                // carrying its Error. With throwOnError false, later slots stay null.
                try
                {
                    // Each item record starts with a 32-bit value that is read and discarded.
                    reader.ReadInt32();
                    item.MessageClass = ReadMessageClass();
                    item.Subject = ReadSubject();
                    item.EntryId = ReadEntryIdHex();
                    item.SearchKey = ReadSearchKeyHex();

                    // After the search key, 4 bytes are skipped, then a version-dependent trailer:
                    // 16 bytes for 2007, 20 for 2010, 24 for 2013, 24 or 32 for 2016 depending on
                    // try24forO2016, and 32 otherwise. Versions 2003 and 0 fall into that last
                    // case.
                    reader.ReadBytes(4);
                    switch (officeVersion)
                    {
                        case 2007:
                            reader.ReadBytes(16);
                            break;
                        case 2010:
                            reader.ReadBytes(20);
                            break;
                        case 2013:
                            reader.ReadBytes(24);
                            break;
                        case 2016:
                            // Lets the caller re-parse with the shorter 24-byte trailer when the
                            // 32-byte layout does not fit the data for version 2016.
                            if (try24forO2016)
                            {
                                reader.ReadBytes(24);
                            }
                            else
                            {
                                reader.ReadBytes(32);
                            }
                            break;
                        default:
                            reader.ReadBytes(32);
                            break;
                    }
                    _log.Debug("Read OutlookItemData[{I}] {NewItem}", i, item);
                }
                catch (Exception ex)
                {
                    item.Error = ex;
                    if (throwOnError)
                        throw;
                    else
                        return;
                }

                // Function ReadMessageClass
                string ReadMessageClass()
                {
                    // One length byte followed by that many ASCII bytes. A zero length is rejected
                    // because a message class must not be empty.
                    var bMessageClassLength = reader.ReadByte();
                    if (bMessageClassLength < 1)
                        throw new InvalidOperationException($"Invalid outlook clipboard data in Items[{i}]: Read invalid classLength ({bMessageClassLength})!");
                    return Encoding.ASCII.GetString(reader.ReadBytes(bMessageClassLength));
                }

                // Function ReadSubject
                string ReadSubject()
                {
                    // The length byte counts UTF-16 characters, so 5 means 10 bytes. A byte is
                    // never negative, so any length from 0 to 255 is accepted.
                    var bSubjectLength = reader.ReadByte();
                    if (bSubjectLength < 0)
                        throw new InvalidOperationException($"Invalid outlook clipboard data in Items[{i}]: Read invalid subjectLength ({bSubjectLength})!");
                    return Encoding.Unicode.GetString(reader.ReadBytes(bSubjectLength * 2));
                }

                // Function ReadEntryIdHex
                string ReadEntryIdHex()
                {
                    // The entry ID must be at least one byte long. The search key, by contrast,
                    // may be empty.
                    var entryIdLength = reader.ReadInt32();
                    if (entryIdLength < 1)
                        throw new InvalidOperationException($"Invalid outlook clipboard data in Items[{i}]: Read invalid entryIdLength ({entryIdLength})!");
                    return ByteArrayToString(reader.ReadBytes(entryIdLength));
                }

                string ReadSearchKeyHex()
                {
                    var searchKeyLength = reader.ReadInt32();
                    if (searchKeyLength < 0)
                        throw new InvalidOperationException($"Invalid outlook clipboard data in Items[{i}]: Read invalid searchKeyLength ({searchKeyLength})!");
                    return ByteArrayToString(reader.ReadBytes(searchKeyLength));
                }
            }

            if (_log.IsEnabled( Serilog.Events.LogEventLevel.Debug)) _log.Debug("ReadOutlookData(try24forO2016: {Try24forO2016}, officeVersion: {OfficeVersion}): {Data}",
                try24forO2016, officeVersion, data);
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits; for example, {0x0A, 0xFF} gives "0AFF" and
        /// an empty array gives an empty string.
        /// </summary>
        private static string ByteArrayToString(byte[] ba)
        {
            var hex = new StringBuilder(ba.Length * 2);
            foreach (var b in ba)
                hex.Append(b.ToString("X2"));
            return hex.ToString();
        }

        // CopyToHGlobal() ----------------
        // Helper method that copies a stream into unmanaged memory

        [Obsolete("Replaced by Nornenia.Unify.Common.DDE.DdeUtils.CopyToHGlobal()! Will be removed 2025!", true)]
        protected IntPtr CopyToHGlobal(MemoryStream strm, out int size)
        {
            // Copies the whole stream content regardless of its current Position. The caller owns
            // the returned HGlobal and must free it. The Obsolete error flag makes any call fail
            // to compile.
            var ba = strm.ToArray();
            size = ba.Length;

            var dest = Marshal.AllocHGlobal(size);
            Marshal.Copy(ba, 0, dest, size);

            return dest;
        }


        public static List<SelectedItem> CreateItemList(IEnumerable<string> filePaths)
        {
            // A null input gives an empty list. Each path is wrapped in a FileInfo whether or not
            // the file exists.
            var list = new List<SelectedItem>();
            if (filePaths != null)
            {
                foreach (var fp in filePaths)
                {
                    var files = new SelectedItem(new FileInfo(fp));
                    list.Add(files);
                }
            }
            return list;
        }
        public static List<SelectedItem> CreateItemList(string file)
        {
            var list1 = new List<SelectedItem>(1);
            var files = new SelectedItem(new FileInfo(file));
            list1.Add(files);
            return list1;
        }

        public static long CopyStream(Stream input, Stream output)
        {
            // The copy proceeds in 32 KiB chunks until Read returns 0. bytesRead starts at 1 only
            // so the loop body runs at least once. The return value is the total number of bytes
            // copied.
            var buffer = new byte[32768];
            int bytesRead = 1;
            long totalSize = 0;
            while (bytesRead > 0)
            {
                bytesRead = input.Read(buffer, 0, buffer.Length);
                output.Write(buffer, 0, bytesRead);
                totalSize += bytesRead;
            }
            return totalSize;
        }

        private static long CopyStream(System.Runtime.InteropServices.ComTypes.IStream input, Stream output)
        {
            var buffer = new byte[32768];
            int bytesRead = 1;
            // IStream.Read reports its byte count through unmanaged memory, so a 4-byte CoTaskMem
            // block is allocated. The finally block frees it even if Read or Write throws.
            var bytesReadIntPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int32)));
            long totalSize = 0;
            try
            {
                while (bytesRead > 0)
                {
                    input.Read(buffer, buffer.Length, bytesReadIntPtr);
                    // A reported count of 0 ends the loop once the final zero-length write has
                    // been issued.
                    bytesRead = Marshal.ReadInt32(bytesReadIntPtr);
                    output.Write(buffer, 0, bytesRead);
                    totalSize += bytesRead;
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(bytesReadIntPtr);
            }
            return totalSize;
        }
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'System.Runtime.InteropServices.ComTypes.IStream' is unsupported on: 'ios', 'maccatalyst', 'tvos'
        protected static long CopyStream(Stream input, ComTypes.IStream output)
        {
            var buffer = new byte[32768];
            int bytesRead = 1;
            long totalSize = 0;
            while (bytesRead > 0)
            {
                bytesRead = input.Read(buffer, 0, buffer.Length);
                // IntPtr.Zero tells the COM stream not to report its written count. The total
                // returned is the number of bytes read from input.
                output.Write(buffer, bytesRead, IntPtr.Zero);
                totalSize += bytesRead;
            }
            return totalSize;
        }
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'System.Runtime.InteropServices.ComTypes.IStream' is unsupported on: 'ios', 'maccatalyst', 'tvos'

        /// <summary>
        /// FileShare.None keeps other openers out of the target until the copy finishes. The return
        /// value is the number of bytes written.
        /// </summary>
        protected long SaveStreamToFile(System.IO.Stream source, string targetPath)
        {
            // FileMode.Create truncates an existing target, so none of its old trailing bytes
            // remain.
            using (var targetStream = new FileStream(targetPath, FileMode.Create, FileAccess.Write, FileShare.None))
                return CopyStream(source, targetStream);
        }

        /// <summary>
        /// Copies from the IStream's current position to its end. Without resetPosition the
        /// returned stream is positioned at its end, so a reader would see nothing until it
        /// rewinds.
        /// </summary>
        protected MemoryStream SaveStreamToMem(ComTypes.IStream source, bool resetPosition)
        {
            var ms = new MemoryStream();
            CopyStream(source, ms);
            if (resetPosition)
                ms.Position = 0;
            return ms;
        }

        protected long SaveStreamToFile(ComTypes.IStream source, string targetPath)
        {
            using (var targetStream = new FileStream(targetPath, FileMode.Create, FileAccess.Write, FileShare.None))
                return CopyStream(source, targetStream);
        }

        private bool HandledInternal(string format)
        {
            // These comparisons are ordinal and case-sensitive, so a format name differing only in
            // case returns false.
            if (string.Equals(format, "FileGroupDescriptorW") ||
                string.Equals(format, "FileGroupDescriptor") ||
                string.Equals(format, "FileContents") ||
                string.Equals(format, CFSTR_cyroRelItemUri))
                return true;
            return false;
        }

        #region IDataObject

        #region Delegated

        public int DAdvise(ref ComTypes.FORMATETC pFormatetc, ComTypes.ADVF advf, ComTypes.IAdviseSink adviseSink, out int connection)
        {
            // GetExceptionForHR can return null for some HRESULTs. The ?? fallback guarantees that
            // something is always thrown.
            throw Marshal.GetExceptionForHR(OLE_E_ADVISENOTSUPPORTED) ?? new Exception("No exception from DAdvise");
        }

        public void DUnadvise(int connection)
        {
            throw Marshal.GetExceptionForHR(OLE_E_ADVISENOTSUPPORTED) ?? new Exception("No exception from DUnadvise");
        }

        public int EnumDAdvise(out ComTypes.IEnumSTATDATA enumAdvise)
        {
            throw Marshal.GetExceptionForHR(OLE_E_ADVISENOTSUPPORTED) ?? new Exception("No exception from DUnadvise");
        }

        public int GetCanonicalFormatEtc(ref ComTypes.FORMATETC formatIn, out ComTypes.FORMATETC formatOut)
        {
            // Forwards to the derived class's COM object, so its result and any failure come from
            // there.
            return iDataObject.GetCanonicalFormatEtc(ref formatIn, out formatOut);
        }


        #endregion Delegated
        #endregion IDataObject
    }

    /// <summary>
    /// Wraps a .NET Stream for COM callers and takes ownership of it: Dispose disposes the wrapped
    /// stream. Clone, LockRegion, Revert and UnlockRegion throw.
    /// </summary>
    [ComVisible(true)]
    public class IStreamWrapper : IStream, IDisposable
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'IDataObject' is unsupported on: 'ios', 'maccatalyst', 'tvos'
    {
        #region Locals
        private const int STGTY_STREAM = 2;
        private const int STATFLAG_NONAME = 1;

        private Stream _strm;
        private string _name;
        #endregion //Locals

        #region Constructors

        public IStreamWrapper(Stream strm)
        {
            _strm = strm;
            // A nameless wrapper reports an empty name from Stat.
            _name = string.Empty;
        }
        public IStreamWrapper(Stream strm, string name)
        {
            _strm = strm;
            _name = name;
        }
        #endregion Constructors

        #region Dispose
        private void Dispose(bool disposing)
        {
            if (disposing)
                _strm.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Dispose

        #region IStream Members

        public void Clone(out IStream ppstm)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Commit(int grfCommitFlags)
        {
            _strm.Flush();
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            // The copy proceeds in chunks of at most 4096 bytes until cb bytes are copied or the
            // source ends. For example, cb = 10000 reads 4096, then 4096, then 1808. With cb = 0
            // nothing is read and 0 is reported.
            byte[] buf;
            int len;
            long totalrd = 0;
            if (cb != 0)
            {
                int sizetard;
                if (cb < 4096)
                    sizetard = (int)cb;
                else
                    sizetard = 4096;
                buf = new byte[sizetard];
                while ((len = _strm.Read(buf, 0, sizetard)) > 0)
                {
                    pstm.Write(buf, len, pcbWritten);
                    totalrd += len;
                    if (totalrd >= cb) break;
                    // The last chunk shrinks to the remaining byte count so that no more than cb
                    // bytes are read from the source.
                    if (cb - totalrd < 4096)
                        sizetard = (int)(cb - totalrd);
                }
            }
            // The same total is reported as both bytes read and bytes written, as 64-bit values.
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt64(pcbRead, totalrd);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt64(pcbWritten, totalrd);

        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            // Stream.Read may return fewer than cb bytes. A count of 0 signals the end of the
            // stream to COM readers such as the IStream CopyStream overload above.
            int len = _strm.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, len);
        }

        public void Revert()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // The direct cast relies on the COM seek origins 0, 1 and 2 matching SeekOrigin Begin,
            // Current and End.
            long pos = _strm.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, pos);
        }

        public void SetSize(long libNewSize)
        {
            _strm.SetLength(libNewSize);
        }

        /// <summary>
        /// Reports a stream type with no lock support and the wrapped stream's Length. The name is
        /// included only when the STATFLAG_NONAME bit is clear.
        /// </summary>
        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new STATSTG();
            pstatstg.type = STGTY_STREAM;
            pstatstg.grfLocksSupported = 0;
            pstatstg.cbSize = _strm.Length;
            if ((grfStatFlag & STATFLAG_NONAME) == 0)
                pstatstg.pwcsName = _name;
            else
                pstatstg.pwcsName = string.Empty;
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            // Stream.Write either writes all cb bytes or throws, so cb is reported as the written
            // count.
            _strm.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt32(pcbWritten, cb);
        }

        #endregion //IStream Members
    }
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'ComTypes.IStream' is unsupported on: 'ios', 'maccatalyst', 'tvos'

}
