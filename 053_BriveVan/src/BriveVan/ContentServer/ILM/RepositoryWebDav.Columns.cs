namespace BriveVan.ContentServer.ILM
{
	public partial class RepositoryWebDav
	{
		/// <summary>The SAP document id column of the archive unit's descriptor table.</summary>
		public string TableAuSapDocIdCol => "SAPDOCID";
	}
}
