/*
 * Wraps a Windows Forms data object from a drop or the clipboard and turns its contents into a
 * list of SelectedItem entries, while also acting as a COM IDataObject that builds some formats
 * itself. CreateDataObject is how instances are made. GetFiles tries several sources in a fixed
 * order: the cyroRel item format, cached temp files, a plain FileDrop list, then virtual files
 * described by a file-group descriptor, whose contents are copied into temp folders. On the COM
 * side, GetData builds file-group descriptors and an object descriptor from m_SelectedItems under
 * lockObject, and passes every other format to the wrapped object.
 */
using cyroRel.WPF.ProgressDialog;
using cyroRel.WPF.ProgressDialog.Enums;
using Nornenia.Unify.Common.DDE;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition.ReflectionModel;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.TempFileManagers;
using System.Runtime.InteropServices;
using System.IO.Packaging;
using System.Runtime.InteropServices.ComTypes;

namespace cyroRel.Plugins.Helpers
{
    /// <summary>
    /// Extends the shared DataObjectEx and implements the COM IDataObject again, so the explicit
    /// members at the end can route some calls to the base class.
    /// </summary>
    public class DataObjectEx : Nornenia.Unify.Common.DDE.DataObjectEx, IDataObject
    {
        /// <summary>
        /// The wrapped object; all reads and forwarded COM calls go through it, and the base class
        /// reaches it through iDataObject.
        /// </summary>
        private System.Windows.Forms.DataObject dataObject;
        protected override IDataObject iDataObject => dataObject;

        /// <summary>
        /// Frees the memory or COM object held by a medium returned from IDataObject.GetData.
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern void ReleaseStgMedium(ref STGMEDIUM pmedium);
        /// <summary>
        /// Private, so instances come only from CreateDataObject, which builds or reuses the
        /// wrapped object.
        /// </summary>
        private DataObjectEx(System.Windows.Forms.DataObject dataObject)
        {
            this.dataObject = dataObject;
            IsDropSource = false;
        }
        public bool IsDropSource { get; private set; }
        /// <summary>
        /// True as soon as selections are loaded or the cyroRel format is on the object; a failed
        /// clipboard read is logged and counts as false.
        /// </summary>
        private bool IsCyroRel
        {
            get
            {
                try
                {
                    if (m_SelectedItems != null)
                        return true;

                    return dataObject.GetDataPresent(CFSTR_cyroRelItemUri);
                }
                catch (Exception e)
                {
                    log.Exception(e, "IsCyroRel: unable to read clipboard.");
                    return false;
                }
            }
        }

        /// <summary>
        /// Loaded lazily from the cyroRel format bytes, and m_ExtraInfo is filled as a side effect;
        /// stays null if the format is absent.
        /// </summary>
        private SelectedItem[] SelectedItems
        {
            get
            {
                if (m_SelectedItems == null)
                {
                    if (dataObject.GetDataPresent(CFSTR_cyroRelItemUri))
                    {
                        var data = dataObject.GetData(CFSTR_cyroRelItemUri) as byte[];
                        m_SelectedItems = SelectedItem.Load(data, out m_ExtraInfo);
                    }
                }
                return m_SelectedItems;
            }
        }

        /// <summary>
        /// Only checks that the named format is present, with read errors logged and reported as
        /// false.
        /// </summary>
        public bool IsMsgFromOutlook
        {
            get
            {
                try
                {
                    return dataObject.GetDataPresent(CFSTR_OutlookRenPrivateMessages);
                }
                catch (Exception e)
                {
                    log.Exception(e, "IsMsgFromOutlook: unable to read clipboard.");
                    return false;
                }
            }
        }

        /// <summary>
        /// The reader callback returns null for any format whose data is not a MemoryStream.
        /// </summary>
        private List<FILEDESCRIPTOR> GetFileDescriptor()
        {
            return DdeUtils.GetFileDescriptorFromClipboard(name => dataObject.GetData(name) as MemoryStream);
        }

