// Members 053 calls in the older (BriveVan-era) shape of the Nornenia API, handed on to the members 032 has now.
using System.Data;
using Nornenia.Config;
using Nornenia.Archive.API;
using Nornenia.DB;

namespace BriveVan
{
	using Nornenia.Archive;

	public static class BriveVanArchiveCompat
	{
		/// <summary>Retrieve by one descriptor (the 032 API takes an array).</summary>
		public static IDocument RetrieveByDesc(this INorneniaArchive paa, short archive, short archiveUnit, DescValue docDesc)
			=> paa.RetrieveByDesc(archive, archiveUnit, new[] { docDesc });

		public static System.Collections.Generic.IList<IDocument> SearchDocumentsAll(this INorneniaArchive paa, short archive, short archiveUnit, DescValue docDesc)
			=> paa.SearchDocumentsAll(archive, archiveUnit, new[] { docDesc });

		public static System.Collections.Generic.IList<IDocumentDescription> SearchDocumentsDesc(this INorneniaArchive paa, short archive, short archiveUnit, DescValue docDesc)
			=> paa.SearchDocumentsDesc(archive, archiveUnit, new[] { docDesc });

		public static void DelContent(this INorneniaArchive paa, EID eid, string conId)
			=> paa.DelContent(eid, new[] { conId });

		/// <summary>Use a connection without a transaction.</summary>
		public static void SetDbConnection(this INorneniaArchive paa, short archiveId, DBAccess.NorneniaDBConnection dbConnection)
			=> paa.SetDbConnection(archiveId, dbConnection, null);
	}
}

namespace BriveVan
{
	public static class BriveVanDataRecordCompat
	{
		public static T ConvertValue<T>(this IDataRecord record, int columnIndex) => DBAccess.ConvertValue<T>(record, columnIndex);

		public static T ConvertValue<T>(this IDataRecord record, int columnIndex, T defaultValue) => DBAccess.ConvertValue<T>(record, columnIndex, defaultValue);

		public static T ConvertValue<T>(this object value, T defaultValue) => DBAccess.ConvertValue<T>(value, defaultValue);

		public static T GetValue<T>(this IDataRecord record, int columnIndex, T defaultValue) => DBAccess.GetValue<T>(record, columnIndex, defaultValue);
	}
}

namespace BriveVan
{
	public static class BriveVanConfigLoaderCompat
	{
		/// <summary>Load the section from the application's own config file.</summary>
		public static T Load<T>(this NorneniaConfigLoader<T> loader) where T : NorneniaConfigSectionBase, new() => loader.Load(null);

		public static T LoadAndWatch<T>(this NorneniaConfigLoader<T> loader) where T : NorneniaConfigSectionBase, new() => loader.LoadAndWatch(null);
	}
}

namespace BriveVan
{
	public static class BriveVanHttpResponseCompat
	{
		/// <summary>Content-Disposition: attachment with the file name; a given id is added to the name ("name_id.ext").</summary>
		public static void AddContentDispositionAttachment(this System.Web.HttpResponse response, string fileName, string id = null)
		{
			if (!string.IsNullOrEmpty(id))
				fileName = System.IO.Path.GetFileNameWithoutExtension(fileName) + "_" + id + System.IO.Path.GetExtension(fileName);
			response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
		}
	}
}
