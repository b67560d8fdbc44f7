using cyroRel.API;
using log4net;
using Nornenia.Unify;

namespace cyroRel.Plugins.CommandAction.ExportFiles
{
	/// <summary>
	/// Wraps the row type for the error list; ExportErrorEntry only carries display fields.
	/// </summary>
	public class ExportErrorsViewModel
	{
		/// <summary>
		/// Class with data items for the ListView
		/// </summary>
		public class ExportErrorEntry
		{
			public string EntryName { get; set; }
			public string FullPath { get; set; }
			public string ErrorType { get; set; }
			public ExportErrorEntry()
			{
			}
		}
	}
}
