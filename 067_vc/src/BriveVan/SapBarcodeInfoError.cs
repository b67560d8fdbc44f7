/*
 * Barcode entry with an error message and number; ErrorText joins them as "message:number".
 */
using System;

namespace BriveVan
{
	public class SapBarcodeInfoError : SapBarcodeInfo
	{
		public string errorMessage;

		public short errorNumber;

		public string ErrorText
		{
			get
			{
				string result = $"{errorMessage}:{errorNumber}";
				GC.KeepAlive(this);
				return result;
			}
		}
	}
}
