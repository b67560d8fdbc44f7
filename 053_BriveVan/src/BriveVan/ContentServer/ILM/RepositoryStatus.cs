namespace BriveVan.ContentServer.ILM
{
	/// <summary>State names of an ILM repository (its status is the ArchiveLink ServerStatus): only Open ones are served.</summary>
	public static class RepositoryStatus
	{
		public const ArchiveLink.ServerStatus Open = ArchiveLink.ServerStatus.running;
	}
}
