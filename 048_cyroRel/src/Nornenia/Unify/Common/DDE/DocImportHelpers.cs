/*
 * Carries data between drag-and-drop or clipboard exchanges and the rest of the program.
 * OutlookData and OutlookItemData describe mail items and report their first problem as text.
 * SelectedItem describes one file or document and can be packed into a byte array, with an extra
 * string, and unpacked again. DdeUtils moves SelectedItem data into the shell's file group
 * descriptor layout: a 4-byte count followed by fixed-size descriptor records. It also reads that
 * layout back into FILEDESCRIPTOR values, with SafeHGlobal owning the unmanaged buffer used to
 * marshal each record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using Newtonsoft.Json;
using cyroRel.Utils;

namespace Nornenia.Unify.Common.DDE
{
    /// <summary>
    /// Mail store, folder and item identifiers, plus any exception hit while gathering them.
    /// </summary>
    public class OutlookData
    {
        public string StoreId { get; set; }
        public string FolderId { get; set; }
        public OutlookItemData[] Items { get; set; }
        public Exception Error { get; set; }

        /// <summary>
        /// Returns null when the data is usable, otherwise the first problem found, checked in this
        /// order: Error set, StoreId null, null entries in Items, then the first item whose own
        /// IsValid is non-null. For example, three Items with one null entry give "3 items where
        /// expected but only 2 where initialized". A null Items array counts as 0 expected and 0
        /// actual, so it passes. FolderId is never checked.
        /// </summary>
        public string IsValid => 
            Error != null
                ? $"Have errors: {Error}"
                : StoreId == null 
                    ? "StoreId is null" 
                    : (Items?.Length ?? 0) is var expected && (Items?.Count(item => item != null) ?? 0) is var actual && actual != expected
                        ? $"{expected} items where expected but only {actual} where initialized"
                        : Items?.Select((item, i) => new { i, Item = item, IsValid = item?.IsValid }).FirstOrDefault(a => a.IsValid != null) is var check && check != null
                            ? $"Items[{check.i}] is invalid: {check.IsValid}" 
                            : null;

        public override string ToString()
        {
            // Fields that are absent or valid become null entries here, so they are left out of
            // the joined text.
            var list = new List<string>
            { 
                Error == null ? null : $"ERROR: {Error.Message.FormatValue()}", 
                IsValid is string isValid ? $"INVALID: {isValid.FormatValue()}" : null, 
                StoreId == null ? null : $"StoreId={StoreId.FormatValue()}", 
                FolderId == null ? null : $"FolderId={FolderId.FormatValue()}", 
                Items == null ? null : $"{Items.Length} Items"
            };
            // One entry is appended per item, after the summary fields, keeping each item's index.
            Items?.ForEach((item, i) => list.Add($"Item[{i}]: {{ {item} }}"));
            // The join result may be null, which is turned into an empty string so ToString never
            // returns null.
            return list.JoinNotNullOrEmpty(", ") ?? string.Empty;
        }
    }

    [System.Diagnostics.DebuggerDisplay("{MessageClass}: {Subject}")]
    public class OutlookItemData
    {
        public string Subject { get; set; }
        public string EntryId { get; set; }
        public string SearchKey { get; set; }
        public string MessageClass { get; set; }
        public Exception Error { get; set; }

        /// <summary>
        /// Null means valid. Otherwise this reports the first failure in this order: Error set,
        /// MessageClass null or empty, then EntryId null. Subject and SearchKey are not checked.
        /// </summary>
        public string IsValid =>
            Error != null
                ? $"Have errors: {Error}"
                : string.IsNullOrEmpty(MessageClass) 
                    ? $"Unkonwn MessageClass {MessageClass.FormatValue()}" 
                    : EntryId == null 
                        ? "EntryId is null" 
                        : null; 
        
        /// <summary>
        /// Builds a comma-separated summary from only the non-null fields, with the same
        /// null-to-empty fallback as OutlookData.
        /// </summary>
        public override string ToString() => new string[]
        { 
            Error == null ? null : $"ERROR: {Error.Message.FormatValue()}", 
            IsValid is string isValid ? $"INVALID: {isValid.FormatValue()}" : null, 
            EntryId == null ? null : $"EntryId={EntryId.FormatValue()}", 
            MessageClass == null ? null : $"MessageClass={MessageClass.FormatValue()}", 
            Subject == null ? null : $"Subject={Subject.FormatValue()}",
            SearchKey == null ? null : $"SearchKey={SearchKey.FormatValue()}"
        }.JoinNotNullOrEmpty(", ") ?? string.Empty;
    }

    /// <summary>
    /// One selected file or stored document, as passed between drag-and-drop, clipboard and the
    /// byte form produced by Save.
    /// </summary>
    [Serializable]
    public class SelectedItem
    {
        #region static
        /// <summary>
        /// Restricts deserialization to SelectedItem and SelectedItem[]. Any other type name in the
        /// stream throws SerializationException instead of being resolved.
        /// </summary>
        private sealed class SelectedItemBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(SelectedItem).FullName)
                {
                    return typeof(SelectedItem);
                }
                if (typeName == typeof(SelectedItem[]).FullName)
                {
                    return typeof(SelectedItem[]);
                }
                throw new System.Runtime.Serialization.SerializationException($"Type '{typeName}' is not allowed.");
            }
        }

        /// <summary>
        /// Every Save and Load call goes through this method, so both always use the restricting
        /// binder.
        /// </summary>
        private static System.Runtime.Serialization.Formatters.Binary.BinaryFormatter CreateFormatter()
        {
            return new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new SelectedItemBinder() };
        }

        //http://stackoverflow.com/questions/1446547/how-to-convert-an-object-to-a-byte-array-in-c-sharp
        public static byte[] Save(SelectedItem[] items, string extraInfo = "")
        {
            // Layout: the formatter payload for the array, followed by extraInfo as a
            // length-prefixed UTF-8 string. Load reads the two parts back in the same order.
            using (var ms = new System.IO.MemoryStream())
            {
                CreateFormatter().Serialize(ms, items);
                // leaveOpen is true so that disposing the writer leaves the MemoryStream usable
                // for the ToArray call that follows.
                using (var writer = new System.IO.BinaryWriter(ms, System.Text.Encoding.UTF8, true))
                {
                    // A null extraInfo is written as an empty string, so Load always finds a
                    // string to read.
                    writer.Write(extraInfo ?? "");
                }
                return ms.ToArray();
            }
        }

        public static SelectedItem[] Load(byte[] data, out string extraInfo)
        {
            // Null or empty input gives a null array and an empty extraInfo, without touching the
            // formatter.
            if (data == null || data.Length == 0)
            {
                extraInfo = string.Empty;
                return null;
            }

            using(var ms = new System.IO.MemoryStream(data))
            {
                // If the payload is not a SelectedItem[], the result is null, but the trailing
                // string is still read.
                var result = CreateFormatter().Deserialize(ms) as SelectedItem[];
                using (var reader = new System.IO.BinaryReader(ms, System.Text.Encoding.UTF8, true))
                    extraInfo = reader.ReadString();
                return result;
            }
        }
        #endregion

        public SelectedItem()
        {
            FileName = string.Empty;
            FileSize = 0;
            Path = string.Empty;
            CreationDate = DateTime.MinValue;
            ModifiedDate = DateTime.MinValue;
            ItemUri = null;
            SpecificVersion = false;
        }

        /// <summary>
        /// Copies name, full path and timestamps from the file system. For a directory, FileSize
        /// stays at its default of 0.
        /// </summary>
        public SelectedItem(System.IO.FileInfo fi)
        {
            if (fi == null)
            {
                throw new ArgumentNullException("FileInfo fi", "The supplied 'FileInfo' must not be null!");
            }

            FileName = fi.Name;
            if (!(fi.Attributes.HasFlag(System.IO.FileAttributes.Directory)))
            {
                FileSize = fi.Length;
            }
            Path = fi.FullName;
            CreationDate = fi.CreationTime;
            ModifiedDate = fi.LastWriteTime;
            ItemUri = null;
            SpecificVersion = false;
        }

        public SelectedItem(HierarchyDocument document)
            : this(document, false)
        {
        }

        /// <summary>
        /// Documents have no local path, so Path is empty. ItemUri comes from the document's
        /// versioned URI, and specificVersion decides whether GetItemURI keeps that version.
        /// </summary>
        public SelectedItem(HierarchyDocument document, bool specificVersion)
        {
            if (document == null)
            {
                throw new ArgumentNullException("HierarchyDocument document", "The supplied document must not be null!");
            }

            FileName = document.WebDavName ?? String.Empty;
            FileSize = document.FileSize;
            Path = String.Empty;
            CreationDate = document.CreationDate;
            ModifiedDate = document.ModifiedDate;
            ItemUri = document.GetItemUriWithVersion()?.ShortUrl;
            SpecificVersion = specificVersion;
        }

        /// <summary>
        /// Built from a descriptor read off the clipboard. Its FILETIME fields are converted to
        /// DateTime through NativeMethods, and Path defaults to empty.
        /// </summary>
        public SelectedItem(FILEDESCRIPTOR fileDescriptor, string path = null)
        {
            FileName = fileDescriptor.cFileName;
            FileSize = fileDescriptor.GetSize();
            Path = path ?? String.Empty;
            CreationDate = NativeMethods.FileTimeToDateTime(fileDescriptor.ftCreationTime);
            ModifiedDate = NativeMethods.FileTimeToDateTime(fileDescriptor.ftLastWriteTime);

            ItemUri = null;
            SpecificVersion = false;
        }
        
        public string FileName { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public long FileSize { get; set; }
        public string ItemUri { get; set; }
        /// <summary>
        /// A public field, not a property. Unlike the properties it is not set by the default
        /// constructor body except explicitly.
        /// </summary>
        public bool SpecificVersion;
        public string Path { get; set; }

        public override string ToString()
        {
            return
                $"SelectedItem: FileName='{FileName.ToStringEx()}'" +
                $", CreationDate={CreationDate}, ModifiedDate={ModifiedDate}" +
                $", ItemUri='{ItemUri.ToStringEx()}', SpecificVersion={SpecificVersion}" +
                $", Path='{Path.ToStringEx()}'";
        }

        /// <summary>
        /// Parses ItemUri and returns null when it is null or empty. Unless SpecificVersion is set,
        /// EidVersion is cleared to 0 before returning.
        /// </summary>
        public Nornenia.Unify.CommonItemURI.ItemURI GetItemURI()
        {
            if (String.IsNullOrEmpty(ItemUri))
            {
                return null;
            }
            var result = new Nornenia.Unify.CommonItemURI.ItemURI(ItemUri);
            if (!SpecificVersion)
            {
                result.EidVersion = 0;
            }
            return result;
        }

        /// <summary>
        /// Same version handling as GetItemURI, but returns the short URL text.
        /// </summary>
        public string GetItemUriText()
        {
            if (String.IsNullOrEmpty(ItemUri))
            {
                return null;
            }
            var result = new Nornenia.Unify.CommonItemURI.ItemURI(ItemUri);
            if (!SpecificVersion)
            {
                result.EidVersion = 0;
            }
            return result.ShortUrl;
        }

        public void SetPath(string path, long? size = null)
        {
            // A missing or non-positive size makes this read the length from the file at path, so
            // the file must exist. For example, SetPath(p, 0) reads from disk, while SetPath(p,
            // 42) does not.
            if (size == null || size <= 0)
            {
                var fi = new System.IO.FileInfo(path);
                FileSize = fi.Length;
            }
            else
            {
                FileSize = size.Value;
            }
            Path = path;
        }

        public bool HasPath()
        {
            return !string.IsNullOrEmpty(Path);
        }

        public bool HasItemUri()
        {
            return !String.IsNullOrEmpty(ItemUri);
        }
    }

    public static class DdeUtils
    {
        /// <summary>
        /// Owns a block allocated with AllocHGlobal and frees it when disposed, unless Detach has
        /// handed it off.
        /// </summary>
        public class SafeHGlobal: SafeHandle
        {
            public SafeHGlobal(int size) : base(IntPtr.Zero, true)
            {
                handle = Marshal.AllocHGlobal(size);
                this.Size = size;
            }

            /// <summary>
            /// Transfers ownership to the caller. After this, IsInvalid is true and ReleaseHandle
            /// frees nothing.
            /// </summary>
            public IntPtr Detach()
            {
                var result = handle;
                handle = IntPtr.Zero;
                return result;
            }

            /// <summary>
            /// Allocated byte count, kept so readers can bound how many records fit.
            /// </summary>
            public int Size { get; private set; }

            public IntPtr Ptr => handle;

            public override bool IsInvalid => handle == IntPtr.Zero;

            override protected bool ReleaseHandle()
            {
                if (handle != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(handle);
                    handle = IntPtr.Zero;
                }
                return true;
            }
        }

        /// <summary>
        /// Copies the whole stream content, regardless of its Position, into a new unmanaged block
        /// of exactly that length. The caller disposes the result.
        /// </summary>
        public static SafeHGlobal CopyToHGlobal(System.IO.MemoryStream strm)
        {
            var contents = strm.ToArray();
            var length = contents.Length;
            var result = new SafeHGlobal(length);
            Marshal.Copy(contents, 0, result.Ptr, length);
            return result;
        }

        /// <summary>
        /// Reads the leading 32-bit count and caps it by how many whole records fit after it. For
        /// example, with Size 1000 and descriptorSize 300, available is (1000 - 4) / 300 = 3, so a
        /// header of 5 returns 3. A negative header, or a buffer under 4 bytes, returns 0.
        /// </summary>
        private static int GetDescriptorCount(SafeHGlobal hGlobal, int descriptorSize)
        {
            if (hGlobal.Size < 4 || descriptorSize <= 0)
            {
                return 0;
            }
            var fileCount = Marshal.ReadInt32(hGlobal.Ptr);
            var available = (hGlobal.Size - 4) / descriptorSize;
            return fileCount < 0 ? 0 : Math.Min(fileCount, available);
        }

        /// <summary>
        /// Dates that cannot be expressed as a FILETIME, such as DateTime.MinValue, give 0.
        /// </summary>
        private static long ToFileTimeOrZero(DateTime date)
        {
            try
            {
                return date.ToFileTime();
            }
            catch (ArgumentOutOfRangeException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Tries the wide format name first and falls back to the narrow one. Both branches produce
        /// FILEDESCRIPTOR values. Returns null when the callback gives null for both names, and an
        /// empty list when the count is 0.
        /// </summary>
        public static List<FILEDESCRIPTOR> GetFileDescriptorFromClipboard(Func<string, System.IO.MemoryStream> fetchClipboardStream)
        {
            var strm = fetchClipboardStream("FileGroupDescriptorW");
            if (strm != null)
            {
                var fileDescriptors = new List<FILEDESCRIPTOR>();
                using (var hGlobal = CopyToHGlobal(strm))
                {
                    IntPtr fgdPtr = hGlobal.Ptr;
                    var fileCount = GetDescriptorCount(hGlobal, Marshal.SizeOf<FILEDESCRIPTOR>());
                    // Skips the 4-byte count header so the pointer lands on the first record.
                    fgdPtr = fgdPtr + 4;
                    for (int i = 0; i < fileCount; i++)
                    {
                        var fileDescriptor = Marshal.PtrToStructure<FILEDESCRIPTOR>(fgdPtr);
                        fileDescriptors.Add(fileDescriptor);
                        // Records are contiguous, so each step advances by exactly one marshalled
                        // record size.
                        fgdPtr = fgdPtr + Marshal.SizeOf<FILEDESCRIPTOR>();
                    }
                }
                return fileDescriptors;
            }
            else
            {
                // Narrow records are read with their own layout and size, then copied field by
                // field into the wide struct, so callers handle a single type.
                strm = fetchClipboardStream("FileGroupDescriptor");

                if (strm != null)
                {
                    var fileDescriptors = new List<FILEDESCRIPTOR>();
                    using (var hGlobal = CopyToHGlobal(strm))
                    {
                        IntPtr fgdPtr = hGlobal.Ptr;
                        var fileCount = GetDescriptorCount(hGlobal, Marshal.SizeOf<FILEDESCRIPTORA>());
                        fgdPtr = fgdPtr + 4;
                        for (int i = 0; i < fileCount; i++)
                        {
                            var fileDescriptora = Marshal.PtrToStructure<FILEDESCRIPTORA>(fgdPtr);

                            FILEDESCRIPTOR fileDescriptor = new FILEDESCRIPTOR();

                            fileDescriptor.dwFlags = fileDescriptora.dwFlags;
                            fileDescriptor.clsid = fileDescriptora.clsid;
                            fileDescriptor.sizel = fileDescriptora.sizel;
                            fileDescriptor.pointl = fileDescriptora.pointl;
                            fileDescriptor.dwFileAttributes = fileDescriptora.dwFileAttributes;
                            fileDescriptor.ftCreationTime = fileDescriptora.ftCreationTime;
                            fileDescriptor.ftLastAccessTime = fileDescriptora.ftLastAccessTime;
                            fileDescriptor.ftLastWriteTime = fileDescriptora.ftLastWriteTime;
                            fileDescriptor.nFileSizeHigh = fileDescriptora.nFileSizeHigh;
                            fileDescriptor.nFileSizeLow = fileDescriptora.nFileSizeLow;
                            fileDescriptor.cFileName = fileDescriptora.cFileName;

                            fileDescriptors.Add(fileDescriptor);
                            fgdPtr = fgdPtr + Marshal.SizeOf<FILEDESCRIPTORA>();
                        }
                    }

                    return fileDescriptors;
                }
            }
            return null;
        }


        /// <summary>
        /// Builds a file group descriptor stream: a 4-byte count in machine byte order, then one
        /// marshalled record per item. The unicode flag selects the wide record type and adds
        /// FD_UNICODE. A null array throws at Length.
        /// </summary>
        public static System.IO.MemoryStream GetFileDescriptor(SelectedItem[] SelectedItems, bool unicode = true)
        {

            System.IO.MemoryStream result = new System.IO.MemoryStream();

            // The count is written first, because readers such as GetDescriptorCount expect it at
            // offset 0.
            result.Write(BitConverter.GetBytes(SelectedItems.Length), 0, 4);
            if (unicode)
            {
                // The same struct instance is reused for every item. Each field written below is
                // overwritten on every pass, so no data carries over between items.
                var fileDescriptorA = new FILEDESCRIPTOR();
                var descriptorLength = Marshal.SizeOf(fileDescriptorA);

                foreach (var item in SelectedItems)
                {
                    var creationDate = ToFileTimeOrZero(item.CreationDate);
                    var modifiedDate = ToFileTimeOrZero(item.ModifiedDate);

                    // Items with a local path report the on-disk length and set FD_FILESIZE. Items
                    // without one send their stored FileSize without that flag.
                    var size = item.HasPath() ? new System.IO.FileInfo(item.Path).Length : item.FileSize;
                    var flags = item.HasPath() ? FileDescriptorFlags.FD_FILESIZE : 0;

                    System.Diagnostics.Trace.WriteLine(
                        $"DataObjectEx: Path: {item.Path}, size: {item.FileSize}, sizeOnDisk: {(item.HasPath() ? new System.IO.FileInfo(item.Path).Length : -1)}");

                    fileDescriptorA.cFileName = item.FileName;
                    // A 64-bit FILETIME is split into its high and low 32-bit halves; the same
                    // split is applied to the size below. For example, a size of 5,000,000,000
                    // gives nFileSizeHigh 1 and nFileSizeLow 705,032,704.
                    fileDescriptorA.ftCreationTime.dwHighDateTime = (int)(creationDate >> 32);
                    fileDescriptorA.ftCreationTime.dwLowDateTime = (int)(creationDate & 0xffffffff);
                    fileDescriptorA.ftLastWriteTime.dwHighDateTime = (int)(modifiedDate >> 32);
                    fileDescriptorA.ftLastWriteTime.dwLowDateTime = (int)(modifiedDate & 0xffffffff);
                    fileDescriptorA.nFileSizeHigh = (uint)(size >> 32);
                    fileDescriptorA.nFileSizeLow = (uint)(size & 0xffffffff);
                    fileDescriptorA.dwFlags =
                        FileDescriptorFlags.FD_CREATETIME |
                        FileDescriptorFlags.FD_WRITESTIME | 
                        flags |
                        FileDescriptorFlags.FD_PROGRESSUI |
                        FileDescriptorFlags.FD_ATTRIBUTES | 
                        FileDescriptorFlags.FD_UNICODE;
                    fileDescriptorA.dwFileAttributes = (System.IO.FileAttributes)0x10000;

                    fileDescriptorA.clsid = Guid.Empty;

                    // Each record is marshalled into a temporary unmanaged block and copied back
                    // out as bytes. This makes the stream hold the exact native layout, and the
                    // block is freed after each item.
                    using (var hGlobal = new SafeHGlobal(descriptorLength))
                    {
                        Marshal.StructureToPtr(fileDescriptorA, hGlobal.Ptr, true);
                        var contents = new byte[descriptorLength];
                        Marshal.Copy(hGlobal.Ptr, contents, 0, descriptorLength);
                        result.Write(contents, 0, contents.Length);
                    }
                }
            }
            else
            {
                // Same steps as the wide branch, but with the narrow record layout and without
                // FD_UNICODE.
                var fileDescriptorA = new FILEDESCRIPTORA();
                var descriptorLength = Marshal.SizeOf(fileDescriptorA);

                foreach (var item in SelectedItems)
                {
                    var creationDate = ToFileTimeOrZero(item.CreationDate);
                    var modifiedDate = ToFileTimeOrZero(item.ModifiedDate);

                    var size = item.HasPath() ? new System.IO.FileInfo(item.Path).Length : item.FileSize;
                    var flags = item.HasPath() ? FileDescriptorFlags.FD_FILESIZE : 0;

                    System.Diagnostics.Trace.WriteLine(
                        $"DataObjectEx: Path: {item.Path}, size: {item.FileSize}, sizeOnDisk: {(item.HasPath() ? new System.IO.FileInfo(item.Path).Length : -1)}");

                    fileDescriptorA.cFileName = item.FileName;
                    fileDescriptorA.ftCreationTime.dwHighDateTime = (int)(creationDate >> 32);
                    fileDescriptorA.ftCreationTime.dwLowDateTime = (int)(creationDate & 0xffffffff);
                    fileDescriptorA.ftLastWriteTime.dwHighDateTime = (int)(modifiedDate >> 32);
                    fileDescriptorA.ftLastWriteTime.dwLowDateTime = (int)(modifiedDate & 0xffffffff);
                    fileDescriptorA.nFileSizeHigh = (uint)(size >> 32);
                    fileDescriptorA.nFileSizeLow = (uint)(size & 0xffffffff);
                    fileDescriptorA.dwFlags =
                        FileDescriptorFlags.FD_CREATETIME |
                        FileDescriptorFlags.FD_WRITESTIME | 
                        flags |
                        FileDescriptorFlags.FD_PROGRESSUI |
                        FileDescriptorFlags.FD_ATTRIBUTES;
                    fileDescriptorA.dwFileAttributes = (System.IO.FileAttributes)0x10000;

                    fileDescriptorA.clsid = Guid.Empty;

                    using (var hGlobal = new SafeHGlobal(descriptorLength))
                    {
                        Marshal.StructureToPtr(fileDescriptorA, hGlobal.Ptr, true);
                        var contents = new byte[descriptorLength];
                        Marshal.Copy(hGlobal.Ptr, contents, 0, descriptorLength);
                        result.Write(contents, 0, contents.Length);
                    }

                }
            }

            // Rewinds the stream so callers read it from the count header.
            result.Position = 0;
            return result;
        }
    }
}
