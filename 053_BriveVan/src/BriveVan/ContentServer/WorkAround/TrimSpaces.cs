namespace BriveVan.ContentServer.WorkAround
{
	/// <summary>Whether SAP header values are trimmed (config "trimHeaderValues"); NotSet = take the section default.</summary>
	public enum TrimSpaces
	{
		NotSet = 0,
		No,
		Yes,
	}
}
