namespace BriveVan
{
	/// <summary>
	/// Result of a signature check. 067 names the SSF results Valid/Valid_UserSupplied/Certificate/Invalid/undefined,
	/// 053 checks Ok/GoodWithWarnings: one enum, the 053 names are aliases of the two accepted results.
	/// </summary>
	public enum ErpSignatureStatus
	{
		Valid = 0,
		Valid_UserSupplied = 1,
		Certificate = 2,
		Invalid = 3,
		undefined = 4,
		Ok = Valid,
		GoodWithWarnings = Valid_UserSupplied,
	}
}