        /// <summary>
        /// Returns null only when no FileDrop list exists; paths that are not existing files, such
        /// as folders, are skipped, so an empty list can come back.
        /// </summary>
        private List<SelectedItem> ReadFileDrop(bool autoConvert)
        {
            var vs = (String[])dataObject.GetData(System.Windows.DataFormats.FileDrop, autoConvert);
            if (vs != null)
            {
                var result = new List<SelectedItem>();
                foreach (var v in vs)
                {
                    if (File.Exists(v))
                        result.Add(new SelectedItem(new FileInfo(v)));
                }
                return result;
            }
            return null;
        }
        /// <summary>
        /// Each source returns at once when it yields a list, so an earlier source that gives an
        /// empty list still stops the search.
        /// </summary>
        public List<SelectedItem> GetFiles()
        {
            if (IsCyroRel)
                return SelectedItems.ToList();

            // Temp files already produced for this object are returned as they are rather than
            // extracted again.
            if (tempFiles != null)
                return tempFiles;

            // First asks only for native FileDrop data (no conversion); the converted form is
            // tried last, and only when no descriptor exists.
            if (dataObject.GetDataPresent(System.Windows.DataFormats.FileDrop, false))
            {
                try
                {
                    var files = ReadFileDrop(false);
                    if (files != null)
                        return files;
                }
                catch (System.Runtime.InteropServices.COMException e)
                {
                    // A COM failure here is not fatal; the descriptor path below may still produce
                    // the files.
                    log.Warn("Unable to read FileDrop, continue with other formats!", e);
                }
            }

            // Virtual files: the descriptor lists names, and each file's bytes are fetched
            // separately by its index.
            var files_lst = GetFileDescriptor();
            if (files_lst != null)
            {
                var cnt = files_lst.Count;
                var result = new List<SelectedItem>();
                for (int i = 0; i < cnt; i++)
                {
                    var format = System.Windows.Forms.DataFormats.GetFormat("FileContents");
                    STGMEDIUM medium;
                    // lindex = i requests the content of the i-th descriptor entry; any of the
                    // four storage media is accepted, and the switch below handles whichever one
                    // the source returns.
                    var formatetc = new FORMATETC()
                    {
                        cfFormat = (Int16)format.Id,
                        dwAspect = DVASPECT.DVASPECT_CONTENT,
                        lindex = i,
                        tymed = TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM | TYMED.TYMED_ISTORAGE
                    };
                    ((IDataObject)dataObject).GetData(ref formatetc, out medium);

                    // Built from the descriptor entry; the cases below attach the local path,
                    // which points to a temp copy except for a file medium.
                    var item = new SelectedItem(files_lst[i]);
                    string tempPath = null;
                    switch (medium.tymed)
                    {
                        case TYMED.TYMED_HGLOBAL:
                            {
                                // A fresh GUID folder per file keeps same-named entries apart, so
                                // two descriptors both named a.txt end up in different folders.
                                string path1 = Path.Combine(GlobalTempFileManager.Instance.TempPath, Guid.NewGuid().ToString("N"));
                                Directory.CreateDirectory(path1);
                                tempPath = PathHelper.BuildPath(path1, item.FileName);
                                var ptr = medium.unionmember;
                                IStream stream = null;
                                // Passing false means the stream does not own the HGLOBAL, so the
                                // ReleaseStgMedium call below is what frees it.
                                NativeMethods.CreateStreamOnHGlobal(ptr, false, ref stream);
                                // sunbyts, the value returned by the save, is passed to SetPath
                                // along with the path.
                                var sunbyts = SaveStreamToFile(stream, tempPath);
                                Marshal.ReleaseComObject(stream);

                                AddTempFile(tempPath);
                                item.SetPath(tempPath, sunbyts);
                                break;
                            }
                        case TYMED.TYMED_ISTREAM:
                            {
                                string strFullname = Path.Combine(GlobalTempFileManager.Instance.TempPath, Guid.NewGuid().ToString("N"));
                                Directory.CreateDirectory(strFullname);
                                var tempPath2 = PathHelper.BuildPath(strFullname, item.FileName);

                                // The union member holds an IStream pointer here; the RCW is
                                // released after copying, and the medium itself is released below.
                                var item_stream = (IStream)Marshal.GetObjectForIUnknown(medium.unionmember);
                                var sunbyts = SaveStreamToFile(item_stream, tempPath2);
                                Marshal.ReleaseComObject(item_stream);

                                AddTempFile(tempPath2);
                                item.SetPath(tempPath2, sunbyts);
                                break;
                            }
                        case TYMED.TYMED_ISTORAGE:
                            {
                                string path1 = Path.Combine(GlobalTempFileManager.Instance.TempPath, Guid.NewGuid().ToString("N"));
                                Directory.CreateDirectory(path1);
                                tempPath = PathHelper.BuildPath(path1, item.FileName);
                                var RCLSID_Storage = typeof(NativeMethods.IStorage).GUID;
                                object storageObj;
                                // Creates a new compound file at the temp path, overwriting any
                                // existing one, and opens it for exclusive read-write access.
                                int hr = NativeMethods.StgCreateStorageEx(tempPath, NativeMethods.STGM.ReadWrite | NativeMethods.STGM.ShareExclusive | NativeMethods.STGM.Create, 0, 0, IntPtr.Zero, IntPtr.Zero, ref RCLSID_Storage, out storageObj);
                                // A negative HRESULT means the storage was not created; the
                                // exception ends the whole GetFiles call.
                                if (hr < 0)
                                    throw Marshal.GetExceptionForHR(hr);

                                var fs = (NativeMethods.IStorage)storageObj;
                                var sourceStorage = (NativeMethods.IStorage)Marshal.GetObjectForIUnknown(medium.unionmember);
                                // Copies every element of the source storage, because no
                                // exclusions are given.
                                sourceStorage.CopyTo(0, null, IntPtr.Zero, fs);
                                Marshal.ReleaseComObject(sourceStorage);
                                // Commit runs before the release so the copied data is written to
                                // the file.
                                fs.Commit(0);
                                Marshal.ReleaseComObject(fs);
                                AddTempFile(tempPath);
                                item.SetPath(tempPath);
                                break;
                            }
                        case TYMED.TYMED_FILE:
                            {
                                // The union member is a Unicode path string that the source
                                // provides; no temp copy is made.
                                var path1 = Marshal.PtrToStringUni(medium.unionmember);
                                item.SetPath(path1);
                                break;
                            }
                    }
                    // A file medium is kept, because its path is used in place.
                    if (medium.tymed != TYMED.TYMED_FILE)
                        ReleaseStgMedium(ref medium);
                    result.Add(item);
                }
                return result;
            }
            else if (dataObject.GetDataPresent(System.Windows.DataFormats.FileDrop, true))
            {
                // Reached only when no descriptor list was found; this time FileDrop may be
                // converted from other formats.
                var files = ReadFileDrop(true);
                if (files != null)
                    return files;
            }
            // No source matched, so an empty list is returned rather than null.
            return new List<SelectedItem>();
        }

