/*
 * Finds the reg file that sorts last in a configured folder and replays its sections and values
 * into a registry store. Reload resolves the folder once and picks the candidate file. When the
 * file changed, or when forced, it opens the file and hands a text reader to ReloadStream.
 * ReloadStream walks the text through a shared Scope holding the file name, line count and current
 * section, and it splits each value into name and data. ParseValue decodes the data and Persist
 * writes it through the storage interface. The returned number is the line count reached.
 */
using cyroRel.Registry.RegFile;
using cyroRel.Utils;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace cyroRel.Registry.RegFile
{
	using System;

	[Obsolete("WIP - not for public use yet!")]
	public class RegFileManager
	{
		private const RegistryView RegistryViewDefault = RegistryView.Registry32;

		/// <summary>
		/// A null settings object falls back to every *.reg file under the working directory,
		/// searched recursively. Storage may be null, in which case values are parsed but not
		/// written.
		/// </summary>
		public RegFileManager(RegFileSettings settings, ILogger logger, IRegistryUtilSetterAsync storage)
		{
			this.Logger = logger;
			this.RegFileUtils = new RegFileUtils(logger);
			this.Storage = storage;

			this.InitialSettings = settings ?? new RegFileSettings(folder:".", searchPattern:"*.reg", searchOption: SearchOption.AllDirectories);
		}

		public ILogger Logger { get; }

		public IRegFileUtils RegFileUtils { get; }

		public IRegistryUtilSetterAsync Storage { get; }

		public RegFileSettings InitialSettings { get; }

		/// <summary>
		/// Stays null until LocateCurrentSettings finds an existing folder, and is not changed
		/// after that.
		/// </summary>
		public RegFileSettings CurrentSettings { get; private set; }

		/// <summary>
		/// Null until a matching file has been found; it is replaced only when a new snapshot
		/// compares greater.
		/// </summary>
		public RegFileInfo CurrentFile { get; private set; }

		/// <summary>
		/// Returns the line count reached in the file, or 0 when nothing was read because no file
		/// is known or it has not changed. force rereads the current file even when its snapshot is
		/// unchanged.
		/// </summary>
		public async Task<int> Reload(bool force = false)
		{
			this.LocateCurrentSettings();

			var hasNewerFile = this.LocateLatestRegFile();
			if ((force || hasNewerFile) && this.CurrentFile != null)
			{
				return await ReloadFile(this.CurrentFile.FullName);
			}

			return 0;
		}

		private async Task<int> ReloadFile(string fullName)
		{
			// FileShare.Read lets other readers open the file meanwhile, but the open fails if
			// another process holds the file for writing.
			using (var fs = File.Open(fullName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				using (var tr = new StreamReader(fs, detectEncodingFromByteOrderMarks: true))
				{
					return await ReloadStream(fullName, tr);
				}
			}
		}

		/// <summary>
		/// Runs the same parser over in-memory text; fullName is only used in log messages.
		/// </summary>
		private async Task<int> ReloadString(string fullName, string fileContent)
		{
			using (var sr = new StringReader(fileContent))
			{
				return await ReloadStream(fullName, sr);
			}
		}

		private async Task<int> ReloadStream(string fullName, TextReader textReader)
		{
			var scope = new Scope() { fullName = fullName };
			var registryEditorVersion = await ReadLine(scope, textReader);
			var emptyLine = await ReadLine(scope, textReader);

			if (!String.IsNullOrEmpty(emptyLine))
			{
				Logger.WithWarning(
					"Invalid line in file:{file}" + Environment.NewLine +
					" Line #1: {line1}" + Environment.NewLine +
					" Line #2: {line2}" + Environment.NewLine +
					"   Expecting a blank line"
					).Args(scope.fullName, registryEditorVersion, emptyLine).Log();

				return scope.line;
			}

			while (true)
			{
				var regLine = await ReadLine(scope, textReader);
				if (regLine == null)
				{
					// End of file
					return scope.line;
				}

				// SplitRegEditName removes the brackets around the path, and a path without a hive
				// prefix lands in HKEY_LOCAL_MACHINE. A line starting with a backslash throws.
				scope.registryPath = new RegistryPath(regLine, defaultHiveIfMissing: RegistryHive.LocalMachine);
				Logger.WithTrace("Loaded line #{line} {path}").Args(scope.line, scope.registryPath.Path).Log();

				while (true)
				{
					scope.dataItem = await this.RegFileUtils.LoadDataItem(scope, textReader);
					if (scope.dataItem == null)
					{
						break;
					}

					// Items with leading spaces are logged and skipped, and the next item is read
					// for the same section.
					if (scope.dataItem.StartsWith(" "))
					{
						Logger.WithWarning(
							"Invalid line in file:{file}" + Environment.NewLine +
							" Line #{lineN} {line}" + Environment.NewLine +
							"   Ignoring!"
							).Args(scope.fullName, scope.line, scope.dataItem).Log();
						continue;
					}

					var key = this.RegFileUtils.FindKey(scope.dataItem);
					if (key == null)
					{
						// No valid key found -> probpaly another item in the path-section
						break;
					}

					// key is a prefix of dataItem, so this keeps the text after the name: if
					// FindKey returns the 6-character quoted "Name" from "Name"="abc", remaining
					// is ="abc".
					var remaining = scope.dataItem.Substring(key.Length);
					if (!remaining.StartsWith("="))
					{
						Logger.WithWarning(
							"Invalid line in file:{file}" + Environment.NewLine +
							" Line #{lineN} {line}" + Environment.NewLine +
							"   Expecting \"key\"=\"value\""
							).Args(scope.fullName, scope.line, scope.dataItem).Log();
						// A malformed value ends the whole file at this line; values persisted
						// before it stay written.
						return scope.line;
					}

					remaining = await this.RegFileUtils.LoadRemainingData(scope, textReader, remaining);

					// Substring(1) drops the '=' so ParseValueType sees only the data part.
					var (valueType, valueAsString) = this.RegFileUtils.ParseValueType(scope, remaining.Substring(1));

					// A quoted name loses its quotes, and a bare @ becomes null so the key's
					// default value is written.
					if (key.StartsWith(@"""") && key.EndsWith(@""""))
					{
						key = key.Substring(1, key.Length - 2);
					}

					if (key == @"@")
					{
						key = null; // Set to default value
					}

					Logger.WithTrace(" Added line #{line}    {key}=({type}) {val}... {c} chars.").Args(scope.line, key, valueType, String.Join("", valueAsString.Take(25)), valueAsString.Length).Log();

					// Each value is written as soon as it is parsed, not after the whole file.
					var persistRes = await this.Persist(scope, scope.registryPath, key, valueType, valueAsString);
				}
			}
		}

		/// <summary>
		/// Parses the text before checking Storage, so bad data throws even when nothing would be
		/// written. With no storage it returns Unknown and null. The key is opened or created in
		/// the 32-bit view, and a null key throws InvalidOperationException.
		/// </summary>
		private async Task<(RegistryValueKind, object)> Persist(Scope scope, RegistryPath path, string valueName, RegistryStorageType valueType, string stringValue)
		{
			var valueKind = RegistryStorageTypeMapper.ToRegistryValueKind(valueType);
			var value = ParseValue(scope, valueName, valueKind, stringValue);

			if (this.Storage == null)
			{
				return (RegistryValueKind.Unknown, null);
			}

			var key = await this.Storage.GetOrCreateKeyAsync(Logger, RegistryView.Registry32, path, forWrite: true);
			if (key != null)
			{
				var storedValue = await this.Storage.SetValueAsync(Logger, RegistryView.Registry32, path, valueName, valueKind, value);

				Logger.WithInformation("Saved #{line} [{key}]{valueName}=({valueType}){value}").Args(scope.line, scope.registryPath?.GetRegEditPath(returnShortHive: true), valueName, valueKind, value.FormatValue()).Log();
				return (valueKind, storedValue);
			}

			throw new InvalidOperationException($"Could not create key for {path}");
		}

		/// <summary>
		/// Turns the data text into the CLR object the value kind expects. String data is returned
		/// unchanged, and every other kind is read as comma-separated hex bytes by Parse. Parse
		/// failures are rethrown with the offending text and kind.
		/// </summary>
		private object ParseValue(Scope scope, string valueName, RegistryValueKind valueKind, string stringValue)
		{
			switch (valueKind)
			{
				case RegistryValueKind.String:
					{
						return stringValue;
					}

				case RegistryValueKind.ExpandString:
					{
						byte[] bytes;
						try
						{
							bytes = Parse(stringValue);
						}
						catch (Exception ex)
						{
							throw new Exception($"Unable to parse '{stringValue}' as {valueKind}", ex);
						}

						try
						{
							if (bytes.Length == 0)
							{
								return String.Empty;
							}
							else
							{
								// Encoding.Unicode reads the bytes as UTF-16LE, and one trailing
								// NUL is dropped: "41,00,00,00" decodes to "A\0" and returns "A".
								string s = Encoding.Unicode.GetString(bytes);
								int l = s.Length;
								if (s.Length > 0 && s[l - 1] == '\0')
								{
									return s.Substring(0, l - 1);
								}
								else
								{
									Logger.WithWarning("[{key}] {valueName}: REG_EXPAND_SZ with missing \\0: {value}").Args(scope.registryPath?.GetRegEditPath(returnShortHive: true), valueName, stringValue).Log();
									return s;
								}
							}
						}
						catch (Exception ex)
						{
							throw new Exception($"Unable to parse '{stringValue}' as {valueKind}", ex);
						}
					}

				case RegistryValueKind.MultiString:
					{
						byte[] bytes;
						try
						{
							bytes = Parse(stringValue);
						}
						catch (Exception ex)
						{
							throw new Exception($"Unable to parse '{stringValue}' as {valueKind}", ex);
						}

						string s;
						try
						{
							s = Encoding.Unicode.GetString(bytes);
						}
						catch (Exception ex)
						{
							throw new Exception($"Unable to parse '{stringValue}' as {valueKind}", ex);
						}

						try
						{
							int l = s.Length;
							string[] results;

							// One trailing NUL is removed before splitting:
							// "41,00,00,00,42,00,00,00" gives "A\0B\0", then "A\0B", then the
							// array {"A","B"}.
							if (s.Length > 0 && s[l - 1] == '\0')
							{
								results = s.Substring(0, l - 1).Split('\0');
							}
							else
							{
								Logger.WithWarning("[{key}] {valueName}: Splitting REG_MULTI_SZ with missing \\0: {value}").Args(scope.registryPath?.GetRegEditPath(returnShortHive: true), valueName, stringValue).Log();
								results = s.Split('\0');
							}

							return results;
						}
						catch (Exception ex)
						{
							throw new Exception($"Unable to parse '{stringValue}' as {valueKind}", ex);
						}
					}

				case RegistryValueKind.DWord:
					{
						try
						{
							// First tries the whole text as one hex number; HexNumber allows the
							// full 32-bit pattern, so FFFFFFFF gives -1.
							var result = Int32.Parse(stringValue ?? "", System.Globalization.NumberStyles.HexNumber); // E.g. 2D53BB => 2974139
							return result;
						}
						catch (Exception ex)
						{
							try
							{
								// The fallback reads comma-separated bytes in the machine's byte
								// order through BitConverter; on little-endian systems
								// "78,56,34,12" gives 0x12345678.
								var bytes = Parse(stringValue);
								// Any byte count other than 4 is logged and stored as 0 instead of
								// throwing.
								if (bytes.Length == 4)
								{
									var result = BitConverter.ToInt32(bytes, 0);
									return result;
								}
								else
								{
									Logger.WithError("[{key}] {valueName}: Invalid DWORD (32-bit) value: {count} bytes of {value}").Args(scope.registryPath?.GetRegEditPath(returnShortHive: true), valueName, bytes.Length, stringValue).Log();
									return 0;
								}
							}
							catch (Exception ex2)
							{
								// Keeps both the hex-number failure and the byte-list failure.
								throw new AggregateException($"Unable to parse '{stringValue}' as {valueKind}", ex, ex2);
							}
						}
					}

				case RegistryValueKind.QWord:
					{
						try
						{
							var bytes = Parse(stringValue);
							// QWORD data is only accepted as a byte list; anything but exactly 8
							// bytes is logged and stored as 0L.
							if (bytes.Length == 8)
							{
								var result = BitConverter.ToInt64(bytes, 0);
								return result;
							}
							else
							{
								Logger.WithError("[{key}] {valueName}: Invalid QWORD (64-bit) value: {count} bytes of {value}").Args(scope.registryPath?.GetRegEditPath(returnShortHive: true), valueName, bytes.Length, stringValue).Log();
								return 0L;
							}
						}
						catch (Exception ex)
						{
							throw new Exception($"Unable to parse '{stringValue}' as {valueKind}", ex);
						}
					}

				// None, Binary and any unlisted kind all return the raw bytes.
				case RegistryValueKind.None:
					{
						try
						{
							var bytes = Parse(stringValue);
							return bytes;
						}
						catch (Exception ex)
						{
							throw new Exception($"Unable to parse '{stringValue}' as {valueKind}", ex);
						}
					}

				case RegistryValueKind.Binary:
					{
						try
						{
							var bytes = Parse(stringValue);
							return bytes;
						}
						catch (Exception ex)
						{
							throw new Exception($"Unable to parse '{stringValue}' as {valueKind}", ex);
						}
					}

				default:
					{
						try
						{
							var bytes = Parse(stringValue);
							return bytes;
						}
						catch (Exception ex)
						{
							throw new Exception($"Unable to parse '{stringValue}' as {valueKind}", ex);
						}
					}
			}
		}

		/// <summary>
		/// Resolves the configured folder once, and later calls return at once. If the folder is
		/// empty, unresolvable or missing, CurrentSettings stays null and the next call tries
		/// again. A relative folder such as "." gets a new settings object with the absolute path
		/// and the template's pattern and search option.
		/// </summary>
		internal void LocateCurrentSettings()
		{
			if (CurrentSettings != null)
			{
				return;
			}

			{
				var regFileFolder = this.DirectoryFullName(this.InitialSettings.Folder);
				if (regFileFolder != null)
				{
					if (regFileFolder == this.InitialSettings.Folder)
					{
						Logger.WithDebug("Using (predefined) RegFile-Folder {folder}")
							.Args(this.InitialSettings.Folder).Log();

						this.CurrentSettings = this.InitialSettings;
					}
					else
					{
						Logger.WithDebug("Using (evaluated) RegFile-Folder {folder}")
							.Args(regFileFolder).Log();

						this.CurrentSettings = new RegFileSettings(regFileFolder, this.InitialSettings);
					}
					return;
				}
			}
		}

		/// <summary>
		/// Returns an absolute path only for an existing directory. Empty input yields null. A path
		/// GetFullPath rejects, or a missing directory, is logged and yields null.
		/// </summary>
		private string DirectoryFullName(string folder)
		{
			if (String.IsNullOrEmpty(folder))
			{
				return null;
			}

			string fullPath;
			try
			{
				fullPath = Path.GetFullPath(folder);
			}
			catch (Exception ex)
			{
				Logger.WithError("Cannot get full path of {folder}").Args(folder).Exception(ex).Log();
				return null;
			}

			if (Directory.Exists(fullPath))
			{
				return fullPath;
			}

			Logger.WithWarning("Cannnot use folder {fullPath} (from {folder})").Args(fullPath, folder).Log();
			return null;
		}

		/// <summary>
		/// Returns true only when CurrentFile was replaced. The candidate is the matching file
		/// whose full path sorts last by default string ordering, not the most recently written
		/// one.
		/// </summary>
		internal bool LocateLatestRegFile()
		{
			if (this.CurrentSettings != null && Directory.Exists(this.CurrentSettings.Folder))
			{
				var currentFile = Directory.EnumerateFiles(this.CurrentSettings.Folder, this.CurrentSettings.SearchPattern, this.CurrentSettings.SearchOption).OrderBy(k => k).LastOrDefault();
				if (currentFile != null)
				{
					var latestFile = new RegFileInfo(new FileInfo(currentFile));
					// Path is compared first, so a candidate whose path sorts below the current
					// file never replaces it. For the same path, a larger size does replace it,
					// and so does the same size with a later write time.
					if (latestFile > this.CurrentFile)
					{
						Logger.WithDebug("Using new RegFile {file}")
							.Args(currentFile).Log();

						this.CurrentFile = latestFile;
						return true; // New RegFile found
					}
					else
					{
						Logger.WithTrace("Still using same RegFile {file} again").Args(currentFile).Log();
						return false; // Same RegFile
					}
				}
			}

			// Without a usable folder or any match, the current file is checked on disk so changes
			// to it are still noticed; a deleted file keeps its old snapshot.
			if (CurrentFile != null)
			{
				var fi = new FileInfo(this.CurrentFile.FullName);
				if (fi.Exists)
				{
					var latestFile = new RegFileInfo(fi);
					if (latestFile > this.CurrentFile)
					{
						this.CurrentFile = latestFile;
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					// File was deleted
					return false;
				}
			}

			return false;
		}

		private static Task<string> ReadLine(Scope scope, TextReader textReader)
		{
			// Counting happens before the read, so the final call that returns null at end of
			// input is counted too.
			scope.line++;

			return textReader.ReadLineAsync();
		}
		
		/// <summary>
		/// Parses text like "0a, FF" into the bytes 0x0A and 0xFF, and null or empty text gives an
		/// empty array. Each part must be one hex byte. An empty part from a trailing comma throws
		/// FormatException, and a value above FF throws OverflowException.
		/// </summary>
		internal static byte[] Parse(string s)
		{
			if (s == null || String.IsNullOrEmpty(s))
			{
				return Array.Empty<byte>();
			}

			return s.Split(',').Select(k => k.Trim()).Select(k => byte.Parse(k, System.Globalization.NumberStyles.HexNumber)).ToArray();
		}
	}
}
