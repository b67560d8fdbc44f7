using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Nornenia.Archive;

namespace Nornenia
{
	/// <summary>
	/// Support uploading/downloading files in chunks.
	/// </summary>
	public partial class ChunkingHelper : IDisposable
	{

		#region Delete functions

		internal static void copyStream(Stream input, Stream output)
		{
			// 64 KB per read.
			byte[] buffer = new byte[65536]; // 64K buffers
			int len;
			do
			{
				// The loop ends after a read returns 0, which means the end of input.
				len = input.Read(buffer, 0, buffer.Length);
				output.Write(buffer, 0, len);
			} while (len > 0);
		}
		internal static bool DeleteWithLog(string path)
		{
			// Returns false when the file does not exist, so callers can ignore ids that are
			// already gone.
			if (System.IO.File.Exists(path))
			{
				System.IO.File.Delete(path);
				log.DebugFormat("File deleted [{0}]", path);
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion
		private string pathBase;
		private int keepMinutes;
		private int mMaxDownloadSize;
		private const string TmpExtension = ".tmp";
		private const string InfoExtension = ".info";
		#region static cleanup
		private static Dictionary<string, PathInfo> AllPaths = new Dictionary<string, PathInfo>();
		private static readonly Serilog.ILogger log = Serilog.Log.ForContext("Nornenia.ChunkingHelper", "Nornenia");
		#region PathInfo

		/// <summary>
		/// One instance per folder, shared by all helpers on that folder and tracked in AllPaths;
		/// usageCount counts those helpers.
		/// </summary>
		private class PathInfo : IDisposable
		{
			private System.Threading.Timer timer;
			private string path;
			private int usageCount;
			private int keepMinutes;

			public PathInfo(string path, int keepMinutes)
			{
				this.path = path;
				this.keepMinutes = keepMinutes;
				this.usageCount = 1;

				timer = new System.Threading.Timer(RunCleanup);
				// The first run comes 5 seconds after creation; after that the period is
				// keepMinutes, e.g. 30 minutes is 1,800,000 ms.
				var b = timer.Change(5000, keepMinutes * 1000 * 60);
				// Every tmp and info file under the folder is removed when its first helper is
				// created, whatever its age.
				CleanPathFolders();
			}
			private void CleanPathFolders()
			{
				try
				{
					// try to clean path also
					if (System.IO.Directory.Exists(path))
					{
						// delete all tmp files
						foreach (var file in System.IO.Directory.GetFiles(path, "*.tmp"))
						{
							try
							{
								var f = new System.IO.FileInfo(file);
								f.Delete();
							}
							catch (Exception ex)
							{
								log.Warn("Error deleting file " + file + ". " + ex.Message, ex);
							}
						}
						// delete all info files
						foreach (var file in System.IO.Directory.GetFiles(path, "*.info"))
						{
							try
							{
								var f = new System.IO.FileInfo(file);
								f.Delete();
							}
							catch (Exception ex)
							{
								log.Warn("Error deleting file " + file + ". " + ex.Message, ex);
							}
						}
					}
				}
				catch (Exception ex)
				{
					log.Warn("Error cleanup on path " + path + ". " + ex.Message, ex);
				}
			}
			/// <summary>
			/// The finalizer also empties the folder, so an instance dropped without Dispose still
			/// removes its files when collected.
			/// </summary>
			~PathInfo()
			{
				CleanPathFolders();
			}
			public void Dispose()
			{
				CleanPathFolders();
				GC.SuppressFinalize(this);
			}
			#region Methods
			public void ChangeKeepMinutes(int keepMinutes)
			{
				// Every extra helper on the same folder passes through here, so this also counts
				// usage.
				usageCount++;
				if (keepMinutes != this.keepMinutes)
				{
					// Only the timer period changes; the keepMinutes field used by RunCleanup as
					// the age limit stays as first set.
					var cleanupInterval = keepMinutes * 1000 * 60;
					var b = timer.Change(cleanupInterval, cleanupInterval);
				}
			}
			// return true, if the instance could be disposed
			public bool DecreaseUsage()
			{
				// Returns true once no helper uses the folder any more; the timer is stopped then.
				usageCount--;
				if (usageCount <= 0)
				{
					timer.Dispose();
					return true;
				}
				return false;
			}
			#endregion
			protected void RunCleanup(object state)
			{
				var borderDate = DateTime.UtcNow;
				borderDate = borderDate.AddMinutes(-this.keepMinutes);
				log.Info("Loop AllPaths objects");
				#region clean tmp access by time

				try
				{
					if (System.IO.Directory.Exists(path))
					{
						foreach (var file in System.IO.Directory.GetFiles(path, "*.tmp"))
						{
							try
							{
								var f = new System.IO.FileInfo(file);
								// borderDate is now minus keepMinutes, so with 30 minutes a file
								// last read at 10:00 and last written at 09:50 survives a 10:20
								// run and is deleted at 10:31.
								if (f.LastAccessTimeUtc < borderDate) // there was no changes since the last cleaning
								{
									// well, maybe access isn't updated, so also check for modification time
									// this protects deleting files that are not used in the application. It is not too
									// much overhead since we delete in unusual intervals (30min default).
									if (f.LastWriteTimeUtc < borderDate)
									{
										log.Debug(string.Format("Delete old file [{0}]. Access [{1}]  Write [{2}]", f.FullName, f.LastAccessTimeUtc, f.LastWriteTimeUtc));
										f.Delete();
										// The info file is named after the full tmp path, so
										// "abc.tmp" gets "abc.tmp.info", not the "abc.info" that
										// BuildPathInfo builds.
										DeleteWithLog(f.FullName + ".info");
									}
								}
							}
							catch (Exception ex)
							{
								log.Warn("Error deleting file " + file + ". ", ex);
							}
							// usageCount reaching zero stops the loop early once the owning
							// helpers have let go of this folder.
							if (usageCount <= 0)
								break;
						}
						log.Info("Loop files finish");
					}
				}
				catch (Exception ex)
				{
					log.Warn("Error cleanup on path " + this.path + ". " + ex.Message, ex);
				}
				#endregion
			}
		}
		#endregion
		private static void Add_AllPaths(string pathBase, int keepMinutes)
		{
			// AllPaths is static and shared by every helper, so all access goes through this lock.
			lock (AllPaths)
			{
				PathInfo pathInfo;
				// A folder is set up, and its files wiped, only by the first helper; later helpers
				// only update the count and the timer.
				if (AllPaths.TryGetValue(pathBase, out pathInfo))
				{
					// we only clean at the first instanciation
					// to not occour to much overhead
					// well, by increasing the keepMinutes we clean more often, which is ok
					pathInfo.ChangeKeepMinutes(keepMinutes);
					return;
				}
				pathInfo = new PathInfo(pathBase, keepMinutes);
				AllPaths.Add(pathBase, pathInfo);
			}
		}
		private void Remove_AllPaths()
		{
			PathInfo pf;
			lock (AllPaths)
			{
				// The entry is removed and disposed once DecreaseUsage reports no helper left, and
				// Dispose wipes the folder's tmp and info files.
				if (AllPaths.TryGetValue(this.pathBase, out pf))
				{
					if (pf.DecreaseUsage())
					{
						AllPaths.Remove(this.pathBase);
						pf.Dispose();
					}
				}
			}
		}
		#endregion

		public ChunkingHelper(string path, int keepMinutes, int maxDownloadSizeKb)
		{
			// All files live in a "ChunkingHelper" subfolder of the given path, so the cleanup
			// wildcards never reach the caller's own files.
			pathBase = System.IO.Path.Combine(path, "ChunkingHelper");

			if (!System.IO.Directory.Exists(pathBase))
				System.IO.Directory.CreateDirectory(pathBase);
			// Zero or negative means the 30 minute default.
			if (keepMinutes <= 0)
				keepMinutes = 30;

			this.keepMinutes = keepMinutes;
			// The size is given in kilobytes. A product past int.MaxValue wraps to a negative
			// value, which is read as no limit.
			this.mMaxDownloadSize = maxDownloadSizeKb * 1024;
			if (mMaxDownloadSize < 0) // overrun
				mMaxDownloadSize = int.MaxValue;
			Add_AllPaths(pathBase, keepMinutes);
		}
		/// <summary>
		/// The finalizer drops this helper's registration if Dispose was never called.
		/// </summary>
		~ChunkingHelper()
		{
			Remove_AllPaths();
		}
		public void Dispose()
		{
			// ensure the last call to cleanup of ChunkHelper is also executed
			Remove_AllPaths();
			GC.SuppressFinalize(this);
		}

		protected string BuildPathInfo(string id)
		{
			return CombineInBase(id + ".info");
		}
		protected string BuildPath(string id)
		{
			return CombineInBase(id + ".tmp");
		}
		private string CombineInBase(string fileName)
		{
			var combined = System.IO.Path.Combine(this.pathBase, fileName);
			// The base is normalised to end in exactly one separator, so a sibling folder such as
			// "ChunkingHelperX" cannot pass the prefix test. Ids with ".." or rooted paths that
			// resolve outside the folder are rejected with an ArgumentException.
			var baseFull = System.IO.Path.GetFullPath(this.pathBase).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
			var full = System.IO.Path.GetFullPath(combined);
			if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException(string.Format("The id [{0}] does not denote a file inside the chunking folder.", fileName));
			// The combined path, not the full path, is returned, so callers see paths in the same
			// form as pathBase.
			return combined;
		}
		/// <summary>
		/// Upload the first chunk of a file
		/// 1. creates an entry for it and returns the new id
		/// 2. creates a temporary file for the data.
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public string UploadStart(byte[] data)
		{
			var newId = GenerateID();
			// FileMode.Create overwrites any file of that name; FileShare.Read lets readers open
			// it while it is written.
			using (var stream = getFileStream(BuildPath(newId), FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				stream.Write(data, 0, data.Length);
			}
			return newId;
		}
		/// <summary>
		/// Upload a chunk of a file
		/// writes the data to the temporary file of the id. It seeks to the fileOffset before writing.
		/// 
		/// a fileOffset of -1 means to append at the end.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="data"></param>
		/// <param name="fileOffset"></param>
		public void UploadChunkOffSet(string id, byte[] data, int fileOffset)
		{
			using (var stream = getFileStream(BuildPath(id), FileMode.Open, FileAccess.Write, FileShare.Read))
			{
				// A negative offset appends at the end of the file. A non-negative offset
				// overwrites from that position and can leave a gap past the current end.
				if (fileOffset >= 0)
					stream.Seek(fileOffset, SeekOrigin.Begin);
				else
					stream.Seek(0, SeekOrigin.End);
				stream.Write(data, 0, data.Length);
			}
		}
		/// <summary>
		/// Same as the int overload; the long offset allows positions past 2 GB.
		/// </summary>
		public void UploadChunkOffSet(string id, byte[] data, long fileOffset)
		{
			using (var stream = getFileStream(BuildPath(id), FileMode.Open, FileAccess.Write, FileShare.Read))
			{
				if (fileOffset >= 0)
					stream.Seek(fileOffset, SeekOrigin.Begin);
				else
					stream.Seek(0, SeekOrigin.End);
				stream.Write(data, 0, data.Length);
			}
		}
		/// <summary>
		/// Writes the buffer at the end of the current file 
		/// </summary>
		/// <param name="id"></param>
		/// <param name="data"></param>
		public void UploadChunk(string id, byte[] data)
		{
			UploadChunkOffSet(id, data, -1);
		}

		/// <summary>
		/// Reads a chunk of a file
		/// A file offset of -1 means to read from the start of the file.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="fileOffset"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		[Obsolete("Call the overload with 'long fileOffset'!", true)]
		public byte[] DownloadChunk(string id, int fileOffset, int length)
		{
			if (length > mMaxDownloadSize)
				throw new System.ArgumentOutOfRangeException(string.Format("The data to read exceeds the maximum size of {0}kb", mMaxDownloadSize / 1024));
			var data = new byte[length];
			using (var stream = getFileStream(BuildPath(id), FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// This overload rejects files over int.MaxValue bytes; the long overload has no
				// such check.
				if (stream.Length > int.MaxValue)
				{
					throw new InvalidOperationException(string.Format("The datasize of {0} is not supported by this http-stream-api. ChunkHandlerId [{1}]", stream.Length, id));
				}
				if (fileOffset >= 0)
				{
					var x = stream.Seek(fileOffset, System.IO.SeekOrigin.Begin);
				}
				// Read may return fewer bytes than asked near the end of the file; the array is
				// then cut to the count read, and is empty at or past the end.
				length = stream.Read(data, 0, length);
				if (length != data.Length)
					Array.Resize(ref data, length);
			}
			return data;
		}
		public byte[] DownloadChunk(string id, long fileOffset, int length)
		{
			// Length is checked against the limit in bytes before the buffer is allocated.
			if (length > mMaxDownloadSize)
				throw new System.ArgumentOutOfRangeException(string.Format("The data to read exceeds the maximum size of {0}kb", mMaxDownloadSize / 1024));
			var data = new byte[length];
			using (var stream = getFileStream(BuildPath(id), FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				if (fileOffset >= 0)
				{
					stream.Seek(fileOffset, System.IO.SeekOrigin.Begin);
				}
				length = stream.Read(data, 0, length);
				if (length != data.Length)
					Array.Resize(ref data, length);
			}
			return data;
		}
		public bool Clean(string id)
		{
			var path = this.BuildPath(id);
			// Delete includes info file
			var infoDeleted = DeleteWithLog(path + ".info");
			return DeleteWithLog(path);
		}
		/// <summary>
		/// Returns the stream to be able to read the id
		/// </summary>
		/// <param name="id"></param>
		/// <param name="deleteOnClose"></param>
		/// <returns></returns>
		public Stream GetFileStream(string id, bool deleteOnClose)
		{
			System.IO.FileOptions options = FileOptions.SequentialScan;
			// With DeleteOnClose the tmp file is removed when the returned stream closes;
			// FileShare.Delete lets others delete it while it is open.
			if (deleteOnClose)
				options |= FileOptions.DeleteOnClose;
			return getFileStream(BuildPath(id), FileMode.Open, FileAccess.ReadWrite, FileShare.Read | FileShare.Write | FileShare.Delete, 4096, options);
		}
		private FileStream getFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options)
		{
			try
			{
				return new System.IO.FileStream(path, mode, access, share, bufferSize, options);
			}
			catch (DirectoryNotFoundException)
			{
				// The folder may have been removed after construction; it is created again and the
				// open is retried once.
				var di = System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
				return new System.IO.FileStream(path, mode, access, share, bufferSize, options);
			}
		}
		private FileStream getFileStream(string path, FileMode mode, FileAccess access, FileShare share)
		{
			try
			{
				// Only Open touches the access time; Create writes the file, which already
				// refreshes its write time.
				if (mode == FileMode.Open)
				{
					// set last access time. This is important so the temp file is not getting deleted by cleanup.
					try
					{
						// Cleanup deletes a tmp file only when both its access time and its write
						// time are older than keepMinutes, so touching the access time on every
						// open keeps a file in use from being removed.
						System.IO.File.SetLastAccessTimeUtc(path, DateTime.UtcNow);
					}
					catch (System.IO.IOException ex)
					{
						// sometimes System.IO.IOException thrown. Up to now we can't handle this case where the file is accessed the same time by multiple threads
						log.DebugFormat("Error in File.SetLastAccessTime. Path [{0}]  Exception [{1}].", path, ex);
					}
				}
				return new System.IO.FileStream(path, mode, access, share);
			}
			catch (DirectoryNotFoundException)
			{
				// Path not found
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
				return new System.IO.FileStream(path, mode, access, share);
			}
		}

		/// <summary>
		/// Internal method
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public string GetFilePath(string id)
		{
			return this.BuildPath(id);
		}

		/// <summary>
		/// Copies the source file to the tmp directory.
		/// </summary>
		/// <param name="file"></param>
		/// <returns>returns the new id</returns>
		public string AddFile(System.IO.Stream file, string id)
		{
			// A null or empty id gets a new GUID; a given id overwrites any file with that id.
			if (string.IsNullOrEmpty(id))
			{
				id = GenerateID();
			}
			using (var f = this.getFileStream(BuildPath(id), FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				var pos = f.Seek(0, SeekOrigin.Begin);
				// Copies from the source's current position to its end.
				copyStream(file, f);
			}
			return id;
		}
		public string AddFile(System.IO.Stream file)
		{
			return this.AddFile(file, null);
		}
		public string AddFile(string file, bool moveFile)
		{
			var id = GenerateID();

			if (moveFile)
			{
				// A move takes the source away from its old path; a copy fails if the target
				// already exists.
				System.IO.File.Move(file, this.BuildPath(id));
			}
			else
			{
				System.IO.File.Copy(file, this.BuildPath(id));
			}
			return id;
		}
		/// <summary>
		/// Returns a stream which copies to the current path. Use close to finish and get the upload id
		/// </summary>
		/// <returns></returns>
		public Stream AddFile()
		{
			var id = GenerateID();
			// FileShare.ReadWrite lets the file be read and written by others while the wrapper is
			// still open.
			return new FileWrapperStream(this, id, getFileStream(BuildPath(id), FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite));
		}
		/// <summary>
		/// Creates an info file besides the file to upload. The 'id' must be the id returned by add-file function.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="file"></param>
		public void AddInfoFile(string id, Stream file)
		{
			using (var f = this.getFileStream(BuildPathInfo(id), FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
			{
				copyStream(file, f);
			}
		}
		public Stream AddInfoFile(string id)
		{
			return this.getFileStream(BuildPathInfo(id), FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
		}
		/// <summary>
		/// returns true, if the file exists.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public bool Exists(string id)
		{
			return System.IO.File.Exists(this.GetFilePath(id));
		}

		/// <summary>
		/// generate a new id to be used for filename and ftp transfer
		/// </summary>
		/// <returns></returns>
		public static string GenerateID()
		{
			// A new GUID string is used both as the id and as the file name stem.
			return Guid.NewGuid().ToString();
		}
		public Stream GetInfoFile(string id)
		{
			return this.getFileStream(BuildPathInfo(id), FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		/// <summary>
		/// Passes every call on to the wrapped file stream and holds the id of its tmp file.
		/// </summary>
		private class FileWrapperStream : Stream
		{
			private Stream stream;
			private string id;
			private ChunkingHelper ch;

			public FileWrapperStream(ChunkingHelper ch, string id, Stream stream)
			{
				this.ch = ch;
				this.id = id;
				this.stream = stream;
			}
			private string tmpfile
			{
				get
				{
					return this.id;
				}
			}
			public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
			{
				return this.stream.BeginRead(buffer, offset, count, callback, state);
			}

			public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
			{
				return this.stream.BeginWrite(buffer, offset, count, callback, state);
			}

			public override bool CanRead
			{
				get { return this.stream.CanRead; }
			}

			public override bool CanSeek
			{
				get { return this.stream.CanSeek; }
			}

			public override bool CanTimeout
			{
				get { return this.stream.CanTimeout; }
			}

			public override bool CanWrite
			{
				get { return this.stream.CanWrite; }
			}

			/// <summary>
			/// Close only closes the inner stream; the tmp file stays until Clean or the timed
			/// cleanup.
			/// </summary>
			public override void Close()
			{
				var s = this.stream;
				if (s == null)
					return;
				s.Close();
			}
			public void xClose()
			{
				if (stream != null)
				{
					stream.Dispose();
					// den tmp auf jeden Fall löschen, weil der wird nach dem Download gelöscht
					var res = this.ch.Clean(this.id);
					// file wurde geschlossen --> löschen
					this.stream = null;
				}
			}

			public override int EndRead(IAsyncResult asyncResult)
			{
				return this.stream.EndRead(asyncResult);
			}

			public override void EndWrite(IAsyncResult asyncResult)
			{
				this.stream.EndWrite(asyncResult);
			}

			public override void Flush()
			{
				this.stream.Flush();
			}

			public override long Length
			{
				get { return this.stream.Length; }
			}

			public override long Position
			{
				get { return this.stream.Position; }
				set { this.stream.Position = value; }
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				return this.stream.Read(buffer, offset, count);
			}

			public override int ReadByte()
			{
				return this.stream.ReadByte();
			}

			public override int ReadTimeout
			{
				get
				{
					return this.stream.ReadTimeout;
				}
				set
				{
					this.stream.ReadTimeout = value;
				}
			}

			public override long Seek(long offset, System.IO.SeekOrigin origin)
			{
				return this.stream.Seek(offset, origin);
			}

			public override void SetLength(long value)
			{
				this.stream.SetLength(value);
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				this.stream.Write(buffer, offset, count);
			}

			public override void WriteByte(byte value)
			{
				this.stream.WriteByte(value);
			}

			public override int WriteTimeout
			{
				get
				{
					return this.stream.WriteTimeout;
				}
				set
				{
					this.stream.WriteTimeout = value;
				}
			}
		}
	}
}
