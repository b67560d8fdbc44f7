using System.Web;

namespace BriveVan.ContentServer
{
	public partial class ArchiveLink
	{
		/// <summary>A mandatory query value.</summary>
		internal static string GetQueryString(HttpRequest request, string name)
		{
			return GetQueryString(request, name, true);
		}

		/// <summary>A mandatory query value.</summary>
		internal static string GetQueryString(HttpContext context, string name)
		{
			return GetQueryString(context, name, true);
		}

		/// <summary>All documents of the SAP document id; none found throws.</summary>
		private System.Collections.Generic.IList<Nornenia.Archive.IDocument> RetrieveDocumentAll(Nornenia.Archive.INorneniaArchive paa, Repository rep, string sapDocId)
		{
			return RetrieveDocumentAll(paa, rep, sapDocId, true);
		}
	}
}
