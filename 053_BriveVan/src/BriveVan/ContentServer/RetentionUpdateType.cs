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

	/// <summary>How an ILM retention change is applied: in the database only, or also in the storage (optionally waiting).
	/// Header X-IP-RetentionUpdateType values Database/Storage/StorageAndWait.</summary>
	public enum RetentionUpdateType
	{
		/// <summary>Database only, the caller (header X-IP-RetentionUpdateType) may override.</summary>
		Database = 0,
		/// <summary>Database only, not overridable.</summary>
		DatabaseOnly,
		Storage,
		StorageAndWait,
	}
}