        /// <summary>
        /// Returns the argument unchanged if it is already this type; otherwise it reuses a
        /// WinForms DataObject or wraps the WPF object in a new one.
        /// </summary>
        public new static DataObjectEx CreateDataObject(System.Windows.IDataObject dataObj)
        {
            DataObjectEx result = dataObj as DataObjectEx;
            if (result == null)
            {
                var dataObject = dataObj as System.Windows.Forms.DataObject;
                if (dataObject == null)
                {
                    dataObject = new System.Windows.Forms.DataObject(dataObj);
                }
                result = new DataObjectEx(dataObject);
            }
            return result;
        }

        /// <summary>
        /// The lock serialises calls that read m_SelectedItems while building descriptors.
        /// </summary>
        public override void GetData(ref FORMATETC formatetc, out STGMEDIUM medium)
        {
            
            lock(lockObject)
            { 
                // Formats are matched by their registered name, so the numeric id in the request
                // must be looked up first.
                var formatName = System.Windows.Forms.DataFormats.GetFormat(formatetc.cfFormat).Name;
                if (formatName == "FileGroupDescriptorW")
                {
                    // The W (wide) format passes true and the plain format below passes false;
                    // either way the bytes go into a new HGLOBAL that the medium hands to the
                    // caller.
                    byte[] fileDescriptorBytes = DdeUtils.GetFileDescriptor(m_SelectedItems, true).ToArray();
                    IntPtr hGlobal = Marshal.AllocHGlobal(fileDescriptorBytes.Length);
                    Marshal.Copy(fileDescriptorBytes, 0, hGlobal, fileDescriptorBytes.Length);
                    medium = new STGMEDIUM();
                    medium.tymed = TYMED.TYMED_HGLOBAL;
                    medium.unionmember = hGlobal;
                }
                else if (formatName == "FileGroupDescriptor")
                {
                    byte[] fileDescriptorBytes = DdeUtils.GetFileDescriptor(m_SelectedItems, false).ToArray();
                    IntPtr hGlobal = Marshal.AllocHGlobal(fileDescriptorBytes.Length);
                    Marshal.Copy(fileDescriptorBytes, 0, hGlobal, fileDescriptorBytes.Length);
                    medium = new STGMEDIUM();
                    medium.tymed = TYMED.TYMED_HGLOBAL;
                    medium.unionmember = hGlobal;
                }
                else if (formatName == "FileContents" && formatetc.lindex == -1)
                {
                    Marshal.ThrowExceptionForHR(unchecked((int)0x80040069));
                    medium = new STGMEDIUM();
                }
                else if (formatName == "Object Descriptor")
                {
                    // A fixed descriptor with an empty CLSID and zero string offsets, so no
                    // type-name or source strings follow the struct.
                    OBJECTDESCRIPTOR objectDescr = new OBJECTDESCRIPTOR();
                    objectDescr.cbSize = (uint)Marshal.SizeOf(objectDescr);
                    objectDescr.clsid = Guid.Empty;
                    objectDescr.dwDrawAspect = 0;
                    objectDescr.dwStatus = 2;
                    objectDescr.dwFullUserTypeName = 0;
                    objectDescr.dwSrcOfCopy = 0;
                    IntPtr hGlobal = Marshal.AllocHGlobal(Marshal.SizeOf(objectDescr));
                    Marshal.StructureToPtr(objectDescr, hGlobal, true);
                    medium = new STGMEDIUM();
                    medium.tymed = TYMED.TYMED_HGLOBAL;
                    medium.unionmember = hGlobal;
                }
                else
                {
                    // Every other format, including FileContents for a specific index, is answered
                    // by the wrapped object.
                    medium = new STGMEDIUM();
                    ((IDataObject)dataObject).GetData(ref formatetc, out medium);
                }
            }
        }

