using System;

namespace BriveVan
{
	/// <summary>Error raised for a failing RFC call (return code, key and message of RFC_ERROR_INFO).</summary>
	public class RfcException : Exception
	{
		public _RFC_RC ReturnCode { get; }

		public RfcException(_RFC_RC rc, string message) : base(message)
		{
			ReturnCode = rc;
		}
	}
}
