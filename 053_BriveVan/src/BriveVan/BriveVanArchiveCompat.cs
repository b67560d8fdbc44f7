using Nornenia.DB;

namespace BriveVan
{
	using Nornenia.Archive;

	/// <summary>
	/// Single-value forms of archive calls (one descriptor, one content id, a connection without a transaction), handed
	/// on to the array and transaction forms of INorneniaArchive.
	/// </summary>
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
