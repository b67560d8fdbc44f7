namespace BriveVan.ContentServer
{
	/// <summary>How Archive.asmx names a created document (config "documentNameHandling"); NotSet = FirstContentUnique.</summary>
	public enum DocumentNameHandling
	{
		NotSet = 0,
		FirstContentUnique,
		FirstContentOriginal,
		FirstContentShort,
	}
}
