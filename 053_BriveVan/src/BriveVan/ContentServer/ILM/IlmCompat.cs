using System.Collections.Generic;

namespace BriveVan.ContentServer.ILM
{
	/// <summary>Calls of the ILM code in the shape of another generation of the API.</summary>
	internal static class IlmCompat
	{
		/// <summary>A connection context that joins the given one (or opens its own without a transaction).</summary>
		public static Nornenia.DB.DBAccess.DBContext GetConnection(this DbInfo dbInfo, Nornenia.DB.DBAccess.DBContext explicitDb)
			=> dbInfo.GetConnection(false, explicitDb);

		/// <summary>Links the ArchiveLink document outside a caller's database context.</summary>
		public static void ArchiveLinkSet(this RepositoryWebDav rep, Nornenia.Archive.INorneniaArchive paa, RepositoryWebDav.SapDocument sapDocument, string alDocId)
			=> rep.ArchiveLinkSet(paa, sapDocument, alDocId, null);

		public static IList<Nornenia.Archive.IDocument> SearchDocumentsAll(this Nornenia.Archive.INorneniaArchive paa, short archive, short archiveUnit, Nornenia.Archive.SearchParam[] docDesc, int maxItems, ref bool moreData)
			=> paa.SearchDocumentsAll(archive, archiveUnit, docDesc, maxItems, out moreData);
	}
}
