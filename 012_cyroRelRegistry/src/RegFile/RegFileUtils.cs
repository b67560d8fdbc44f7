/*
 * Reads one section of a .reg file for its caller: LoadDataItem yields each value line, FindKey
 * cuts off its name, LoadRemainingData joins continued hex data, and ParseValueType splits the
 * text after "=" into a storage type and data. The readers share scope.line and raise it before
 * each read, so errors name the line just read.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using cyroRel.Utils;
using Microsoft.Extensions.Logging;

namespace cyroRel.Registry.RegFile
{
	public class RegFileUtils : IRegFileUtils
	{
		public RegFileUtils(ILogger logger)
		{
			this.Logger = logger;
		}

		public ILogger Logger { get; }

		public async Task<string> LoadDataItem(Scope scope, TextReader textReader)
		{
			while (true)
			{
				// A header right after the values (no blank line) is left for the caller.
				if (textReader.Peek() == '[')
				{
					return null;
				}

				// Raised before the read, so afterwards scope.line is the number of the line
				// returned.
				scope.line++;
				var line = await textReader.ReadLineAsync();
				if (line == null || line.Trim().Length == 0)
				{
					return null;
				}

				// regedit comment line
				if (line.StartsWith(";"))
				{
					continue;
				}

				return line;
			}
		}

		public string FindKey(string dataItem)
		{
			if (string.IsNullOrEmpty(dataItem))
			{
				return null;
			}

			if (dataItem[0] == '@')
			{
				return "@";
			}

			if (dataItem[0] != '"')
			{
				return null;
			}

			// Starts after the opening quote; a backslash skips the next character, so an escaped
			// quote does not end the name. For "x"=dword:1 the quote at index 2 gives "x" with
			// both quotes.
			for (int i = 1; i < dataItem.Length; i++)
			{
				if (dataItem[i] == '\\')
				{
					i++; // escaped character
				}
				else if (dataItem[i] == '"')
				{
					return dataItem.Substring(0, i + 1);
				}
			}

			return null;
		}

		public async Task<string> LoadRemainingData(Scope scope, TextReader textReader, string remaining)
		{
			// Only hex data is continued; a string value ends with its quote.
			if (remaining == null || remaining.StartsWith("=\""))
			{
				return remaining;
			}

			var sb = new StringBuilder(remaining);
			// Each trailing backslash is dropped and the next line appended trimmed: hex:01,\
			// followed by "  02" gives hex:01,02.
			while (sb.Length > 0 && sb[sb.Length - 1] == '\\')
			{
				sb.Length--;
				scope.line++;
				var next = await textReader.ReadLineAsync();
				if (next == null)
				{
					// Minus one because the failed read already raised the counter.
					Logger.WithWarning("Unexpected end of file:{file} after line #{line}: value continues").Args(scope.fullName, scope.line - 1).Log();
					break;
				}

				sb.Append(next.Trim());
			}

			return sb.ToString();
		}

		public (RegistryStorageType, string) ParseValueType(Scope scope, string valueData)
		{
			valueData ??= string.Empty;

			if (valueData.StartsWith("\""))
			{
				if (valueData.Length < 2 || !valueData.EndsWith("\""))
				{
					throw new FormatException($"Invalid string value in {scope.fullName} line #{scope.line}: {valueData}");
				}

				// Quotes stripped and escapes undone: "a\\b" gives a\b.
				return (RegistryStorageType.String, Unescape(valueData.Substring(1, valueData.Length - 2)));
			}

			if (valueData.StartsWith("dword:", StringComparison.OrdinalIgnoreCase))
			{
				return (RegistryStorageType.DWord, valueData.Substring("dword:".Length));
			}

			if (valueData.StartsWith("hex:", StringComparison.OrdinalIgnoreCase))
			{
				return (RegistryStorageType.Binary, valueData.Substring("hex:".Length));
			}

			if (valueData.StartsWith("hex(", StringComparison.OrdinalIgnoreCase))
			{
				int end = valueData.IndexOf("):", StringComparison.Ordinal);
				// For hex(7):00 the ")" is at 5, so the type text is "7", read as hex, and the
				// data is 00; end > 4 rejects hex():.
				if (end > 4 && int.TryParse(valueData.Substring(4, end - 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var type))
				{
					var data = valueData.Substring(end + 2);
					if (type == (int)RegistryStorageType.String)
					{
						// REG_SZ written as UTF-16 bytes: store it as the text.
						var text = Encoding.Unicode.GetString(RegFileManager.Parse(data));
						// The UTF-16 terminator characters are trimmed off.
						return (RegistryStorageType.String, text.TrimEnd('\0'));
					}

					return ((RegistryStorageType)type, data);
				}
			}

			if (valueData == "-")
			{
				// "-" is the regedit syntax for deleting a value; it gets NotSupportedException
				// rather than FormatException.
				throw new NotSupportedException($"Deleting values is not supported ({scope.fullName} line #{scope.line})");
			}

			throw new FormatException($"Unknown value type in {scope.fullName} line #{scope.line}: {valueData}");
		}

		private static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0)
			{
				return s;
			}

			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				// A backslash is dropped and the next character kept as is; a lone trailing
				// backslash is kept.
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					i++;
				}

				sb.Append(s[i]);
			}

			return sb.ToString();
		}
	}
}
