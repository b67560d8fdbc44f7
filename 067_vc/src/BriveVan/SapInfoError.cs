/*
 * Error record for one document id; ErrorText joins message and number as "message:number".
 * CompareTo orders records by docid only, so records with the same docid compare equal whatever
 * their errors. A null argument sorts first.
 */
using System;

namespace BriveVan
{
	public class SapInfoError : IComparable
	{
		public string docid;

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

		public virtual int CompareTo(object obj)
		{
			if (obj == null)
			{
				return 1;
			}
			SapInfoError sapInfoError = obj as SapInfoError;
			if (sapInfoError == null)
			{
				throw new ArgumentException("Object is not a SapInfoError");
			}
			int result = string.Compare(docid, sapInfoError.docid);
			GC.KeepAlive(this);
			return result;
		}
	}
}
