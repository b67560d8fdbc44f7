/*
 * Shortens file names so that full paths fit a length limit, after replacing characters that are
 * invalid in file names with underscores. On Windows the constructor sets the shared MaxPathLength
 * to 259. Otherwise the first ReducePath call without a limit probes the disk: it trims the name
 * one character at a time, creating and deleting a test file, until a path is accepted. That
 * path's length is stored for later calls. ReducePath cleans names through _pathReducer, so a test
 * double can replace that step. ReduceFileName separately cuts only the name part to the limits it
 * is given.
 */
using System;
using System.IO;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Common
{
	public class PathReducer : IPathReducer
	{
		private static readonly ILogger _log = Log.ForContext<PathReducer>();

		private readonly IPathReducer _pathReducer;

		/// <summary>
		/// This is static and shared by all instances. Any instance constructed on Windows sets it
		/// back to 259, and a learned value is reused by every later ReducePath call.
		/// </summary>
		public static int? MaxPathLength { get; private set; }

		public PathReducer(IPathReducer pathReducerForTesting = null)
		{
			_pathReducer = pathReducerForTesting ?? this;
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				MaxPathLength = 259;
			}
		}

		public FileDetails ReduceFileName(FileDetails file, int? maxLengthWithoutExtension = null, int? maxLength = null)
		{
			if (file == null)
			{
				throw new ArgumentNullException("file");
			}

			if (string.IsNullOrEmpty(file.FileName))
			{
				throw new ArgumentException("file.FileName cannot be empty", "file");
			}

			if (string.IsNullOrEmpty(file.FileName))
			{
				throw new ArgumentException("file.FileName cannot be empty", "file");
			}

			// Zero passes these checks and can cut the name to an empty string.
			if (maxLengthWithoutExtension.HasValue && maxLengthWithoutExtension.Value < 0)
			{
				throw new ArgumentException("maxLengthWithoutExtension must be positive", "maxLengthWithoutExtension");
			}

			if (maxLength.HasValue && maxLength.Value < 0)
			{
				throw new ArgumentException("file.maxLength must be positive", "maxLength");
			}

			// Example: maxLength 10 with an extension of length 4 leaves 6. Adding
			// maxLengthWithoutExtension 8 gives min(8, 6) = 6, so a 12-character name keeps its
			// first 6 characters.
			int allowedLength = int.MaxValue;
			if (maxLengthWithoutExtension.HasValue)
			{
				allowedLength = Math.Min(allowedLength, maxLengthWithoutExtension.Value);
			}

			if (maxLength.HasValue)
			{
				int lengthLeftForName = maxLength.Value - file.Extension.Length;
				if (lengthLeftForName < 0)
				{
					throw new ArgumentException(
						$"Cannot reduce {nameof(file)}.{"FileNameWithoutExtension"}: The extension '{file.Extension}' is longer than the specified maxLength {maxLength}",
						"maxLength");
				}

				allowedLength = Math.Min(allowedLength, lengthLeftForName);
			}

			allowedLength = Math.Max(0, allowedLength);
			if (file.FileNameWithoutExtension.Length <= allowedLength)
			{
				return file;
			}

			return FileDetails.Create(file.Directory, file.FileNameWithoutExtension.Substring(0, Math.Max(0, allowedLength)),
				file.Extension);
		}

		public string ReducePath(FileDetails file, int? maxPathLength = null)
		{
			if (file == null)
			{
				throw new ArgumentNullException("file");
			}

			if (string.IsNullOrEmpty(file.FileName))
			{
				throw new ArgumentException("file.FileName cannot be empty", "file");
			}

			if (string.IsNullOrEmpty(file.Directory))
			{
				throw new ArgumentException("file.Directory cannot be empty", "file");
			}

			// Cleaning swaps characters one for one, so lengths measured afterwards match the
			// original name.
			FileDetails cleanedFile = _pathReducer.CleanupFileName(file.Directory, file.FileName);
			string reducedPath;
			int reducedFileNameLength;
			// An explicit maxPathLength argument always wins; the stored value is used next; the
			// disk probe runs only when neither is set.
			if (!maxPathLength.HasValue && !MaxPathLength.HasValue)
			{
				_log.Debug("Calculating maximum path length...");
				(reducedPath, reducedFileNameLength, MaxPathLength) = calculateAndReducePath(cleanedFile);
				if (MaxPathLength.HasValue)
				{
					_log.Information("Calculated maximum path length: {MaxPathLength}", MaxPathLength);
				}
				else
				{
					_log.Debug("Maximum path length was not calculated.");
				}
			}
			else
			{
				(reducedPath, reducedFileNameLength) = reducePath(cleanedFile,
					maxPathLength ?? MaxPathLength.GetValueOrDefault(int.MaxValue));
			}

			// If the name length did not change, the cleaned path is returned as given rather than
			// the probe's full-path form.
			if (reducedFileNameLength != cleanedFile.FileNameWithoutExtension.Length)
			{
				_log.Debug("Reduced path {Path} to {ReducedPath}", file.Path, reducedPath);
				return reducedPath;
			}

			return cleanedFile.Path;
		}

		private static (string reducedFile, int reducedFileNameLength) reducePath(FileDetails file, int maxPathLength)
		{
			int fileNameLength = file.FileNameWithoutExtension.Length;
			if (file.Path.Length <= maxPathLength)
			{
				return (reducedFile: file.Path, reducedFileNameLength: fileNameLength);
			}

			// The space left for the name is the limit minus the directory and one separator, so
			// with limit 259 and a 200-character directory the budget is 58. The resulting name
			// length is read back from the combined path.
			string fileName = PathHelper.CreateValidFileName(file.FileNameWithoutExtension,
				maxPathLength - file.Directory.Length - 1, file.Extension);
			string reducedFilePath = Path.Combine(file.Directory, fileName);
			fileNameLength = Path.GetFileNameWithoutExtension(reducedFilePath).Length;
			return (reducedFile: reducedFilePath, reducedFileNameLength: fileNameLength);
		}

		private static (string reducedPath, int reducedFileNameLength, int? maxPathLength) calculateAndReducePath(
			FileDetails file)
		{
			int fileNameLength = file.FileNameWithoutExtension.Length;
			string candidatePath = null;
			bool anyAttemptFailed = false;
			// Each pass tries the current length and then decrements it. A missing directory or an
			// over-long path counts as a failure and retries one character shorter. Other
			// exceptions propagate, and reaching length 0 throws.
			while (candidatePath == null)
			{
				if (fileNameLength == 0)
				{
					throw new PathTooLongException(
						$"Cannot reduce file '{file.FileNameWithoutExtension}' in direcory '{file.Directory}' to a path shorter than 249 characters");
				}

				try
				{
					candidatePath = Path.GetFullPath(Path.Combine(file.Directory,
						file.FileNameWithoutExtension.Substring(0, fileNameLength--) + file.Extension));
					try
					{
						// An existing file counts as proof that the path works and is left alone;
						// otherwise a probe file is created and removed at once.
						if (!File.Exists(candidatePath))
						{
							File.Create(candidatePath).Dispose();
							File.Delete(candidatePath);
						}
					}
					catch (DirectoryNotFoundException)
					{
						candidatePath = null;
						anyAttemptFailed = true;
					}
				}
				catch (PathTooLongException)
				{
					candidatePath = null;
					anyAttemptFailed = true;
				}
			}

			int? maxPathLength;
			// The recorded limit is the length of the first accepted path, and only if at least
			// one attempt failed.
			if (!anyAttemptFailed)
			{
				maxPathLength = null;
			}
			else
			{
				maxPathLength = candidatePath.Length;
			}

			// fileNameLength was already decremented after its last use, so fileNameLength + 1 is the
			// length that worked.
			return (reducedPath: candidatePath, reducedFileNameLength: fileNameLength + 1, maxPathLength: maxPathLength);
		}

		public FileDetails CleanupFileName(string directory, string fileNameWithExtension)
		{
			// The name and extension are cleaned together in one pass, and a debug entry is logged
			// only when something changed.
			string cleanedName = cleanupFileName(fileNameWithExtension);
			bool nameUnchanged = string.Equals(cleanedName, fileNameWithExtension);
			FileDetails result = FileDetails.Create(directory, cleanedName);
			if (!nameUnchanged)
			{
				_log.Debug("Cleaned up file name {FileNameWithExtension} to {Cleaned}", fileNameWithExtension, cleanedName);
			}

			return result;
		}

		/// <summary>
		/// Name and extension are cleaned and logged separately; a null extension passes through as
		/// null.
		/// </summary>
		public FileDetails CleanupFileName(string directory, string fileNameWithoutExtension, string extension)
		{
			string cleanedName = cleanupFileName(fileNameWithoutExtension);
			string cleanedExtension = cleanupFileName(extension);
			bool nameUnchanged = string.Equals(cleanedName, fileNameWithoutExtension);
			bool extensionUnchanged = string.Equals(cleanedExtension, extension);
			FileDetails result = FileDetails.Create(directory, cleanedName, cleanedExtension);
			if (!nameUnchanged)
			{
				_log.Debug("Cleaned up file name {FileNameWithoutExtension} to {CleanedFile}", fileNameWithoutExtension,
					cleanedName);
			}

			if (!extensionUnchanged)
			{
				_log.Debug("Cleaned up extension {Extension} to {CleanedExt}", extension, cleanedExtension);
			}

			return result;
		}

		/// <summary>
		/// The invalid set comes from the platform, so on Windows "a:b?.txt" becomes "a_b_.txt";
		/// null or empty input is returned unchanged.
		/// </summary>
		public string cleanupFileName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return name;
			}

			string cleanedName = name;
			char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
			foreach (char c in invalidFileNameChars)
			{
				cleanedName = cleanedName.Replace(c, '_');
			}

			return cleanedName;
		}
	}
}
