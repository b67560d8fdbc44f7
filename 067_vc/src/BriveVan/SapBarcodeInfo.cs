using System;
using System.Runtime.CompilerServices;

namespace BriveVan
{
	/// <summary>
	/// Identifies a barcode entry by five string fields and gives these entries a total order for
	/// sorting. CompareTo compares barcode, then contRep, docid, arDate and docType, returning at
	/// the first field that differs. For example, equal barcodes with contRep "A" and "B" order as
	/// A before B, and the later fields are never looked at. A null argument sorts before this
	/// instance; any non-SapBarcodeInfo argument throws ArgumentException.
	/// </summary>
	public class SapBarcodeInfo : IComparable
	{
		public string barcode;

		public string contRep;

		public string docid;

		public string arDate;

		public string docType;

		public SapBarcodeInfo(string barcode, string contRep, string docid, string arDate, string docType)
		{
			this.barcode = barcode;
			this.contRep = contRep;
			this.docid = docid;
			this.arDate = arDate;
			this.docType = docType;
		}

		public SapBarcodeInfo()
		{
		}

		/// <summary>
		/// Uses only the first three fields, so two entries that differ only in arDate or docType
		/// print the same, for example "123|R1|D9".
		/// </summary>
		public override string ToString()
		{
			string result = string.Format("{0}|{1}|{2}", barcode, contRep, docid);
			GC.KeepAlive(this);
			return result;
		}

		public virtual int CompareTo(object obj)
		{
			if (obj == null)
			{
				return 1;
			}
			SapBarcodeInfo sapBarcodeInfo = obj as SapBarcodeInfo;
			if (sapBarcodeInfo == null)
			{
				throw new ArgumentException("Object is not a SapBarcodeInfo");
			}
			int num = string.Compare(barcode, sapBarcodeInfo.barcode);
			if (num != 0)
			{
				GC.KeepAlive(this);
				return num;
			}
			num = string.Compare(contRep, sapBarcodeInfo.contRep);
			if (num != 0)
			{
				GC.KeepAlive(this);
				return num;
			}
			num = string.Compare(docid, sapBarcodeInfo.docid);
			if (num != 0)
			{
				GC.KeepAlive(this);
				return num;
			}
			num = string.Compare(arDate, sapBarcodeInfo.arDate);
			if (num != 0)
			{
				GC.KeepAlive(this);
				return num;
			}
			int result = string.Compare(docType, sapBarcodeInfo.docType);
			GC.KeepAlive(this);
			return result;
		}
	}
}
