namespace BriveVan.Barcode
{
	/// <summary>The SAP document id descriptor barcodes and documents are linked by.</summary>
	public static class SapDocId
	{
		public const string PropertyName = "SAPDOCID";
	}
}