        public override IEnumFORMATETC EnumFormatEtc(DATADIR direction)
        {
            return iDataObject.EnumFormatEtc(direction);
        }

        /// <summary>
        /// Callers must use GetData; filling a caller-supplied medium is not supported.
        /// </summary>
        public override void GetDataHere(ref FORMATETC format, ref STGMEDIUM medium)
        {
            throw new NotSupportedException();
        }

        public override int QueryGetData(ref FORMATETC format)
        {
            return iDataObject.QueryGetData(ref format);
        }

        public override void SetData(ref FORMATETC formatIn, ref STGMEDIUM medium, bool release)
        {
            iDataObject.SetData(ref formatIn, ref medium, release);
        }

        /// <summary>
        /// The advise and canonical-format members go to the base class, not to the wrapped object.
        /// </summary>
        int IDataObject.GetCanonicalFormatEtc(ref FORMATETC formatIn, out FORMATETC formatOut)
        {
            return base.GetCanonicalFormatEtc(ref formatIn, out formatOut);
        }

        int IDataObject.DAdvise(ref FORMATETC pFormatetc, ADVF advf, IAdviseSink adviseSink, out int connection)
        {
            return base.DAdvise(ref pFormatetc, advf, adviseSink, out connection);
        }

        void IDataObject.DUnadvise(int connection)
        {
            base.DUnadvise(connection);
        }

        int IDataObject.EnumDAdvise(out IEnumSTATDATA enumAdvise)
        {
            return base.EnumDAdvise(out enumAdvise);
        }
    }
}
