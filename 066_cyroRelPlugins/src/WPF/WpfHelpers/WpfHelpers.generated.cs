/*
 * Provides WPF helpers: DataGrid lookups that force virtualized rows and cells into existence,
 * small binding converters, a data object wrapper for drag and drop and the clipboard, message box
 * tools, and Outlook mail helpers. The data object wrapper serves file group descriptors from its
 * selected items. It also turns dropped data into a list of items, trying its own item format
 * first, then file paths, then file descriptors whose contents are copied to temp files. The
 * Outlook helpers share one cached application instance and, after a COM failure, drop it and try
 * again once.
 */
#pragma warning disable 1591

namespace cyroRel.Plugins.WPF.WpfHelpers
{
	/// <summary>
	/// Static lookups for DataGrid containers. GetCell builds on GetRow and GetVisualChild, and
	/// each of them can scroll the grid as a side effect.
	/// </summary>
	public static class DataGridHelper
	{
		#region Methods
		/// <summary>
		/// Returns the cell container at the given row and column indexes, or null when no row
		/// container can be produced. It gets the row through GetRow, finds the
		/// DataGridCellsPresenter inside that row, then asks the presenter's generator for the
		/// container at the column index. When the presenter or the cell has not been created yet,
		/// the grid scrolls to that row and column and the lookup runs once more.
		/// </summary>
		public static System.Windows.Controls.DataGridCell GetCell(System.Windows.Controls.DataGrid dataGrid, int row, int column)
		{
			System.Windows.Controls.DataGridRow rowContainer = GetRow(dataGrid, row);
			if (rowContainer == null)
			{
				return null;
			}
			System.Windows.Controls.Primitives.DataGridCellsPresenter presenter = GetVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(rowContainer);
			if (presenter == null)
			{
				// Scrolling to the column as well as the row lets the cells presenter be created
				// before the second search. dataGrid.Columns[column] throws for a column index out
				// of range.
				dataGrid.ScrollIntoView(rowContainer, dataGrid.Columns[column]);
				presenter = GetVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(rowContainer);
			}
			// ContainerFromIndex returns null for a column whose cell has not been generated, so
			// the result is checked before it is returned.
			System.Windows.Controls.DataGridCell cell = (System.Windows.Controls.DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
			if (cell == null)
			{
				dataGrid.ScrollIntoView(rowContainer, dataGrid.Columns[column]);
				cell = (System.Windows.Controls.DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
			}
			return cell;
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// Returns the DataGridRow container for the item at index. When the row has no container
		/// yet (for example, it is scrolled out of view), the item is scrolled into view and the
		/// layout is updated before the second lookup, so the result can still be null.
		/// dataGrid.Items[index] throws for an index out of range.
		/// </summary>
		public static System.Windows.Controls.DataGridRow GetRow(System.Windows.Controls.DataGrid dataGrid, int index)
		{
			System.Windows.Controls.DataGridRow row = (System.Windows.Controls.DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
			if (row == null)
			{
				object item = dataGrid.Items[index];
				dataGrid.ScrollIntoView(item);
				// UpdateLayout runs layout at once so that the row container exists for the lookup
				// below. Without it, the retry could still find no container.
				dataGrid.UpdateLayout();
				row = (System.Windows.Controls.DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
			}
			return row;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Depth-first search that returns the first descendant of type T, or null when there is
		/// none. Each child is tested and then, if it does not match, searched before its next
		/// sibling is looked at. For example, with children A and C where A holds a T named B and C
		/// is itself a T, the result is B.
		/// </summary>
		public static T GetVisualChild<T>(System.Windows.Media.Visual parent) where T : System.Windows.Media.Visual
		{
			T child = default(T);
			int count = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
			for (int i = 0; i < count; i++)
			{
				System.Windows.Media.Visual visual = (System.Windows.Media.Visual)System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
				// The as cast yields null for any other type, so child doubles as the found flag
				// that stops the loop.
				child = visual as T;
				if (child == null)
				{
					child = GetVisualChild<T>(visual);
				}
				if (child != null)
				{
					break;
				}
			}
			return child;
		}
		#endregion
	}
	#region Components
	/// <summary>
	/// Maps a bool to a GridLength so a row height can be bound to a flag. True with a parameter
	/// gives that many pixels: a parameter of "40" gives 40 pixels through Convert.ToInt32. True
	/// without a parameter gives one star share, and false gives zero height. The value must be a
	/// bool, because the unboxing cast throws for null or any other type.
	/// </summary>
	[System.Windows.Data.ValueConversionAttribute(typeof(bool), typeof(System.Windows.GridLength))]
	public class BoolToGridRowHeightConverter : System.Windows.Data.IValueConverter
	{
		#region Methods
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if ((bool)value)
			{
				if (parameter != null)
				{
					return new System.Windows.GridLength(System.Convert.ToInt32(parameter), System.Windows.GridUnitType.Pixel);
				}
				return new System.Windows.GridLength(1d, System.Windows.GridUnitType.Star);
			}
			// GridLength(0d) uses pixel units, so the row collapses to nothing.
			return new System.Windows.GridLength(0d);
		}
		/// <summary>
		/// Binding back is not supported; null is returned for any input.
		/// </summary>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
		#endregion
	}
	#endregion
	#region Components
	public partial class DataObjectEx : Nornenia.Unify.Common.DDE.DataObjectEx, System.Runtime.InteropServices.ComTypes.IDataObject
	{
		#region Fields
		/// <summary>
		/// The wrapped WinForms data object. Reads, the format checks and the fallback in GetData
		/// all go to it, and the iDataObject property exposes it to the base class.
		/// </summary>
		private System.Windows.Forms.DataObject dataObject;
		#endregion

		#region Constructors
		/// <summary>
		/// Private, so instances come only from CreateDataObject. IsDropSource starts false and can
		/// be changed only through its private setter.
		/// </summary>
		private DataObjectEx(System.Windows.Forms.DataObject dataObject)
		{
			this.dataObject = dataObject;
			IsDropSource = false;
		}
		#endregion

		#region Properties
		public bool IsDropSource { get; private set; }
		protected override System.Runtime.InteropServices.ComTypes.IDataObject iDataObject
		{
			get { return dataObject; }
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// True when selected items are already loaded or the data carries the item URI format.
		/// Exceptions from reading the data are logged and reported as false, which sends GetFiles
		/// on to the other formats.
		/// </summary>
		private bool IsCyroRel
		{
			get
			{
				try
				{
					if (m_SelectedItems != null)
					{
						return true;
					}
					return dataObject.GetDataPresent(Nornenia.Unify.Common.DDE.DataObjectEx.CFSTR_cyroRelItemUri);
				}
				catch (System.Exception ex)
				{
					Nornenia.Unify.Common.Extensions.Exception(log, ex, "IsCyroRel: unable to read clipboard.");
				}
				return false;
			}
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Reports whether the data carries the Outlook private messages format. Read failures are
		/// logged and give false instead of an exception.
		/// </summary>
		public bool IsMsgFromOutlook
		{
			get
			{
				try
				{
					return dataObject.GetDataPresent(Nornenia.Unify.Common.DDE.DataObjectEx.CFSTR_OutlookRenPrivateMessages);
				}
				catch (System.Exception ex)
				{
					Nornenia.Unify.Common.Extensions.Exception(log, ex, "IsMsgFromOutlook: unable to read clipboard.");
					return false;
				}
			}
		}
		/// <summary>
		/// Loaded lazily. On first access with the item URI format present, the bytes are parsed by
		/// SelectedItem.Load, which also fills m_ExtraInfo. The result is cached in
		/// m_SelectedItems, so later reads skip the data object. Without the format, the property
		/// returns null.
		/// </summary>
		private Nornenia.Unify.Common.DDE.SelectedItem[] SelectedItems
		{
			get
			{
				if (m_SelectedItems == null && dataObject.GetDataPresent(Nornenia.Unify.Common.DDE.DataObjectEx.CFSTR_cyroRelItemUri))
				{
					byte[] data = dataObject.GetData(Nornenia.Unify.Common.DDE.DataObjectEx.CFSTR_cyroRelItemUri) as byte[];
					m_SelectedItems = Nornenia.Unify.Common.DDE.SelectedItem.Load(data, out m_ExtraInfo);
				}
				return m_SelectedItems;
			}
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// The descriptor parsing is left to DdeUtils. It gets a lookup that fetches a named format
		/// as a MemoryStream; the as cast gives null when the data is absent or of another type.
		/// </summary>
		private System.Collections.Generic.List<Nornenia.Unify.Common.DDE.FILEDESCRIPTOR> GetFileDescriptor()
		{
			return Nornenia.Unify.Common.DDE.DdeUtils.GetFileDescriptorFromClipboard(name => dataObject.GetData(name) as System.IO.MemoryStream);
		}
		/// <summary>
		/// Returns null when the FileDrop format yields no path array. Otherwise it returns the
		/// paths that exist as files, so directories and missing paths are dropped and the list may
		/// be empty.
		/// </summary>
		private System.Collections.Generic.List<Nornenia.Unify.Common.DDE.SelectedItem> ReadFileDrop(bool autoConvert)
		{
			string[] paths = (string[])dataObject.GetData(System.Windows.Forms.DataFormats.FileDrop, autoConvert);
			if (paths == null)
			{
				return null;
			}
			System.Collections.Generic.List<Nornenia.Unify.Common.DDE.SelectedItem> items = new System.Collections.Generic.List<Nornenia.Unify.Common.DDE.SelectedItem>();
			foreach (string path in paths)
			{
				if (System.IO.File.Exists(path))
				{
					items.Add(new Nornenia.Unify.Common.DDE.SelectedItem(new System.IO.FileInfo(path)));
				}
			}
			return items;
		}
		/// <summary>
		/// An existing DataObjectEx is returned as it is. Other input is wrapped: a WinForms
		/// DataObject is used directly, and any other WPF data object is first placed inside a new
		/// WinForms DataObject.
		/// </summary>
		public static DataObjectEx CreateDataObject(System.Windows.IDataObject dataObj)
		{
			DataObjectEx result = dataObj as DataObjectEx;
			if (result == null)
			{
				System.Windows.Forms.DataObject formsDataObject = dataObj as System.Windows.Forms.DataObject;
				if (formsDataObject == null)
				{
					formsDataObject = new System.Windows.Forms.DataObject(dataObj);
				}
				result = new DataObjectEx(formsDataObject);
			}
			return result;
		}
		/// <summary>
		/// COM GetData, run under lockObject. The two file group descriptor formats are built from
		/// m_SelectedItems. FileContents with an lindex of -1 is refused, and Object Descriptor is
		/// built here. Every other format is passed to the wrapped object. For the formats built
		/// here, the bytes go into memory from AllocHGlobal and are handed over in the STGMEDIUM,
		/// whose release pointer stays null, so by COM convention the receiver frees them.
		/// </summary>
		public override void GetData(ref System.Runtime.InteropServices.ComTypes.FORMATETC formatetc, out System.Runtime.InteropServices.ComTypes.STGMEDIUM medium)
		{
			lock (lockObject)
			{
				// The clipboard format id is turned into its registered name, and the branches
				// below compare that name.
				string formatName = System.Windows.Forms.DataFormats.GetFormat(formatetc.cfFormat).Name;
				if (formatName == "FileGroupDescriptorW")
				{
					// Both descriptor formats serialize the same selected items. They differ only
					// in the flag passed to GetFileDescriptor: true for the W variant and false
					// for the plain one.
					byte[] descriptor = Nornenia.Unify.Common.DDE.DdeUtils.GetFileDescriptor(m_SelectedItems, true).ToArray();
					// The block size equals the descriptor length, and the bytes are copied in
					// whole before the handle is placed in the medium.
					System.IntPtr handle = System.Runtime.InteropServices.Marshal.AllocHGlobal(descriptor.Length);
					System.Runtime.InteropServices.Marshal.Copy(descriptor, 0, handle, descriptor.Length);
					medium = default(System.Runtime.InteropServices.ComTypes.STGMEDIUM);
					medium.tymed = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL;
					medium.unionmember = handle;
					return;
				}
				if (formatName == "FileGroupDescriptor")
				{
					byte[] descriptor = Nornenia.Unify.Common.DDE.DdeUtils.GetFileDescriptor(m_SelectedItems, false).ToArray();
					System.IntPtr handle = System.Runtime.InteropServices.Marshal.AllocHGlobal(descriptor.Length);
					System.Runtime.InteropServices.Marshal.Copy(descriptor, 0, handle, descriptor.Length);
					medium = default(System.Runtime.InteropServices.ComTypes.STGMEDIUM);
					medium.tymed = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL;
					medium.unionmember = handle;
					return;
				}
				// An lindex of -1 in a FORMATETC asks for all items, but FileContents is served
				// per item index. This request is therefore refused by throwing the given HRESULT,
				// which COM interop reports to the caller as a failure.
				if (formatName == "FileContents" && formatetc.lindex == -1)
				{
					System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(unchecked((int)0x80040069));
				}
				if (formatName == "Object Descriptor")
				{
					Nornenia.Unify.Common.DDE.OBJECTDESCRIPTOR objectDescriptor = new Nornenia.Unify.Common.DDE.OBJECTDESCRIPTOR();
					// cbSize is taken from the marshaled size of the structure. The class id is
					// empty, the name offsets are zero, and dwStatus is set to 2.
					objectDescriptor.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(objectDescriptor);
					objectDescriptor.clsid = System.Guid.Empty;
					objectDescriptor.dwStatus = 2;
					objectDescriptor.dwDrawAspect = default(System.Runtime.InteropServices.ComTypes.DVASPECT);
					objectDescriptor.dwFullUserTypeName = 0;
					objectDescriptor.dwSrcOfCopy = 0;
					System.IntPtr handle = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(objectDescriptor));
					System.Runtime.InteropServices.Marshal.StructureToPtr(objectDescriptor, handle, true);
					medium = default(System.Runtime.InteropServices.ComTypes.STGMEDIUM);
					medium.tymed = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL;
					medium.unionmember = handle;
					return;
				}
				// Formats not handled above are answered by the wrapped object, which fills medium
				// itself.
				medium = default(System.Runtime.InteropServices.ComTypes.STGMEDIUM);
				((System.Runtime.InteropServices.ComTypes.IDataObject)dataObject).GetData(ref formatetc, out medium);
			}
		}
		/// <summary>
		/// Returns the dropped or copied items in this order of preference: the application's own
		/// item list, a non-null tempFiles list, FileDrop without conversion, file descriptors with
		/// their FileContents, FileDrop with conversion, and finally an empty list. None of these
		/// branches returns null.
		/// </summary>
		public System.Collections.Generic.List<Nornenia.Unify.Common.DDE.SelectedItem> GetFiles()
		{
			if (IsCyroRel)
			{
				return System.Linq.Enumerable.ToList(SelectedItems);
			}
			if (tempFiles != null)
			{
				return tempFiles;
			}
			// A COMException while reading FileDrop is logged and the method goes on to the
			// descriptor formats; a null result also falls through.
			if (dataObject.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop, false))
			{
				try
				{
					System.Collections.Generic.List<Nornenia.Unify.Common.DDE.SelectedItem> dropped = ReadFileDrop(false);
					if (dropped != null)
					{
						return dropped;
					}
				}
				catch (System.Runtime.InteropServices.COMException ex)
				{
					log.Warn("Unable to read FileDrop, continue with other formats!", ex);
				}
			}
			// With descriptors present, each index i asks the source for FileContents with lindex
			// i. The source is allowed to answer with any of four media.
			System.Collections.Generic.List<Nornenia.Unify.Common.DDE.FILEDESCRIPTOR> descriptors = GetFileDescriptor();
			if (descriptors != null)
			{
				System.Collections.Generic.List<Nornenia.Unify.Common.DDE.SelectedItem> items = new System.Collections.Generic.List<Nornenia.Unify.Common.DDE.SelectedItem>();
				for (int index = 0; index < descriptors.Count; index++)
				{
					System.Runtime.InteropServices.ComTypes.FORMATETC format = default(System.Runtime.InteropServices.ComTypes.FORMATETC);
					// cfFormat is a short, so the registered id of FileContents is narrowed to fit
					// it.
					format.cfFormat = (short)System.Windows.Forms.DataFormats.GetFormat("FileContents").Id;
					format.dwAspect = System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
					format.lindex = index;
					// TYMED is a flag set. The source picks one medium and reports it in
					// medium.tymed, which the switch below reads.
					format.tymed = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_FILE | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM | System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE;
					System.Runtime.InteropServices.ComTypes.STGMEDIUM medium;
					((System.Runtime.InteropServices.ComTypes.IDataObject)dataObject).GetData(ref format, out medium);
					// The item starts from the descriptor with no path; the branch for each medium
					// sets the path.
					Nornenia.Unify.Common.DDE.SelectedItem item = new Nornenia.Unify.Common.DDE.SelectedItem(descriptors[index], (string)null);
					try
					{
						switch (medium.tymed)
						{
							// The HGLOBAL, ISTREAM and ISTORAGE branches each write into a new
							// folder named by a GUID under the global temp path. This keeps two
							// items with the same file name from overwriting each other. Here the
							// HGLOBAL is wrapped in a stream with fDeleteOnRelease false, so the
							// memory stays owned by the medium and is freed in the finally block.
							// The size from SaveStreamToFile is recorded on the item.
							case System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL:
							{
								string folder = System.IO.Path.Combine(Nornenia.Unify.Common.TempFileManagers.GlobalTempFileManager.Instance.TempPath, System.Guid.NewGuid().ToString("N"));
								System.IO.Directory.CreateDirectory(folder);
								string filePath = Nornenia.Unify.Common.PathHelper.BuildPath(folder, item.FileName, 250);
								System.Runtime.InteropServices.ComTypes.IStream stream = null;
								Nornenia.Unify.Common.DDE.NativeMethods.CreateStreamOnHGlobal(medium.unionmember, false, out stream);
								long size = SaveStreamToFile(stream, filePath);
								AddTempFile(filePath);
								item.SetPath(filePath, size);
								break;
							}
							case System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTREAM:
							{
								string folder = System.IO.Path.Combine(Nornenia.Unify.Common.TempFileManagers.GlobalTempFileManager.Instance.TempPath, System.Guid.NewGuid().ToString("N"));
								System.IO.Directory.CreateDirectory(folder);
								string filePath = Nornenia.Unify.Common.PathHelper.BuildPath(folder, item.FileName, 250);
								// The IUnknown pointer in the medium is turned into a managed
								// IStream before it is saved like the HGLOBAL case.
								System.Runtime.InteropServices.ComTypes.IStream stream = (System.Runtime.InteropServices.ComTypes.IStream)System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(medium.unionmember);
								long size = SaveStreamToFile(stream, filePath);
								AddTempFile(filePath);
								item.SetPath(filePath, size);
								break;
							}
							// A compound file is created at filePath, and a negative HRESULT is
							// thrown as an exception. The source storage is copied into it,
							// committed and released. No size is recorded, because none is
							// measured.
							case System.Runtime.InteropServices.ComTypes.TYMED.TYMED_ISTORAGE:
							{
								string folder = System.IO.Path.Combine(Nornenia.Unify.Common.TempFileManagers.GlobalTempFileManager.Instance.TempPath, System.Guid.NewGuid().ToString("N"));
								System.IO.Directory.CreateDirectory(folder);
								string filePath = Nornenia.Unify.Common.PathHelper.BuildPath(folder, item.FileName, 250);
								System.Guid storageGuid = typeof(Nornenia.Unify.Common.DDE.NativeMethods.IStorage).GUID;
								object storageObject = null;
								int hr = Nornenia.Unify.Common.DDE.NativeMethods.StgCreateStorageEx(filePath,
									Nornenia.Unify.Common.DDE.NativeMethods.STGM.STGM_CREATE | Nornenia.Unify.Common.DDE.NativeMethods.STGM.STGM_SHARE_EXCLUSIVE | Nornenia.Unify.Common.DDE.NativeMethods.STGM.STGM_READWRITE,
									0u, 0u, System.IntPtr.Zero, System.IntPtr.Zero, ref storageGuid, ref storageObject);
								if (hr < 0)
								{
									throw System.Runtime.InteropServices.Marshal.GetExceptionForHR(hr);
								}
								Nornenia.Unify.Common.DDE.NativeMethods.IStorage storage = (Nornenia.Unify.Common.DDE.NativeMethods.IStorage)storageObject;
								Nornenia.Unify.Common.DDE.NativeMethods.IStorage source = (Nornenia.Unify.Common.DDE.NativeMethods.IStorage)System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(medium.unionmember);
								source.CopyTo(0, null, System.IntPtr.Zero, storage);
								storage.Commit(0);
								System.Runtime.InteropServices.Marshal.ReleaseComObject(storage);
								AddTempFile(filePath);
								item.SetPath(filePath, null);
								break;
							}
							// The medium carries a UTF-16 path, which is used where it is; no temp
							// copy is made and no size is set.
							case System.Runtime.InteropServices.ComTypes.TYMED.TYMED_FILE:
							{
								string filePath = System.Runtime.InteropServices.Marshal.PtrToStringUni(medium.unionmember);
								item.SetPath(filePath, null);
								break;
							}
						}
					}
					finally
					{
						// A file medium is kept, because its path is used in place.
						if (medium.tymed != System.Runtime.InteropServices.ComTypes.TYMED.TYMED_FILE)
						{
							// Every other medium is released after its copy. This also happens
							// when a branch throws, so the medium is freed before the exception
							// leaves GetFiles.
							Nornenia.Unify.Common.DDE.NativeMethods.ReleaseStgMedium(ref medium);
						}
					}
					// An item is added even when no branch matched its medium; it then keeps its
					// null path.
					items.Add(item);
				}
				return items;
			}
			// Last resort: FileDrop with autoConvert true lets the data object convert from other
			// formats. No try block wraps this read, so COM errors here reach the caller.
			if (dataObject.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop, true))
			{
				System.Collections.Generic.List<Nornenia.Unify.Common.DDE.SelectedItem> dropped = ReadFileDrop(true);
				if (dropped != null)
				{
					return dropped;
				}
			}
			return new System.Collections.Generic.List<Nornenia.Unify.Common.DDE.SelectedItem>();
		}
		/// <summary>
		/// Formats are listed by the wrapped object, so the formats built in GetData are not added
		/// here.
		/// </summary>
		public override System.Runtime.InteropServices.ComTypes.IEnumFORMATETC EnumFormatEtc(System.Runtime.InteropServices.ComTypes.DATADIR direction)
		{
			return iDataObject.EnumFormatEtc(direction);
		}
		/// <summary>
		/// Copying into a medium supplied by the caller is not supported and always throws.
		/// </summary>
		public override void GetDataHere(ref System.Runtime.InteropServices.ComTypes.FORMATETC format, ref System.Runtime.InteropServices.ComTypes.STGMEDIUM medium)
		{
			throw new System.NotSupportedException();
		}
		public override int QueryGetData(ref System.Runtime.InteropServices.ComTypes.FORMATETC format)
		{
			return iDataObject.QueryGetData(ref format);
		}
		public override void SetData(ref System.Runtime.InteropServices.ComTypes.FORMATETC formatIn, ref System.Runtime.InteropServices.ComTypes.STGMEDIUM medium, bool release)
		{
			iDataObject.SetData(ref formatIn, ref medium, release);
		}
		/// <summary>
		/// The advise members are implemented explicitly and passed to the base class, so COM
		/// callers reach the base implementations.
		/// </summary>
		int System.Runtime.InteropServices.ComTypes.IDataObject.DAdvise(ref System.Runtime.InteropServices.ComTypes.FORMATETC pFormatetc, System.Runtime.InteropServices.ComTypes.ADVF advf, System.Runtime.InteropServices.ComTypes.IAdviseSink adviseSink, out int connection)
		{
			return base.DAdvise(ref pFormatetc, advf, adviseSink, out connection);
		}
		void System.Runtime.InteropServices.ComTypes.IDataObject.DUnadvise(int connection)
		{
			base.DUnadvise(connection);
		}
		int System.Runtime.InteropServices.ComTypes.IDataObject.EnumDAdvise(out System.Runtime.InteropServices.ComTypes.IEnumSTATDATA enumAdvise)
		{
			return base.EnumDAdvise(out enumAdvise);
		}
		int System.Runtime.InteropServices.ComTypes.IDataObject.GetCanonicalFormatEtc(ref System.Runtime.InteropServices.ComTypes.FORMATETC formatIn, out System.Runtime.InteropServices.ComTypes.FORMATETC formatOut)
		{
			return base.GetCanonicalFormatEtc(ref formatIn, out formatOut);
		}
		#endregion
	}
	#endregion

	#region Components
	/// <summary>
	/// Breaks into the debugger on every conversion in either direction and passes the value back
	/// unchanged. It can be put in a binding to look at the values that flow through it.
	/// </summary>
	public class DebugConverter : System.Windows.Data.IValueConverter
	{
		#region Methods
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			System.Diagnostics.Debugger.Break();
			return value;
		}
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			System.Diagnostics.Debugger.Break();
			return value;
		}
		#endregion
	}
	#endregion
	
	#region Components
	/// <summary>
	/// Wraps another message tool and routes each call through DispatcherHelper.InvokeUi instead of
	/// calling the inner tool directly. The methods that return a MessageBoxResult use the generic
	/// overload to hand the inner result back. Window reads and writes the inner tool's window.
	/// </summary>
	public class ShowUI : IMessageBoxTool
	{
		#region Properties
		public IMessageBoxTool Show { get; }
		#endregion

		#region Properties
		public System.Windows.Window Window
		{
			get { return this.Show.Window; }
			set { this.Show.Window = value; }
		}
		#endregion

		#region Constructors
		public ShowUI(IMessageBoxTool show)
		{
			// The null check makes construction fail at once, so the calls below never run on a
			// null inner tool.
			this.Show = show ?? throw new System.ArgumentNullException(nameof(show));
		}
		#endregion
		
		#region Methods
		public void Error(string message, string caption)
		{
			cyroRel.Utils.DispatcherHelper.InvokeUi(new System.Action(() => this.Show.Error(message, caption)));
		}
		public void Info(string message, string caption)
		{
			cyroRel.Utils.DispatcherHelper.InvokeUi(new System.Action(() => this.Show.Info(message, caption)));
		}
		public System.Windows.MessageBoxResult WarnYesNoCancel(string message, string caption)
		{
			return cyroRel.Utils.DispatcherHelper.InvokeUi<System.Windows.MessageBoxResult>(() => this.Show.WarnYesNoCancel(message, caption));
		}
		public System.Windows.MessageBoxResult ErrorYesNoCancel(string message, string caption)
		{
			return cyroRel.Utils.DispatcherHelper.InvokeUi<System.Windows.MessageBoxResult>(() => this.Show.ErrorYesNoCancel(message, caption));
		}
		public void Warn(string message, string caption)
		{
			cyroRel.Utils.DispatcherHelper.InvokeUi(new System.Action(() => this.Show.Warn(message, caption)));
		}
		public System.Windows.MessageBoxResult QuestionYesNo(string message, string caption)
		{
			return cyroRel.Utils.DispatcherHelper.InvokeUi<System.Windows.MessageBoxResult>(() => this.Show.QuestionYesNo(message, caption));
		}
		#endregion
	}
	#endregion
	#region Components
	/// <summary>
	/// Shows WPF message boxes owned by Window, which may be null as in the constructor default. A
	/// null caption is replaced by a localized default for each kind of message. QuestionYesNo
	/// preselects Yes.
	/// </summary>
	public class Show : IMessageBoxTool
	{
		#region Properties
		public System.Windows.Window Window { get; set; }
		#endregion

		#region Constructors
		public Show(System.Windows.Window window = null)
		{
			Window = window;
		}
		#endregion
		
		#region Methods
		public void Error(string message, string caption)
		{
			System.Windows.MessageBox.Show(Window, message, caption ?? cyroRel.Common.Resources.Localization.MessageBox_Error, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
		}
		public System.Windows.MessageBoxResult ErrorYesNoCancel(string message, string caption)
		{
			return System.Windows.MessageBox.Show(Window, message, caption ?? cyroRel.Common.Resources.Localization.MessageBox_Error, System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Error);
		}
		public void Warn(string message, string caption)
		{
			System.Windows.MessageBox.Show(Window, message, caption ?? cyroRel.Common.Resources.Localization.MessageBox_Warn, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
		}
		public void Info(string message, string caption)
		{
			System.Windows.MessageBox.Show(Window, message, caption ?? cyroRel.Common.Resources.Localization.MessageBox_Info, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
		}
		public System.Windows.MessageBoxResult WarnYesNoCancel(string message, string caption)
		{
			return System.Windows.MessageBox.Show(Window, message, caption ?? cyroRel.Common.Resources.Localization.MessageBox_Warn, System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Warning);
		}
		public System.Windows.MessageBoxResult QuestionYesNo(string message, string caption)
		{
			return System.Windows.MessageBox.Show(Window, message, caption ?? cyroRel.Common.Resources.Localization.MessageBox_Question, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.Yes);
		}
		#endregion
	}
	#endregion
	
	#region Components
	/// <summary>
	/// Passes all values of a multi-binding on as one object array. Clone gives the receiver a copy
	/// rather than the array passed in. Binding back is not supported.
	/// </summary>
	public class MultiParamConverter : System.Windows.Data.IMultiValueConverter
	{
		#region Methods
		public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return values.Clone();
		}
		public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}
		#endregion
	}
	#endregion
	#region Components
	public partial class OutlookFunctions
	{
		#region Fields
		/// <summary>
		/// The application instance shared by all static calls. CheckOutlook runs before each use,
		/// and a null value after it means no instance is available. A COM failure and Outlook_Quit
		/// both reset it to null.
		/// </summary>
		private static Microsoft.Office.Interop.Outlook.Application _outlookApp;
		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("cyroRel.Plugins.Helpers.OutlookFunctions");
		#endregion
		
		#region Methods
		/// <summary>
		/// Reading Name makes a real COM call, so a stale instance throws a COMException inside
		/// CallWithOutlookRetry. That triggers the reset and a second attempt. The result is null
		/// when no instance is available.
		/// </summary>
		public static Microsoft.Office.Interop.Outlook.Application GetOutlook()
		{
			return CallWithOutlookRetry<Microsoft.Office.Interop.Outlook.Application>(outlook =>
			{
				_ = outlook.Name;
				return outlook;
			}, null);
		}
		/// <summary>
		/// Only OUTLOOK processes in the current process's session are counted, so instances in
		/// other sessions on the same machine do not count.
		/// </summary>
		public static bool IsOutlookOpen()
		{
			int mySessionId = System.Diagnostics.Process.GetCurrentProcess().SessionId;
			return System.Linq.Enumerable.Count(System.Diagnostics.Process.GetProcessesByName("OUTLOOK"), p => p.SessionId == mySessionId) > 0;
		}
		/// <summary>
		/// Runs CheckOutlook, returns defaultNoOutlook when there is no instance, and otherwise
		/// calls function. On a COMException it logs, drops the cached instance, runs CheckOutlook
		/// again and calls function a second time outside the try block, so a second failure
		/// reaches the caller. Other exceptions are logged and rethrown.
		/// </summary>
		public static T CallWithOutlookRetry<T>(System.Func<Microsoft.Office.Interop.Outlook.Application, T> function, T defaultNoOutlook)
		{
			CheckOutlook();
			try
			{
				if (_outlookApp == null)
				{
					return defaultNoOutlook;
				}
				return function(_outlookApp);
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				Nornenia.Unify.Common.Extensions.Exception(_log, ex, "");
				_outlookApp = null;
				CheckOutlook();
				return function(_outlookApp);
			}
			catch (System.Exception ex)
			{
				Nornenia.Unify.Common.Extensions.Exception(_log, ex, "");
				throw;
			}
		}
		/// <summary>
		/// Same retry pattern as the generic overload, with no result; it returns quietly when no
		/// instance is available.
		/// </summary>
		public static void CallWithOutlookRetry(System.Action<Microsoft.Office.Interop.Outlook.Application> function)
		{
			CheckOutlook();
			try
			{
				if (_outlookApp == null)
				{
					return;
				}
				function(_outlookApp);
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				Nornenia.Unify.Common.Extensions.Exception(_log, ex, "");
				_outlookApp = null;
				CheckOutlook();
				function(_outlookApp);
			}
			catch (System.Exception ex)
			{
				Nornenia.Unify.Common.Extensions.Exception(_log, ex, "");
				throw;
			}
		}
		/// <summary>
		/// Only clears the cached instance; the next call goes through CheckOutlook again.
		/// </summary>
		public static void Outlook_Quit()
		{
			_outlookApp = null;
		}
		/// <summary>
		/// Creates a mail from the template at msgPath and attaches the files. Each placeholder key
		/// is replaced as literal text throughout To, CC, BCC, Subject and HTMLBody. The header
		/// fields get the value XML-escaped, while the HTML body gets it raw, so a value can carry
		/// markup there. For example, the value "A &amp; B" becomes "A &amp;amp; B" in the subject
		/// but stays "A &amp; B" in the body. The mail is then shown; a failure to show it is
		/// logged rather than thrown.
		/// </summary>
		public static void CreateMailFromTemplate(string msgPath, System.Collections.Generic.Dictionary<string, string> placeholders, string[] attachments = default(string[]), string itemUri = default(string))
		{
			CallWithOutlookRetry(outlook =>
			{
				Microsoft.Office.Interop.Outlook.MailItem mail = outlook.CreateItemFromTemplate(msgPath, System.Type.Missing) as Microsoft.Office.Interop.Outlook.MailItem;
				if (attachments != null)
				{
					foreach (string attachment in attachments)
					{
						mail.Attachments.Add(attachment, System.Type.Missing, System.Type.Missing, System.Type.Missing);
					}
				}
				foreach (System.Collections.Generic.KeyValuePair<string, string> placeholder in placeholders)
				{
					// Regex.Escape makes the key match as plain text even when it holds regex
					// characters, and Replace changes every occurrence.
					System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(placeholder.Key));
					if (mail.To != null)
					{
						mail.To = regex.Replace(mail.To, System.Security.SecurityElement.Escape(placeholder.Value));
					}
					if (mail.CC != null)
					{
						mail.CC = regex.Replace(mail.CC, System.Security.SecurityElement.Escape(placeholder.Value));
					}
					if (mail.BCC != null)
					{
						mail.BCC = regex.Replace(mail.BCC, System.Security.SecurityElement.Escape(placeholder.Value));
					}
					if (mail.Subject != null)
					{
						mail.Subject = regex.Replace(mail.Subject, System.Security.SecurityElement.Escape(placeholder.Value));
					}
					if (mail.HTMLBody != null)
					{
						mail.HTMLBody = regex.Replace(mail.HTMLBody, placeholder.Value);
					}
				}
				if (!string.IsNullOrEmpty(itemUri))
				{
					// The item URI is stored as a text user property named IPItemUri on the mail.
					mail.UserProperties.Add("IPItemUri", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, System.Type.Missing, System.Type.Missing).Value = itemUri;
				}
				try
				{
					((Microsoft.Office.Interop.Outlook._MailItem)mail).Display(System.Type.Missing);
				}
				catch (System.Exception ex)
				{
					Nornenia.Unify.Common.Extensions.Exception(_log, ex, "");
				}
			});
		}
		/// <summary>
		/// Creates a blank mail and sets only the arguments that are not null or empty, leaving the
		/// rest as they are. The body text is placed before the HTML body the mail already has.
		/// </summary>
		public static void OpenNewMail(string[] attachments = default(string[]), string mailTo = default(string), string mailCc = default(string), string mailBcc = default(string), string mailSubject = default(string), string mailBody = default(string), string itemUri = default(string))
		{
			CallWithOutlookRetry(outlook =>
			{
				Microsoft.Office.Interop.Outlook.MailItem mail = outlook.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem) as Microsoft.Office.Interop.Outlook.MailItem;
				if (attachments != null)
				{
					foreach (string attachment in attachments)
					{
						mail.Attachments.Add(attachment, System.Type.Missing, System.Type.Missing, System.Type.Missing);
					}
				}
				if (!string.IsNullOrEmpty(mailTo))
				{
					mail.To = mailTo;
				}
				if (!string.IsNullOrEmpty(mailCc))
				{
					mail.CC = mailCc;
				}
				if (!string.IsNullOrEmpty(mailBcc))
				{
					mail.BCC = mailBcc;
				}
				if (!string.IsNullOrEmpty(mailSubject))
				{
					System.Text.StringBuilder subject = new System.Text.StringBuilder();
					subject.Append(mailSubject);
					mail.Subject = subject.ToString();
				}
				// The inspector is read before HTMLBody so that the body read below already holds
				// whatever Outlook puts into it when the inspector is created.
				_ = mail.GetInspector;
				if (!string.IsNullOrEmpty(mailBody))
				{
					System.Text.StringBuilder body = new System.Text.StringBuilder();
					// For a mailBody of "Hi", the text "<html><body>", "Hi" and an empty line,
					// each ending in a line break, go in front of the existing HTMLBody.
					body.AppendLine("<html><body>");
					body.AppendLine(mailBody);
					body.AppendLine();
					mail.HTMLBody = body.ToString() + mail.HTMLBody;
				}
				if (!string.IsNullOrEmpty(itemUri))
				{
					// The item URI is stored as a text user property named IPItemUri, as in
					// CreateMailFromTemplate.
					mail.UserProperties.Add("IPItemUri", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, System.Type.Missing, System.Type.Missing).Value = itemUri;
				}
				try
				{
					((Microsoft.Office.Interop.Outlook._MailItem)mail).Display(System.Type.Missing);
				}
				catch (System.Exception ex)
				{
					// A failure to show the mail is logged and not thrown, so the retry wrapper
					// does not run the mail creation a second time.
					Nornenia.Unify.Common.Extensions.Exception(_log, ex, "");
				}
			});
		}
		#endregion
	}
	#endregion
}

#pragma warning restore 1591
