/*
 * Exports a hierarchy subtree to a local folder and reports progress through bindable properties.
 * SetFolder must set the target first; otherwise Process returns at once. Process loads the root
 * element, then on a separate task ExportStructure walks the tree into an ExportFilesBatch and
 * checks each document against an ExportLimitation. If any entry leaves the scan with a status
 * other than Pending, an ExportErrorsWindow is shown on the UI thread, and DownloadFiles then
 * fetches the files. The cancel command sets _shouldCancel, which both loops poll, and the static
 * _isFinished flag gates the Open and Cancel/Close buttons.
 */
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.UnifyWCF;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace cyroRel.Plugins.CommandAction.ExportFiles
{
	internal class ExportFilesViewModel : BindableBase
	{
		#region Nested types
		/// <summary>
		/// Description of a maximum limitation
		/// </summary>
		private class ExportLimit
		{
			/// <summary>
			/// Status written to an entry when this limit is active and exceeded; lookups match on
			/// it.
			/// </summary>
			public ExportEntryStatus LinkedEntryStatus;
			public bool UseLimit;

			/// <summary>
			/// The constructor replaces these initial values. The bool only matters for
			/// ErrorUseOnlyWindowsPathCharacters, for which GetDefaultValue returns it instead of
			/// the int.
			/// </summary>
			public int defaultIntValue = int.MinValue;
			public bool defaultboolValue = true;

			public ExportLimit(int defi, bool defb, ExportEntryStatus status, bool useLimit)
			{
				this.defaultIntValue = defi;
				this.defaultboolValue = defb;
				this.LinkedEntryStatus = status;
				this.UseLimit = useLimit;
			}
		}

		/// <summary>
		/// Holds all <see cref="ExportLimit"/> for an export.
		/// </summary>
		private class ExportLimitation
		{
			readonly List<ExportLimit> limits = new List<ExportLimit>();

			/// <summary>
			/// Default constructor of a set of <see cref="ExportLimit"/>
			/// </summary>
			public ExportLimitation()
			{
				// use default limitations
				this.limits.Add(new ExportLimit(10, true, ExportEntryStatus.ErrorMaxFolderNameLength, false));
				// Active limits are a file name over 100 characters, more than 10 folder levels
				// and invalid path characters. The folder name (10) and complete path (255) limits
				// are listed but disabled by UseLimit false.
				this.limits.Add(new ExportLimit(100, true, ExportEntryStatus.ErrorMaxFileNameLength, true));
				this.limits.Add(new ExportLimit(255, true, ExportEntryStatus.ErrorMaxCompletePathNameLength, false));
				this.limits.Add(new ExportLimit(10, true, ExportEntryStatus.ErrorMaxFolderLevel, true));
				this.limits.Add(new ExportLimit(10, true, ExportEntryStatus.ErrorUseOnlyWindowsPathCharacters, true));
			}

			/// <summary>
			/// Checks for a spedific <see cref="ExportLimit"/>
			/// Is <see cref="ExportLimit.UseLimit"/> set and the limit is exceeded, the given <see cref="ExportFileEntry"/> gets a new <see cref="ExportEntryStatus"/>
			/// </summary>
			/// <param name="efe">An <see cref="ExportFileEntry"/> witch could be modified</param>
			/// <param name="realValue">The real value to check bt the limit</param>
			/// <param name="status">One of the known stati</param>
			public void CheckLimit(ref ExportFileEntry efe, int realValue, ExportEntryStatus status)
			{
				// The comparison is strictly greater: a 100-character file name passes, while 101
				// sets ErrorMaxFileNameLength. Each failing check overwrites the status, so the
				// last one called wins.
				if (UseLimitation(status))
				{
					int i = (int)GetDefaultValue(status);
					if (realValue > i)
					{
						efe.DownloadStatus = status;
					}
				}
			}

			/// <summary>
			/// Checks if the given <see cref="ExportEntryStatus"/> is active
			/// </summary>
			/// <param name="status">The stati to check</param>
			/// <returns>true, if the <see cref="ExportLimit"/> is active, otherwise false</returns>
			public bool UseLimitation(ExportEntryStatus status)
			{
				// Because of FindLast, a later entry for the same status overrides an earlier one,
				// and an unknown status counts as inactive.
				ExportLimit el = this.limits.FindLast(x => x.LinkedEntryStatus == status);
				if (el != null)
				{
					return el.UseLimit;
				}
				return false;
			}

			/// <summary>
			/// Gets the default value for the given <see cref="ExportEntryStatus"/>
			/// </summary>
			/// <param name="status">The status to use to return the default</param>
			/// <returns>Default value or -1 if the given status does not exist</returns>
			private object GetDefaultValue(ExportEntryStatus status)
			{
				ExportLimit el = this.limits.FindLast(x => x.LinkedEntryStatus == status);
				if (el != null)
				{
					if (status == ExportEntryStatus.ErrorUseOnlyWindowsPathCharacters)
					{
						return el.defaultboolValue;
					}
					else
					{
						return el.defaultIntValue;
					}
				}
				else
				{
					return -1;
				}
			}
		}

		#endregion Nested Types

		#region Declarations
		static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.CommandAction.ExportFiles");

		private IHierarchyProvider _provider;
		private string _itemUri;
		private bool _shouldCancel = false;
		private Window _window;
		/// <summary>
		/// This is static, so one instance finishing or restarting changes the button state of
		/// every export view model.
		/// </summary>
		private static bool _isFinished = false;
		private bool useAutomaticPathShortening = true;
		private string internalLogPath = string.Empty;
		private string _targetFolder;
		private string _button_CancelClose_Label;
		#endregion

		#region Properties

		public DelegateCommand Button_Open { get; }
		public DelegateCommand Button_CancelClose { get; }

		/// <summary>
		/// Updates the label of the cancel/exit button ad runtime
		/// </summary>
		public string Button_CancelClose_Label
		{
			get { return _button_CancelClose_Label; }
			private set { SetProperty(ref _button_CancelClose_Label, value); }
		}
		/// <summary>
		/// The owner assigns this; Button_CancelClose_Execute invokes it without a null check.
		/// </summary>
		public Action CloseWindow { get; set; }
		#endregion
		#region custo

		public ExportFilesViewModel(IHierarchyProvider provider, string uri, Window owner)
		{
			this._provider = provider;
			this._itemUri = uri;
			this._window = owner;

			this.Button_Open = new DelegateCommand(
				this.Button_Open_Execute,
				this.Button_Open_CanExecute);
			this.Button_CancelClose = new DelegateCommand(
				this.Button_CancelClose_Execute,
				this.Button_CancelClose_CanExecute);

			this.Button_CancelClose_Label = Localization.ExportFiles_Cancel;

			this.Maximum = 100;
			this.Progress = 0;
		}

		public double ProgressPercentage
		{
			get
			{
				if (_maximum == 0)
				{
					return 0;
				}

				return Convert.ToDouble((Convert.ToDouble(_progress) / Convert.ToDouble(_maximum)) * 100);
			}
		}

		#endregion

		#region ICommand events

		public void Button_Open_Execute()
		{
			if (!string.IsNullOrEmpty(_targetFolder))
			{
				openExplorer(_targetFolder);
			}
		}
		/// <summary>
		/// Open stays disabled until DownloadFiles completes and sets _isFinished.
		/// </summary>
		public bool Button_Open_CanExecute()
		{
			return _isFinished;
		}

		public void Button_CancelClose_Execute()
		{
			// Setting the flag first disables this button through its CanExecute and stops the
			// scan and download loops at their next check. The window is then closed.
			this._shouldCancel = true;
			((DelegateCommandBase)this.Button_CancelClose).RaiseCanExecuteChanged();
			this.CloseWindow();
		}
		public bool Button_CancelClose_CanExecute()
		{
			// Always true, iff already finished.
			if (_isFinished)
			{
				return true;
			}

			// Disabled, iff stop is already initiated
			if (_shouldCancel)
			{
				return false;
			}
			// Enabled.
			return true;
		}

		#endregion ICommand events

		#region Export core functions

		/// <summary>
		/// Select the destination folder
		/// </summary>
		/// <returns>True/false if user selected folder or canceled</returns>
		public bool SetFolder()
		{
			var folderBrowser = new FolderBrowserDialog();
			if (folderBrowser.ShowDialog() == DialogResult.OK)
			{
				_targetFolder = folderBrowser.SelectedPath;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Processes the current export request
		/// </summary>
		/// <param name="itemUri">The export request</param>
		public void Process(string itemUri)
		{
			// This try covers only the synchronous part. Exceptions rethrown inside the started
			// task end that task and do not reach this catch or its message box.
			try
			{
				if (string.IsNullOrEmpty(_targetFolder))
				{
					// nothing to do
					return;
				}

				// Both flags are reset before the buttons re-query CanExecute, so for the new run
				// Open is disabled and Cancel is enabled.
				_isFinished = false;
				_shouldCancel = false;

				((DelegateCommandBase)this.Button_CancelClose).RaiseCanExecuteChanged();
				((DelegateCommandBase)this.Button_Open).RaiseCanExecuteChanged();
				// Blocks the calling thread until the root element is loaded; its WebDavName is
				// used for the window title and the root folder name.
				HierarchyProviderResult<Nornenia.Unify.Common.HierarchyElement> sourceEleTask = AsyncHelpers.RunSync(() => _provider.Element_GetAsync(itemUri));
				// A failed lookup is only logged: no message box appears and the view keeps its
				// previous state.
				if (sourceEleTask.OperationResult == HierarchyProviderOperationResult.Fail)
				{
					_log.Error("Cant open>" + itemUri);
					return;
				}


				WindowTitle = string.Format(Localization.ExportFiles_WindowTitle, sourceEleTask.Result.WebDavName);
				// The entry count is unknown until the scan ends, so the bar stays indeterminate
				// until Maximum is set.
				this.IsIndeterminate = true;

				// array to hold the export structure
				ExportFilesBatch efb = new ExportFilesBatch();

				efb.StartedOn = DateTime.Now;
				efb.TargetFolder = _targetFolder;
				efb.BaseFolderUri = itemUri;
				// Scanning and downloading run in a separate task, so Process returns as soon as
				// the task is started.
				Task.Factory.StartNew(() =>
				{
					try {
						ProgressText = Localization.ExportFiles_StatusScanning;
						ExportLimitation explim = new ExportLimitation();
						// The root call passes an empty currentRoot and currentFolderName, so root
						// documents get an empty LocalPath, a folder level of 0 and a folder name
						// length of 0.
						ExportStructure(itemUri, ref efb, string.Empty, sourceEleTask.Result.WebDavName, string.Empty, explim);
						Maximum = efb.ExportEntries.Count;
						IsIndeterminate = false;
					} catch (Exception ex) {
						ProgressText = "Scanning failed: " + ex.Message;
						throw;
					}

					bool skipErrors = false;
					// After the scan, any status other than Pending was set by a limit or path
					// check.
					if (efb.ExportEntries.Count(x => x.DownloadStatus != ExportEntryStatus.Pending) > 0)
					{
						// found errors -> create error dialog - must be in GUI thread
						DispatcherHelper.InvokeUi(() =>
						{
							var win = new ExportErrorsWindow(efb.ExportEntries.FindAll(x => x.DownloadStatus != ExportEntryStatus.Pending));
							win.Owner = this._window;
							// True means the Export button was pressed, and the checkbox then
							// decides whether flagged entries are left out. Any other result runs
							// the cancel command, which also closes the export window.
							if (win.ShowDialog() == true)
							{
								// user wants download or close?
								skipErrors = win.SkipErrors;
							}
							else
							{
								this.Button_CancelClose_Execute();
							}
						});
					}

					// Skipped when the user cancelled, either during the scan or in the error
					// dialog.
					if (_shouldCancel == false)
					{
						try {
							DownloadFiles(efb, skipErrors);
							int countok = efb.ExportEntries.Count(x => x.DownloadStatus == ExportEntryStatus.OK);
							int countfail = efb.ExportEntries.Count(x => x.DownloadStatus == ExportEntryStatus.ErrorDownload);
							ProgressText = String.Format(Localization.ExportFiles_Log, countok.ToString(), countfail.ToString());
						} catch (Exception ex) {
							ProgressText = "Download failed: " + ex.Message;
							throw;
						}
					}
					((DelegateCommandBase)this.Button_CancelClose).RaiseCanExecuteChanged();
					// The label changes to OK whether the download ran or was skipped by
					// cancelling.
					this.Button_CancelClose_Label = Localization.Button_OK;
				});
			}
			catch (Exception e)
			{
				_log.Error("ExportFiles error", e);
				System.Windows.MessageBox.Show(Localization.ExportFiles_ErrorMsgBox, "cyroRel", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
			}
		}
		#endregion

		#region Properties
		private bool _isIndeterminate;
		/// <summary>
		/// Toggles the indeterminate property of the progress bar
		/// True hides the progress percentage
		/// </summary>
		public bool IsIndeterminate
		{
			get { return _isIndeterminate; }
			set
			{
				SetProperty(ref _isIndeterminate, value);
			}
		}

		private string _status;
		public string Status
		{
			get { return _status; }
			set
			{
				SetProperty(ref _status, value);
			}
		}

		private string _windowTitle;
		public string WindowTitle
		{
			get { return _windowTitle; }
			set
			{
				SetProperty(ref _windowTitle, value);
			}
		}

		private string _statusProgress;
		public string StatusProgress
		{
			get { return _statusProgress; }
			set
			{
				SetProperty(ref _statusProgress, value);
			}
		}

		private string _progressText;
		public string ProgressText
		{
			get { return _progressText; }
			set
			{
				SetProperty(ref _progressText, value);
			}
		}

		private double _progress;
		public double Progress
		{
			get { return _progress; }
			set
			{
				// Assigning Progress also refreshes StatusProgress and ProgressPercentage. A zero
				// maximum is replaced by 1 to avoid dividing by zero; for example, progress 3 of
				// 12 shows 25%.
				SetProperty(ref _progress, value);
				if (_maximum == 0)
				{
					_maximum = 1;
				}
				this.StatusProgress = String.Format("{0}%", Convert.ToInt32((Convert.ToDouble(_progress) / Convert.ToDouble(_maximum)) * 100));
				this.RaisePropertyChanged("ProgressPercentage");
			}
		}

		private double _maximum;
		public double Maximum
		{
			get { return _maximum; }
			set
			{
				// The bump to 1 happens before SetProperty, which then stores the given value, so
				// assigning 0 still leaves 0. ProgressPercentage and the Progress setter handle
				// that case.
				if (_maximum == 0)
				{
					_maximum = 1;
				}
				SetProperty(ref _maximum, value);
			}
		}
		#endregion

		#region Private Functions & Methods

		private string GetShortPathName(string longPath)
		{
			// currently just fallback method
			return longPath;
		}

		private static bool IsInsideFolder(string baseFolder, string path)
		{
			// Both paths are normalized, stripped of trailing separators and given exactly one. So
			// base C:\Out does not match C:\Outside, and C:\Out\..\Other resolves to C:\Other\ and
			// is rejected. The test ignores case.
			string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		private void InternalLog(string message, bool isError)
		{
			if (!isError)
			{
				_log.Debug(message);
			}
			else
			{
				_log.Error(message);
			}

			if (Directory.Exists(internalLogPath))
			{
				// The file is written only when internalLogPath names an existing folder. Each
				// line starts with the short date and time, padded to 20 characters.
				using (StreamWriter w = File.AppendText(Path.Combine(internalLogPath, "exportlog.txt")))
				{
					string dateTimeNow = String.Format("{0} {1}", DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
					w.WriteLine(dateTimeNow.PadRight(20) + (isError ? "Error: " : string.Empty) + message);
				}
			}
		}

		/// <summary>
		/// Recursively: Exports a folder structure, it's document and links.
		/// </summary>
		/// <param name="uri">Target URI of object</param>
		/// <param name="meta">Output object</param>
		/// <param name="currentRoot">Relative root to source</param>
		/// <param name="rootFolderName">Name of the rootfolder</param>
		/// <param name="currentFolderName">Name of the current subfolder</param>
		private void ExportStructure(string uri, ref ExportFilesBatch meta, string currentRoot, string rootFolderName, string currentFolderName, ExportLimitation limit)
		{
			// Each call first turns the non-deleted documents of uri into entries, then recurses
			// into its child tree items, so the batch lists a folder's files before those of its
			// subfolders.
			if (limit == null)
			{
				throw new ArgumentNullException("limit");
			}

			List<Nornenia.Unify.Common.HierarchyDocument> docList;
			docList = AsyncHelpers.RunSync(() => _provider.Document_GetWithLinksAsync(uri)).Result;

			string localCurr = currentRoot;
			if (string.IsNullOrEmpty(localCurr))
			{
				localCurr = rootFolderName;
			}
			ProgressText = String.Format(Localization.ExportFiles_ProcessingFolders, localCurr);

			foreach (Nornenia.Unify.Common.HierarchyDocument oneDoc in docList)
			{
				if (_shouldCancel)
				{
					return;
				}
				if (oneDoc.Deleted == false)
				{
					var item = new ExportFileEntry() { DownloadStatus = ExportEntryStatus.Pending };

					limit.CheckLimit(ref item, currentFolderName.Length, ExportEntryStatus.ErrorMaxFolderNameLength);
					limit.CheckLimit(ref item, oneDoc.WebDavName.Length, ExportEntryStatus.ErrorMaxFileNameLength);
					// The folder level is the number of backslashes in the relative path: \A\B
					// gives 2, so the limit of 10 flags documents eleven levels down.
					limit.CheckLimit(ref item, currentRoot.Count(c => c == '\\'), ExportEntryStatus.ErrorMaxFolderLevel);
					item.Filesize = oneDoc.FileSize;
					item.Webdavname = oneDoc.WebDavName;
					item.URI = oneDoc.ItemUri;

					try
					{
						// The result is discarded: the call only validates the name, and if it
						// throws, the catch marks the entry invalid. TargetFolder and currentRoot
						// are concatenated directly because currentRoot already begins with a
						// backslash.
						Path.GetFullPath(Path.Combine(meta.TargetFolder + currentRoot, oneDoc.WebDavName));
						// The length counts only the relative path and name, without a separator:
						// \A plus doc.txt gives 9. The target folder is not included.
						limit.CheckLimit(ref item, (currentRoot + oneDoc.WebDavName).Length, ExportEntryStatus.ErrorMaxCompletePathNameLength);
					}
					catch
					{ //pathvalidation
						// IsValid is cleared whether or not the character limit is active; the
						// status changes only when it is.
						item.IsValid = false;
						if (limit != null && limit.UseLimitation(ExportEntryStatus.ErrorUseOnlyWindowsPathCharacters))
						{
							item.DownloadStatus = ExportEntryStatus.ErrorUseOnlyWindowsPathCharacters;
						}
					}

					item.LocalPath = currentRoot;

					meta.AddEntry(item);
				}
			}

			List<Nornenia.Unify.Common.TreeItem> treeItemList = AsyncHelpers.RunSync(() => _provider.TreeItem_GetChildsWithLinksAsync(uri)).Result;

			for (int i = 0; i < treeItemList.Count; i++)
			{

				if (_shouldCancel)
				{
					break;
				}
				// Child paths grow as \Child, then \Child\Grandchild, and the child's own name
				// becomes currentFolderName for its documents.
				string expPath = currentRoot + @"\" + treeItemList[i].WebDavName;
				ExportStructure(treeItemList[i].ItemURI, ref meta, expPath, rootFolderName, treeItemList[i].WebDavName, limit);

				meta.lastChange = DateTime.Now;
			}
		}

		/// <summary>
		/// Open explorer at a given directory
		/// </summary>
		/// <param name="folderPath"></param>
		private void openExplorer(string folderPath)
		{
			try
			{
				if (_shouldCancel)
				{
					return;
				}
				string arg = folderPath;
				// The /Select switch opens Explorer with the given item selected in its parent
				// folder.
				arg = String.Format("/Select, \"{0}\"", arg);
				System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo("Explorer.exe", arg);
				System.Diagnostics.Process.Start(startInfo);
			}
			catch (Exception e)
			{
				_log.Error("ExportFilesViewModel.openExplorer error", e);
			}
		}

		/// <summary>
		/// Downloads a set of files
		/// </summary>
		private void DownloadFiles(ExportFilesBatch meta, bool skipErrors)
		{
			List<ExportFileEntry> dlItems;
			if (skipErrors)
			{
				// With skipErrors, only entries still Pending are downloaded; otherwise flagged
				// entries are attempted too.
				dlItems = meta.ExportEntries.FindAll(x => x.DownloadStatus == ExportEntryStatus.Pending);
			}
			else
			{
				dlItems = meta.ExportEntries;
			}
			Maximum = dlItems.Count;

			foreach (ExportFileEntry oneItem in dlItems)
			{
				if (_shouldCancel)
				{
					return;
				}

				try
				{
					// Progress counts every entry in the whole batch that already has a final
					// status, taken before this item is handled.
					Progress = meta.ExportEntries.Count(x => x.DownloadStatus != ExportEntryStatus.Pending);
					ProgressText = String.Format(Localization.ExportFiles_DownloadingFiles, oneItem.Webdavname);

					string tmpTargetFolder = meta.TargetFolder + oneItem.LocalPath;
					string targetPath = Path.Combine(tmpTargetFolder, oneItem.Webdavname);
					// A name or path with parent references that resolves outside TargetFolder
					// throws here, and the catch below turns that into ErrorDownload.
					if (!IsInsideFolder(meta.TargetFolder, tmpTargetFolder) || !IsInsideFolder(meta.TargetFolder, targetPath))
					{
						throw new IOException(String.Format("Path is outside of the target folder: {0}", targetPath));
					}
					// Does folder for document exists?
					if (!Directory.Exists(tmpTargetFolder))
					{
						Directory.CreateDirectory(tmpTargetFolder);
					}

					// File exists?
					if (!File.Exists(targetPath))
					{
						// use short filenames optionally
						if (useAutomaticPathShortening)
						{
							targetPath = GetShortPathName(targetPath);
						}

						// Blocks until the provider has handled the download to targetPath. A null
						// result leaves the entry's status untouched.
						HierarchyProviderResult<String> task = AsyncHelpers.RunSync(() => _provider.Document_DownloadAsync(oneItem.URI, targetPath));
						if (task != null)
						{
							if (task.OperationResult == HierarchyProviderOperationResult.Success)
							{
								// download done, success
								this.InternalLog("Download finished, success", false);
								oneItem.DownloadStatus = ExportEntryStatus.OK;
							}
							else
							{
								string message = string.Empty;
								if (task.Exception != null)
								{
									message = task.Exception.Message;
								}
								oneItem.DownloadStatus = ExportEntryStatus.ErrorDownload;
								this.InternalLog(String.Format("ERROR Downloading document: {0}, error: {1}", oneItem.Webdavname, message), true);
							}
						}
					}
					else
					{
						// Existing files are never overwritten and count as OK.
						this.InternalLog("File exists, skipping", false);
						oneItem.DownloadStatus = ExportEntryStatus.OK;
					}
				}
				catch (Exception e)
				{
					// Each item's failure is caught, so the loop goes on with the next one.
					oneItem.DownloadStatus = ExportEntryStatus.ErrorDownload;
					this.InternalLog(String.Format("ERROR Downloading document: {0}, error: {1}", oneItem.Webdavname, e.Message), true);
				}
			}// end for oneItem
			if (Maximum == 0)
			{
				Maximum = 1;
			}
			Progress = Maximum;
			// A cancel return inside the loop skips this block, so _isFinished stays false and
			// Open stays disabled.
			_isFinished = true;
			((DelegateCommandBase)this.Button_Open).RaiseCanExecuteChanged();
			((DelegateCommandBase)this.Button_CancelClose).RaiseCanExecuteChanged();
		}
		#endregion

	}
}
