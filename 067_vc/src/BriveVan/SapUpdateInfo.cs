/*
 * Document id paired with a list of string values; values starts null.
 */
using System.Collections.Generic;

namespace BriveVan
{
	public class SapUpdateInfo
	{
		public string docid;

		public List<string> values;
	}
}
