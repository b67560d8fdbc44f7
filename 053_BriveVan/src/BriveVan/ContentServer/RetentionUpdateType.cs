namespace BriveVan.ContentServer
{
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
