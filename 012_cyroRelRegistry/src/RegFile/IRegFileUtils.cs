using System.IO;
using System.Threading.Tasks;

namespace cyroRel.Registry.RegFile
{
	/// <summary>
	/// The line-level parsing steps of a regedit (.reg) file; each read moves scope.line on.
	/// </summary>
	public interface IRegFileUtils
	{
		/// <summary>
		/// The next value line of the current section, or null at its end (blank line, end of
		/// file, or a following "[section]" header, which is left unread).
		/// </summary>
		Task<string> LoadDataItem(Scope scope, TextReader textReader);

		/// <summary>
		/// The value name at the start of a data item as written ("\"name\"" or "@"), or null.
		/// </summary>
		string FindKey(string dataItem);

		/// <summary>
		/// Joins the lines of a value continued with a trailing backslash.
		/// </summary>
		Task<string> LoadRemainingData(Scope scope, TextReader textReader, string remaining);

		/// <summary>
		/// Splits the data after "=" into its type and its text: "\"text\"", "dword:", "hex:",
		/// "hex(n):".
		/// </summary>
		(RegistryStorageType, string) ParseValueType(Scope scope, string valueData);
	}
}
